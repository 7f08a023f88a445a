namespace com.quavalia.fenmero
{
	/// <summary>
	/// When a scene was last opened on this device (a timestamp in seconds).
	/// </summary>
	public class SceneModel
	{
		public SceneType Type { get; private set; }
		public string ID { get; private set; }
		public int RecentOpenTimestamp { get; private set; }

		public SceneModel(SceneType type, string id, int timestamp)
		{
			Type = type;
			ID = id;
			RecentOpenTimestamp = timestamp;
		}
	}
}
