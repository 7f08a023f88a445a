/*
 * Request that sends exactly two parameters: scene_id and the user id read from the token, which
 * needs a non-null body.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class PanoramaRequestModel: RequestModel {
		//场景编号
		public string scene_id;
		//用户编号
		public string user_id;

		public PanoramaRequestModel(TokenResponseModel token, string scene_id) {
			user_id = token.body.id;
			this.scene_id = scene_id;
		}

		public override List<KeyValuePair<string, string>> GetParams() {
			return new List<KeyValuePair<string, string>> {
				new KeyValuePair<string, string>("scene_id", scene_id),
				new KeyValuePair<string, string>("user_id", user_id)
			};
		}
	}
}
