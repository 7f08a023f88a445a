// Stand-in for NGUI's UITexture (NGUI not available here).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Shader shader;
}
