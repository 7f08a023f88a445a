/*
 * Response whose body is a list of FurnitureGroupItemModel entries, added on top of ResponseModel.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class FurnitureGroupModelResponseModel:ResponseModel {

		//家具组数据列表
		public List<FurnitureGroupItemModel> body;
	}

}
