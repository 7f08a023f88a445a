namespace com.quavalia.fenmero
{
	/// <summary>
	/// When the server's data last changed. No member is read yet.
	/// </summary>
	public class UpdateTimeItemModel : ItemModel
	{
	}
}
