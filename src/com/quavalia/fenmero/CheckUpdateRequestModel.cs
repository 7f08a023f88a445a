namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks for the newest client build of this platform.
	/// </summary>
	public class CheckUpdateRequestModel : RequestModel
	{
		//平台
		public string platform;

		public CheckUpdateRequestModel()
		{
			platform = SystemInfoUtility.DeviceType;
		}
	}
}
