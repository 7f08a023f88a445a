/*
 * Body type of EditUserMessageResponseModel; its JSON result field is read into result.
 */
namespace com.quavalia.fenmero
{
	public class EditUserMessageItemModel : ItemModel
	{
		//是否修改成功
		public bool result;
	}
}
