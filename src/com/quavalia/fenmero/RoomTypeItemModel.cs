namespace com.quavalia.fenmero
{
	/// <summary>
	/// A room kind (scene space).
	/// </summary>
	public class RoomTypeItemModel : ItemModel
	{
		public string id;
		//空间名称
		public string scene_space_name;
		//是否显示，1 显示
		public int visible;
		//排序，数字文本
		public string order;
	}
}
