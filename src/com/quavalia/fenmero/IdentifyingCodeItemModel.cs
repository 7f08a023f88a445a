namespace com.quavalia.fenmero
{
	/// <summary>
	/// Confirms that a code was sent; only its presence is checked.
	/// </summary>
	public class IdentifyingCodeItemModel : ItemModel
	{
	}
}
