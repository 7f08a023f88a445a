/*
 * Response whose body is the single PanoramaItemModel created by the add request.
 */
namespace com.quavalia.fenmero {
	public class PanoramaAddResponseModel : ResponseModel {
		//全景列表
		public PanoramaItemModel body;
	}
}
