using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// What this client remembers about scenes while it runs: the last opening of each.
	/// </summary>
	public static class ClientInfo
	{
		private static List<SceneModel> _scenes = new List<SceneModel>();

		/// <summary>
		/// Never null: a scene not recorded gives a model with a null ID and timestamp 0.
		/// </summary>
		public static SceneModel FindScene(SceneType type, string id)
		{
			SceneModel model = _scenes.Find(item => item.Type == type && item.ID == id);
			return model != null ? model : new SceneModel(type, null, 0);
		}

		/// <summary>
		/// Records the scene, replacing an earlier record of the same scene.
		/// </summary>
		public static void AddScene(SceneModel model)
		{
			_scenes.RemoveAll(item => item.Type == model.Type && item.ID == model.ID);
			_scenes.Add(model);
		}
	}
}
