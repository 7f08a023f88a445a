/*
 * Response whose body is a list of MaterialGroupModel entries, added on top of ResponseModel.
 */
using System.Collections.Generic;
namespace com.quavalia.fenmero {
	public class MaterialGroupModelResponseModel:ResponseModel {

		//材质组数据列表
		public List<MaterialGroupModel> body;
	}
}
