namespace com.quavalia.fenmero
{
	/// <summary>
	/// Base of every response. Each response type adds its payload as a field named body.
	/// </summary>
	public class ResponseModel
	{
	}
}
