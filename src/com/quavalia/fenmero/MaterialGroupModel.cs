/*
 * Named material group whose effectPicList holds its MaterialItemModel entries.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class MaterialGroupModel:ItemModel{

		//组名称
		public string	group_name	;
		//组编号
		public string	id	;

		//材质数据列表
		public List<MaterialItemModel> effectPicList;
	}
}
