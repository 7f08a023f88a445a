namespace com.quavalia.fenmero
{
	/// <summary>
	/// How a piece is replaced. The lower-case name equals the server's model_type.type
	/// ("whole", "local", "unit").
	/// </summary>
	public enum FurnitureType
	{
		WHOLE,
		LOCAL,
		UNIT,
	}
}
