/*
 * Response wrapper whose body holds the list of furniture items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具模型响应模型
	/// </summary>
	public class FurnitureModelResponseModel : ResponseModel
	{
		public List<FurnitureItemModel> body;
	}
}
