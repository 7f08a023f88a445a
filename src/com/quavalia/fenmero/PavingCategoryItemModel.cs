/*
 * One paving category entry with its product type, category id, name and sort order, all stored as
 * strings.
 */
namespace com.quavalia.fenmero {
	
	public class PavingCategoryItemModel : ItemModel {

		//产品类型编号
		public string	product_type_id	;
		//铺砖类型分类编号
		public string	paving_category_id	;
		//名称
		public string	categoy_name	;
		//排序编号
		public string	order;
	}
}
