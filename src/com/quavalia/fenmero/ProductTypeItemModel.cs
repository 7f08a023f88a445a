/*
 * One product type entry with code, id, name, paving area and file type, all stored as strings.
 */
namespace com.quavalia.fenmero {
	public class ProductTypeItemModel:ItemModel {

		//编号
		public string	code;
		public string	id;
		//名字
		public string	name;
		//铺砖面积
		public string	paving_area;
		//文件类型（？）
		public string	file_type;
	}
}
