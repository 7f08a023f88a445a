namespace ViewFrame
{
	/// <summary>
	/// Window layer of a view: FixedWindowRoot, NormalWindowRoot or PopUpWindowRoot.
	/// </summary>
	public enum ViewType
	{
		Fixed,
		Normal,
		Popup,
	}
}
