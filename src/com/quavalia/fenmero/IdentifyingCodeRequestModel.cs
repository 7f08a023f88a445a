namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks for an SMS code. type is the lower-case IdentifyingCodeType name ("register", "forget").
	/// </summary>
	public class IdentifyingCodeRequestModel : RequestModel
	{
		public string mobile;
		public string type;

		public IdentifyingCodeRequestModel(string mobile, string type)
		{
			this.mobile = mobile;
			this.type = type;
		}
	}
}
