// Stand-in for the AndroidStatusBar plug-in (no Android system bars here: the state is only kept).
public static class AndroidStatusBar
{
    public enum States
    {
        Hidden,
    }

    public static States navigationBarState { get; set; }
}
