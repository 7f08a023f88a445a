/*
 * Empty serializable base class that model types such as RoomSceneReflectionAreaItem derive from.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
	[System.Serializable]
	public class ItemModel
	{
	}
}
