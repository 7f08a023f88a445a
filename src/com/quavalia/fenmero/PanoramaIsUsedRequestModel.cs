/*
 * Request that sends scene_id and user_id as its only two parameters; company_id is a field here
 * but is not included in GetParams.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class PanoramaIsUsedRequestModel : RequestModel {
		//公司编号
		public string company_id;
		//用户编号
		public string user_id	;
		//场景编号
		public string scene_id	;

		/// <summary>
		/// With the empty constructor both sent values stay null until they are assigned.
		/// </summary>
		public PanoramaIsUsedRequestModel() { }

		public PanoramaIsUsedRequestModel(string userId, string sceneId) {
			scene_id = sceneId;
			user_id = userId;
		}

		public override List<KeyValuePair<string, string>> GetParams() {
			return new List<KeyValuePair<string, string>> {
				new KeyValuePair<string, string>("scene_id", scene_id),
				new KeyValuePair<string, string>("user_id", user_id)
			};
		}
	}
}
