namespace com.quavalia.fenmero
{
	/// <summary>
	/// Registration with an SMS code. visitor_sign is the device id when a visitor registers,
	/// otherwise empty.
	/// </summary>
	public class RegisterRequestModel : RequestModel
	{
		public string mobile;
		public string password;
		//短信验证码
		public string vcode;
		public string visitor_sign;

		public RegisterRequestModel(string mobile, string password, string vcode, string visitorSign)
		{
			this.mobile = mobile;
			this.password = password;
			this.vcode = vcode;
			visitor_sign = visitorSign;
		}
	}
}
