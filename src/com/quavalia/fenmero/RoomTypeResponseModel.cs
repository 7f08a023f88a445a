/*
 * Answer whose body holds the list of room kinds.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public class RoomTypeResponseModel : ResponseModel
	{
		//场景空间列表
		public List<RoomTypeItemModel> body;
	}
}
