// Stand-in for Unity's player: the `scene` command, the room as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static partial class Player
{
    // The room's active objects with their materials' textures and colours (units with their places), its cameras, and the hotspot
    // markers over it with their screen positions.
    static void ShowScene()
    {
        GameObject roomRoot = StandIn.SceneObjects.FirstOrDefault(g => g.name == "Room Root" && g.transform.parent == null);
        Console.WriteLine("[scene]");
        if (roomRoot != null) ShowRoom(roomRoot.transform, "");
        foreach (GameObject go in StandIn.SceneObjects)
        {
            if (!go.activeInHierarchy || (go.GetComponent<FurnitureHotDragItem>() == null && go.GetComponent<NavDragItem>() == null)) continue;
            Vector3 screen = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
            Console.WriteLine("hotspot " + go.GetComponentInChildren<UILabel>().text + " at (" + Number(screen.x, "0") + ", " + Number(screen.y, "0") + ")");
        }
        Console.WriteLine("[scene end]");
    }

    static void ShowRoom(Transform t, string indent)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            var parts = new System.Collections.Generic.List<string>();
            Renderer renderer = child.GetComponent<Renderer>();
            if (renderer != null)
            {
                Material m = renderer.sharedMaterial;
                if (m == null) parts.Add("no material");
                else
                {
                    parts.Add("material " + m.name + " (" + (m.shader != null ? m.shader.name : "no shader") + ")");
                    parts.Add("texture " + TextureName(m.HasProperty("_MainTex") ? m.mainTexture : null));
                    parts.Add("colour " + ColourText(m.HasProperty("_Color") ? m.color : Color.white));
                }
            }
            UITexture uiTexture = child.GetComponent<UITexture>();
            if (uiTexture != null) parts.Add("texture " + TextureName(uiTexture.mainTexture) + ", colour " + ColourText(uiTexture.color));
            Camera camera = child.GetComponent<Camera>();
            if (camera != null)
            {
                Vector3 e = child.eulerAngles;
                parts.Add("camera fov " + Number(camera.fieldOfView, "0.#") + ", rotation (" + Number(e.x, "0.0") + ", " + Number(e.y, "0.0") + ", " + Number(e.z, "0.0") + ")");
            }
            // A unit cabinet also tells where it stands (units are laid out again by the compose panel).
            if (child.GetComponent<com.quavalia.fenmero.FurnitureRecordScheme>() != null)
            {
                Vector3 p = child.position;
                parts.Add("at (" + Number(p.x, "0.00") + ", " + Number(p.y, "0.00") + ", " + Number(p.z, "0.00") + ")");
            }
            Console.WriteLine(indent + child.name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
            ShowRoom(child, indent + "  ");
        }
    }

    // A texture by its name, or by its size when it has none (images loaded at run time).
    static string TextureName(Texture texture)
    {
        if (texture == null) return "none";
        return texture.name != "" ? texture.name : texture.width + "x" + texture.height;
    }

    static string ColourText(Color c)
    {
        return "(" + Number(c.r, "0.00") + ", " + Number(c.g, "0.00") + ", " + Number(c.b, "0.00") + ", " + Number(c.a, "0.00") + ")";
    }

    static string Number(float value, string format)
    {
        // Rounded first, so that a value a hair below zero does not print as "-0".
        float rounded = float.Parse(value.ToString(format, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) + 0f;
        return rounded.ToString(format, CultureInfo.InvariantCulture);
    }
}
