namespace com.quavalia.fenmero
{
	/// <summary>
	/// Changes the password of the logged-in account, named by its login token.
	/// </summary>
	public class EditUserMessageRequestModel : RequestModel
	{
		public string token;
		public string password;

		public EditUserMessageRequestModel(string token, string password)
		{
			this.token = token;
			this.password = password;
		}
	}
}
