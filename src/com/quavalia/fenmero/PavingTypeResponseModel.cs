/*
 * Response whose body is a list of PavingTypeDictItemModel groups.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class PavingTypeResponseModel : ResponseModel {
		
		//铺砖地板数据
		public List<PavingTypeDictItemModel> body;
	}
}
