namespace com.quavalia.fenmero
{
	/// <summary>
	/// An account as the server gives it back after a login, a visitor request or a registration.
	/// </summary>
	public class UserItemModel : ItemModel
	{
		//用户编号
		public string id;
		//试用用户标识
		public string sign;
		//登录令牌
		public string token;
	}
}
