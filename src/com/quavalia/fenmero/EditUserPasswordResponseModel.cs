/*
 * Answer type for RequestModel.Send; a success is saved as EditUserPasswordResponseModel.json in
 * ServerDataDirectory.
 */
namespace com.quavalia.fenmero
{
	public class EditUserPasswordResponseModel : ResponseModel
	{
		public EditUserPasswordItemModel body;
	}
}
