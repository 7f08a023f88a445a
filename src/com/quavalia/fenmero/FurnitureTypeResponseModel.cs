/*
 * Response wrapper whose body holds the list of furniture categories.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具类型响应模型
	/// </summary>
	public class FurnitureTypeResponseModel : ResponseModel
	{
		public List<FurnitureTypeItemModel> body;
	}
}
