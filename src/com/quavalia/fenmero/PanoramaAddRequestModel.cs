/*
 * Builds the upload request for a new panorama. It carries a scene id, a name, a user id taken
 * from the token, the model ids joined into one string, and a thumbnail plus six face images as
 * Base64 strings. GetParams sends these eleven fields as key-value pairs and writes all of them,
 * together with company_id, to the debug log.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero {
	public class PanoramaAddRequestModel : RequestModel {

		//用户编号
		public string user_id	;
		//场景背面 360° 展开图
		public string back	;
		//场景底部 360° 展开图
		public string down	;
		//场景正面 360° 展开图
		public string front	;
		//场景左侧 360° 展开图
		public string left ;
		//全景名称
		public string name	;
		//家具编号列表
		public string model_ids;
		//场景右侧 360° 展开图
		public string right	;
		//场景编号
		public string scene_id	;
		//场景缩略图
		public string thumbnail	;
		//场景顶部 360° 展开图
		public string up;

		/// <summary>
		/// The constructor does not set this, and GetParams only logs it without adding it to the
		/// sent pairs.
		/// </summary>
		public string	company_id	;

		public PanoramaAddRequestModel(TokenResponseModel token, string[] modelIDs, string sceneID, string name
			, string thumbnailBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64, string upBase64, string downBase64) {
			scene_id = sceneID;
			this.name = name;
			thumbnail = thumbnailBase64;
			front = frontBase64;
			back = backBase64;
			left = leftBase64;
			right = rightBase64;
			up = upBase64;
			down = downBase64;
			// token.body must be non-null, because the user id is read from it.
			user_id = token.body.id;
			// modelIDs is flattened into a single string by _StringArrayToString before it is
			// stored and sent.
			model_ids = _StringArrayToString(modelIDs);
		}

		public override List<KeyValuePair<string, string>> GetParams() {
			var list = new List<KeyValuePair<string, string>> {
				new KeyValuePair<string, string>("scene_id", scene_id),
				new KeyValuePair<string, string>("name", name),
				new KeyValuePair<string, string>("user_id", user_id),
				new KeyValuePair<string, string>("model_ids", model_ids),
				new KeyValuePair<string, string>("thumbnail", thumbnail),
				new KeyValuePair<string, string>("front", front),
				new KeyValuePair<string, string>("back", back),
				new KeyValuePair<string, string>("left", left),
				new KeyValuePair<string, string>("right", right),
				new KeyValuePair<string, string>("up", up),
				new KeyValuePair<string, string>("down", down)
			};
			// Every Base64 image string is logged in full, so each call writes output that grows
			// with the size of the seven images.
			DebugLog.Log(
				"PanoramaAddRequestModel GetParams \n\n" +
				"company_id = " + company_id + "\n" +
				"scene_id = " + scene_id + "\n" +
				"model_ids = " + model_ids + "\n" +
				"name = " + name + "\n" +
				"user_id = " + user_id + "\n" +
				"thumbnail = " + thumbnail + "\n" +
				"front = " + front + "\n"+
				"back = " + back + "\n" +
				"left = " + left + "\n" +
				"right = " + right + "\n" +
				"up = " + up + "\n" +
				"down = " + down
			);
			return list;
		}
	}
}
