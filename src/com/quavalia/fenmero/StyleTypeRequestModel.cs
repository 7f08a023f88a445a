namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks for the list of scene styles; it sends nothing.
	/// </summary>
	public class StyleTypeRequestModel : RequestModel
	{
	}
}
