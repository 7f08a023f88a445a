/*
 * Request model for loading the endpoint list; it adds nothing to RequestModel.
 */
namespace com.quavalia.fenmero
{
	public class InterfacesRequestModel : RequestModel
	{
		public InterfacesRequestModel ()
		{
		}
	}
}
