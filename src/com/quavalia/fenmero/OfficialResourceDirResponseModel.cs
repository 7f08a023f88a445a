/*
 * Response whose body is a single OfficialResourceDirItemModel with the remote folder locations.
 */
namespace com.quavalia.fenmero {
	public class OfficialResourceDirResponseModel : ResponseModel {

		//官方资源地址
		public OfficialResourceDirItemModel body;
	}
}
