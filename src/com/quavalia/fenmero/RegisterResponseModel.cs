/*
 * Server answer to a registration, read by RequestModel.Send; body is read as a UserItemModel.
 */
namespace com.quavalia.fenmero
{
	public class RegisterResponseModel : ResponseModel
	{
		public UserItemModel body;
	}
}
