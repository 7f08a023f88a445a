namespace com.quavalia.fenmero
{
	/// <summary>
	/// The newest client build: offered when status is 1 and build_code is above the running one,
	/// forced when force_update is 1.
	/// </summary>
	public class CheckUpdateItemModel : ItemModel
	{
		public int status;
		public int build_code;
		//更新说明
		public string desc;
		//下载地址
		public string url;
		public int force_update;
	}
}
