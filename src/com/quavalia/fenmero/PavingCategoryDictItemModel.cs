/*
 * Groups PavingCategoryItemModel entries under a single product_type_id string.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class PavingCategoryDictItemModel : ItemModel {

		//产品类型编号
		public string	product_type_id	;

		//铺砖类型分类列表
		public List<PavingCategoryItemModel> category_list;
	}
}
