namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks when the server's data last changed; it sends nothing.
	/// </summary>
	public class UpdateTimeRequestModel : RequestModel
	{
	}
}
