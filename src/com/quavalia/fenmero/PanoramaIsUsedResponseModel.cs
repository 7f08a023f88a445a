/*
 * body wraps a PanoramaUnusedResultModel, whose bool result carries the answer.
 */
namespace com.quavalia.fenmero {
	public class PanoramaIsUsedResponseModel : ResponseModel {
		//数据
		public PanoramaUnusedResultModel body;
	}
}
