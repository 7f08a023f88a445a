/*
 * Request holding the user id read from the token's body, which must be non-null.
 */
namespace com.quavalia.fenmero {
	public class PavingCategoryRequestModel : RequestModel {
		public string user_id	;

		public PavingCategoryRequestModel(TokenResponseModel token) {
			user_id = token.body.id;
		}
	}
}
