/*
 * Response whose body is a list of HotspotDictItemModel entries, one per scene.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class HotspotResponseModel:ResponseModel {

		//热点数据列表
		public List<HotspotDictItemModel> body;
	}
}
