namespace com.quavalia.fenmero
{
	/// <summary>
	/// Material kind of a part. GLASS parts get the transparent shader.
	/// </summary>
	public enum FurnitureMaterialType
	{
		NONE,
		GLASS,
	}
}
