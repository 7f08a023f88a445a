// Stand-in for NGUI's UIWidget, the base of labels, sprites and textures (NGUI not available here).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    // No atlas or font exists here to take a pixel size from, so the size stays as it is.
    public void MakePixelPerfect()
    {
    }
}
