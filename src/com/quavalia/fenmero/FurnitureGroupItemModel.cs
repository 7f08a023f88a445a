namespace com.quavalia.fenmero {
	/// <summary>
	/// One furniture group entry, linked to its type through type and model_type_id.
	/// </summary>
	public class FurnitureGroupItemModel:ItemModel{

		//序号
		public int	number;
		//所属的类型名称
		public string	type_name		;
		//组名称
		public string	group_name		;
		//组编号
		public string	id;
		//所属类型编号
		public string	type;
		//所属类型编号（？）
		public string	model_type_id	;
	}

}
