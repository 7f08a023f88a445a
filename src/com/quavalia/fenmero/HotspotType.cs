namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kind of a hotspot, stored as its number: 0 leads to another room, 1 opens a piece.
	/// </summary>
	public enum HotspotType
	{
		Navigation = 0,
		Furniture = 1,
	}
}
