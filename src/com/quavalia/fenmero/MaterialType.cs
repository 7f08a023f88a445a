namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kind of a material item. Compared as the number in text with MaterialItemModel.type, so
	/// TEXTURE is the server's type code "1".
	/// </summary>
	public enum MaterialType
	{
		TEXTURE = 1,
	}
}
