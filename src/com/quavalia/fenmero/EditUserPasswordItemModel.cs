/*
 * Body type of EditUserPasswordResponseModel; its JSON result field is read into result.
 */
namespace com.quavalia.fenmero
{
	public class EditUserPasswordItemModel : ItemModel
	{
		//是否修改成功
		public bool result;
	}
}
