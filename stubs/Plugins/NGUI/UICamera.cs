// Stand-in for NGUI's UICamera, the camera that sends UI events (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    private static List<UICamera> list = new List<UICamera>();

    // The touch of the current event: -1 is the left mouse button (the Player's clicks), -2 the right.
    public static int currentTouchID = -1;

    // The camera of the UI (set when its UICamera wakes; the Camera must be on the object first).
    public static Camera currentCamera;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // Whether a collider seen by a UI camera is under this screen position. As in NGUI, a collider whose widgets
    // (its own and those above it) are fully transparent is looked through.
    public static bool Raycast(Vector3 inPos)
    {
        foreach (UICamera cam in list)
        {
            if (cam == null)
                continue;
            Camera c = cam.GetComponent<Camera>();
            if (c == null)
                continue;
            Ray ray = c.ScreenPointToRay(inPos);
            RaycastHit hit;
            var passed = new List<Collider>();
            try
            {
                while (Physics.Raycast(ray, out hit, float.PositiveInfinity, c.cullingMask))
                {
                    if (FinalAlpha(hit.collider.transform) >= 0.001f)
                        return true;
                    hit.collider.enabled = false;
                    passed.Add(hit.collider);
                }
            }
            finally
            {
                foreach (Collider col in passed)
                    col.enabled = true;
            }
        }
        return false;
    }

    // The product of the alphas of the widgets on the object and above it.
    static float FinalAlpha(Transform t)
    {
        float alpha = 1f;
        for (; t != null; t = t.parent)
        {
            UIWidget widget = t.GetComponent<UIWidget>();
            if (widget != null)
                alpha *= widget.alpha;
        }
        return alpha;
    }

    // Sends the message to an active object, as NGUI's event processing does (the Player clicks with it).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
