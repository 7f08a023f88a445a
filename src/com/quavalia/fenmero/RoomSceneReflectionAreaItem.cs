/*
 * Pairs a scene transform with a name and a reflection-area type; the constructor takes the type
 * before the name.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
	public class RoomSceneReflectionAreaItem: ItemModel
	{
		public string name;
		public SceneReflectionAreaType type;
		public Transform transform;
		public RoomSceneReflectionAreaItem(SceneReflectionAreaType type,string name, Transform transform)
		{
			this.name = name;
			this.type = type;
			this.transform = transform;
		}
	}
}
