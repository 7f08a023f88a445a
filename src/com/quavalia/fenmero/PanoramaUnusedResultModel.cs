/*
 * Result item with one bool field, used as the body of PanoramaIsUsedResponseModel.
 */
namespace com.quavalia.fenmero {
	public class PanoramaUnusedResultModel : ItemModel {
		//结果
		public bool	result	;
	}
}
