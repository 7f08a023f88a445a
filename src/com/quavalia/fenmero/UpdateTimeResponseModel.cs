/*
 * Answer whose body tells when the server's data last changed.
 */
namespace com.quavalia.fenmero
{
	public class UpdateTimeResponseModel : ResponseModel
	{
		public UpdateTimeItemModel body;
	}
}
