using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// An area of the open room: its object, the furniture code recorded on it (may be null) and
	/// its kind.
	/// </summary>
	public class SceneAreaItemModel : ItemModel
	{
		public string AreaName { get; private set; }
		public string AreaCode { get; private set; }
		public Transform AreaTransform { get; private set; }
		public PavingAreaType AreaType { get; private set; }

		public SceneAreaItemModel(string areaName, string areaCode, Transform areaTransform, PavingAreaType areaType)
		{
			AreaName = areaName;
			AreaCode = areaCode;
			AreaTransform = areaTransform;
			AreaType = areaType;
		}
	}
}
