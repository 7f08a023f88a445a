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

    // Whether a collider seen by a UI camera is under this screen position.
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
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, c.cullingMask))
                return true;
        }
        return false;
    }

    // Sends the message to an active object, as NGUI's event processing does (the Player clicks with it).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
