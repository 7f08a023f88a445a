/*
 * Groups a list of HotspotItemModel entries under one scene_id string.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class HotspotDictItemModel : ItemModel {

		//场景编号
		public string	scene_id	;
		//热点列表
		public List<HotspotItemModel> List;
	}

}
