// Stand-in for NGUI's UITable (NGUI not available here).
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    // Set to lay the children out again on the next update (while the table is enabled).
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // The active children in order (inactive ones are left out, as NGUI's hideInactive does).
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                list.Add(child);
        }
        return list;
    }

    // One column, each child below the one before by the height of its widget (0 without one).
    public void Reposition()
    {
        float y = 0f;
        foreach (Transform child in GetChildList())
        {
            child.localPosition = new Vector3(0f, y, child.localPosition.z);
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null)
                y -= widget.height;
        }
    }
}
