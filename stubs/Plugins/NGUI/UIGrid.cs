// Stand-in for NGUI's UIGrid (NGUI not available here).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    // Set to lay the children out again on the next update (while the grid is enabled).
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // The active children in order, one row of cellWidth-wide cells.
    public void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = new Vector3(cellWidth * x, 0f, child.localPosition.z);
            x++;
        }
    }
}
