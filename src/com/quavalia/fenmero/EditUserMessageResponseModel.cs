/*
 * Answer type for RequestModel.Send; a success is saved as EditUserMessageResponseModel.json in
 * ServerDataDirectory.
 */
namespace com.quavalia.fenmero
{
	public class EditUserMessageResponseModel : ResponseModel
	{
		public EditUserMessageItemModel body;
	}
}
