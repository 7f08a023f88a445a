namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks for the room scenes of the logged-in user. Without a login (a visitor, or a failed
	/// login) the token or its body is null and no user_id is sent.
	/// </summary>
	public class RoomSceneRequestModel : RequestModel
	{
		//用户编号
		public string user_id;

		public RoomSceneRequestModel(TokenResponseModel token)
		{
			if (token != null && token.body != null)
			{
				user_id = token.body.id;
			}
		}
	}
}
