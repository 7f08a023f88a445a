/*
 * Server answer to an SMS code request, read by RequestModel.Send; body has no fields.
 */
namespace com.quavalia.fenmero
{
	public class IdentifyingCodeResponseModel : ResponseModel
	{
		public IdentifyingCodeItemModel body;
	}
}
