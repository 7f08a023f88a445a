using UnityEngine;
using System.Collections.Generic;

namespace ViewFrame
{
	public class ViewResourceDefine
	{
		/// <summary>
		/// Prefab names per view, resolved as ViewDir + name, e.g. "Views/ViewLogin". Names must
		/// match the asset names exactly as spelled. A ViewID absent here cannot be opened by
		/// CreateView.
		/// </summary>
		public static Dictionary<int,string> viewPath  = new Dictionary<int,string>
		{
			{(int)ViewID.Login,"ViewLogin"},
			{(int)ViewID.Register,"ViewRegister"},
			{(int)ViewID.Home,"ViewHome"},
			{(int)ViewID.UserCenter,"ViewUserCenter"},
			{(int)ViewID.Main,"ViewMain"},
			{(int)ViewID.ForgetPwd,"ViewForgetPwd"},
			{(int)ViewID.FixedFurniture,"ViewFixedFurnitureSelect"},
			{(int)ViewID.WholeFurniture,"ViewWholeFurnitureSelect"},
			{(int)ViewID.Share,"ViewShare"},
			{(int)ViewID.MaterialsList,"ViewMaterialsList"},
			{(int)ViewID.HotspotOver,"ViewHotspotOver"},
			{(int)ViewID.FurnitureSetting,"ViewFurnitureSettingSelect"},
			{(int)ViewID.EditPwd,"ViewEditPwd"},
			{(int)ViewID.LocalFurnitureSetting,"ViewLocalFurnitureSettingSelect"},
			{(int)ViewID.GMBSetting,"ViewGMBSettingSelect"},
			{(int)ViewID.FPS,"ViewFPS"},
			{(int)ViewID.FurnitureCompose,"ViewFurntureComposeSettings"},
			{(int)ViewID.FurnitureVisiable,"ViewFurntureVisiable"},
		};

		/// <summary>
		/// Item prefab names, resolved as ItemDir + name, e.g. "Items/PrefabFurnitureItem". Callers
		/// read this with the indexer, so an ItemID absent here throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<ItemID,string> itemPath  = new Dictionary<ItemID,string>
		{
			{ItemID.SenceItem,"PrefabSenceItem"},
			{ItemID.HouseTypeItem,"PrefabHouseTypeItem"},
			{ItemID.FurnitureItem,"PrefabFurnitureItem"},
			{ItemID.FurnitureTypeItem,"PrefabFurnitureTypeItem"},
			{ItemID.FurnitureTab,"PrefabTabUnit"},
			{ItemID.CabinetContainer,"PrefabCabinetContainer"},
			{ItemID.FurnitureTextureItem,"PrefabTextureItem"},
			{ItemID.FurnitureColorItem,"PrefabColorItem"},
			{ItemID.MaterialItem,"PrefabMaterialItem"},
			{ItemID.NavDragItem,"PrefabNavDragItem"},
			{ItemID.FurnitureHotDragItem,"PrefabFurnitureDragItem"},
			{ItemID.CheckedFurnitureItem,"PrefabCheckedFurnitureItem"},
			{ItemID.VisiableFurnitureItem,"PrefabVisibleFurnitureItem"},
			{ItemID.UnitFurnitureItem,"PrefabUnitFurnitureItem"},
			{ItemID.FurntureCompose,"PrefabFurntureCompose"},
			{ItemID.FurntureVisiable,"PrefabFurntureVisiable"},
			{ItemID.LocalCabinetContainer,"PrefabLocalCabinetContainer"},
			{ItemID.GMFurniturnItem,"PrefabGMFurnitureItem"},
			{ItemID.GMTextureItem,"PrefabGMTextureItem"},
			{ItemID.GMCabinetContainer,"PrefabGMCabinetContainer"},
		};

		public static string ViewDir{
			get{ return "Views/";}
		}

		public static string ItemDir{
			get{ return "Items/";}
		}
	}
}
