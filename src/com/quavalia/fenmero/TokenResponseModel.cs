namespace com.quavalia.fenmero
{
	/// <summary>
	/// Answer to a login or visitor request. Made without a login, body stays null.
	/// </summary>
	public class TokenResponseModel : ResponseModel
	{
		public UserItemModel body;
	}
}
