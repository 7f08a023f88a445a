namespace com.quavalia.fenmero
{
	/// <summary>
	/// Login with an account, or, made without arguments, a visitor request carrying this
	/// device's id as its sign.
	/// </summary>
	public class TokenRequestModel : RequestModel
	{
		//手机号
		public string mobile;
		//密码
		public string password;
		//试用用户的设备标识
		public string sign;

		public TokenRequestModel()
		{
			sign = SystemInfoUtility.DeviceID;
		}

		public TokenRequestModel(string mobile, string password)
		{
			this.mobile = mobile;
			this.password = password;
		}
	}
}
