/*
 * Response whose body is a list of PavingCategoryDictItemModel groups.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class PavingCategoryResponseModel : ResponseModel {
		
		//铺砖类型分类列表
		public List<PavingCategoryDictItemModel> body;
	}
}
