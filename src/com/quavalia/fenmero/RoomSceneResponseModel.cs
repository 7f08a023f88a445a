/*
 * Answer whose body holds the room scene list, one item a scene.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public class RoomSceneResponseModel : ResponseModel
	{
		//场景列表
		public List<RoomSceneItemModel> body;
	}
}
