// Stand-in for NGUI's NGUIText (NGUI not available here).
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
    }
}
