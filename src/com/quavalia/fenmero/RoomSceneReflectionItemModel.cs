namespace com.quavalia.fenmero
{
	/// <summary>
	/// One reflection area of the room's skybox: its key (the SceneReflectionAreaType name), the
	/// label shown for it and its blend strength.
	/// </summary>
	public class RoomSceneReflectionItemModel : ItemModel
	{
		public string type;
		public string name;
		public float alpha;

		public RoomSceneReflectionItemModel(string type, string name, float alpha)
		{
			this.type = type;
			this.name = name;
			this.alpha = alpha;
		}
	}
}
