namespace com.quavalia.fenmero
{
	/// <summary>
	/// Asks for the list of room kinds (living room, bedroom, ...); it sends nothing.
	/// </summary>
	public class RoomTypeRequestModel : RequestModel
	{
	}
}
