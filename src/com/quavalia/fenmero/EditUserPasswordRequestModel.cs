namespace com.quavalia.fenmero
{
	/// <summary>
	/// Sets a new password for a mobile number with an SMS code (forgotten password).
	/// </summary>
	public class EditUserPasswordRequestModel : RequestModel
	{
		public string mobile;
		public string password;
		public string vcode;

		public EditUserPasswordRequestModel(string mobile, string password, string vcode)
		{
			this.mobile = mobile;
			this.password = password;
			this.vcode = vcode;
		}
	}
}
