using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具类别请求模型
	/// </summary>
	public class FurnitureTypeRequestModel : RequestModel
	{

	}
}
