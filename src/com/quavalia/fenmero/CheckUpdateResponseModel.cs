/*
 * Server answer for a client update check, read by RequestModel.Send; a success is saved as
 * CheckUpdateResponseModel.json.
 */
namespace com.quavalia.fenmero
{
	public class CheckUpdateResponseModel : ResponseModel
	{
		public CheckUpdateItemModel body;
	}
}
