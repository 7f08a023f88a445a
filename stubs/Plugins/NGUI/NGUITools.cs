// Stand-in for NGUI's NGUITools (NGUI not available here).
using UnityEngine;

public static class NGUITools
{
    // Activating also activates the children when none of them is active, and so on down
    // (NGUI's compatibility mode); deactivating only deactivates the object.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
            return;
        if (state)
            Activate(go.transform);
        else
            go.SetActive(false);
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
                return;
        }
        for (int i = 0; i < t.childCount; i++)
            Activate(t.GetChild(i));
    }

    // A Transform or GameObject is taken out of its parent at once, then its object destroyed.
    public static void Destroy(Object obj)
    {
        if (!obj)
            return;
        Transform t = obj as Transform;
        GameObject go = t != null ? t.gameObject : obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
            Object.Destroy(go);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
