using UnityEngine;
using System.Collections.Generic;
namespace com.quavalia.fenmero
{
	public class RecordScheme : MonoBehaviour {
		public string FurnitureCode;
		/// <summary>
		/// 所在铺地装修区域类型
		/// </summary>
		public PavingAreaType mPavingAreaTypeCode;
		/// <summary>
		/// 家具的归类名字
		/// </summary>
		string mTranformName;
		public List<Transform> ChildFurnitureList;
		// Use this for initialization
		void Start () {
			// Captured once in Start, so renaming the object later does not update it.
			mTranformName = transform.name;
		}
	}
}
