namespace com.quavalia.fenmero
{
	/// <summary>
	/// Facing of a slave part (a handle or door). No value is read in code yet.
	/// </summary>
	public enum DirectionType
	{
	}
}
