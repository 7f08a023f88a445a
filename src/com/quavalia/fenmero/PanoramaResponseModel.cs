/*
 * Response whose body is a single PanoramaItemModel.
 */
namespace com.quavalia.fenmero {
	public class PanoramaResponseModel : ResponseModel {
		//全景列表
		public PanoramaItemModel body;
	}
}
