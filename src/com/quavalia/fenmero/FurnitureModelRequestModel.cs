/*
 * Request for the furniture model list; the only parameter it sends is "platform", taken from
 * SystemInfoUtility.DeviceType when the object is created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 家具模型请求模型
	/// </summary>
	public class FurnitureModelRequestModel : RequestModel
	{
		/// <summary>
		/// 平台
		/// </summary>
		public string platform;

		public FurnitureModelRequestModel()
		{
			platform = SystemInfoUtility.DeviceType;
		}

		public override List<KeyValuePair<string, string>> GetParams()
		{
			return new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string,string> ("platform", platform)
			};
		}
	}
}
