namespace com.quavalia.fenmero
{
	/// <summary>
	/// Whether a unit cabinet is fixed to its parent piece. ATTACHED units are never hidden or
	/// moved when the units are arranged.
	/// </summary>
	public enum FurnitureComposeType
	{
		NONE,
		ATTACHED,
	}
}
