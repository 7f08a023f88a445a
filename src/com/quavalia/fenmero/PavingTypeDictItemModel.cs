/*
 * Groups PavingTypeItemModel entries under a single paving_category_id string.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class PavingTypeDictItemModel : ItemModel {

		//铺砖类型分类编号
		public string	paving_category_id	;

		//铺砖类型列表
		public List<PavingTypeItemModel> type_list;
	}
}
