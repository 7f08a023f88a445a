namespace com.quavalia.fenmero
{
	/// <summary>
	/// Kind of scene whose recent opening is recorded.
	/// </summary>
	public enum SceneType
	{
		RoomScene,
	}
}
