// Stand-in for NGUI's UISprite (NGUI not available here).
public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}
