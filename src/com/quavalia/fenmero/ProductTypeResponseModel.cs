/*
 * Response whose body is a list of ProductTypeItemModel entries.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class ProductTypeResponseModel : ResponseModel {

		//类型数据列表
		public List<ProductTypeItemModel> body;
	}
}
