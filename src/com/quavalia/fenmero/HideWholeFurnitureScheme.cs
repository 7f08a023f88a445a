/*
 * A component that lists the paving area types whose furniture is hidden as a whole. IsHideArea
 * turns an area string into a type and reports whether that type is in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace com.quavalia.fenmero
{
	/// <summary>
	/// Hide whole furniture scheme.
	/// 不显示整件家具的方案，如整件推拉门
	/// </summary>
	public class HideWholeFurnitureScheme : MonoBehaviour
	{
		//不显示整体的区域
		public List<PavingAreaType> HideAreaTypeList = new List<PavingAreaType> ();
		public bool IsHideArea (string strArea)
		{
			// A hyphen is appended to the area string before it is turned into a type.
			strArea += "-";
			PavingAreaType pavingAreaType = PavingAreaUtility.GetPavingAreaType (strArea);
			if (HideAreaTypeList.Contains (pavingAreaType)) {
				return true;
			}
			return false;
		}
	}
}
