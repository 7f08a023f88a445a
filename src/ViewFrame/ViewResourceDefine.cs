/*
 * Maps view and item identifiers to prefab names under the Resources folder; callers prefix
 * ViewDir or ItemDir to get the load path, e.g. ViewID_Login gives "Views/ViewLogin".
 */
using UnityEngine;
using System.Collections.Generic;

namespace ViewFrame
{
	public class ViewResourceDefine
	{
		/// <summary>
		/// Keyed by the integer value of ViewID, so lookups must cast the id;
		/// ViewManager.CreateView does nothing for ids absent here.
		/// </summary>
		public static Dictionary<int,string> viewPath  = new Dictionary<int,string>
		{
			{(int)ViewID.ViewID_Login,"ViewLogin"},
			{(int)ViewID.ViewID_Reg,"ViewRegister"},
			{(int)ViewID.ViewID_Home,"ViewHome"},
			{(int)ViewID.ViewID_UserCenter,"ViewUserCenter"},
			{(int)ViewID.ViewID_Main,"ViewMain"},
			{(int)ViewID.ViewID_ForgetPwd,"ViewForgetPwd"},
			{(int)ViewID.ViewID_FixedFurnitureSelect,"ViewFixedFurnitureSelect"},
			{(int)ViewID.ViewID_UnitFurnitureSelect,"ViewWholeFurnitureSelect"},
			{(int)ViewID.ViewID_Share,"ViewShare"},
			{(int)ViewID.ViewID_MaterialsList,"ViewMaterialsList"},
			{(int)ViewID.ViewID_HotspotOver,"ViewHotspotOver"},
			{(int)ViewID.ViewID_FurnitureSettingSelect,"ViewFurnitureSettingSelect"},
			{(int)ViewID.ViewID_EditPwd,"ViewEditPwd"},
			{(int)ViewID.ViewID_LocalFurnitureSettingSelect,"ViewLocalFurnitureSettingSelect"},
			{(int)ViewID.ViewID_GMFurnitureSettingSelect,"ViewGMBSettingSelect"},
			{(int)ViewID.ViewID_FPS,"ViewFPS"},
			{(int)ViewID.ViewID_FurnitureCompose,"ViewFurntureComposeSettings"},
			{(int)ViewID.ViewID_FurnitureVisiable,"ViewFurntureVisiable"},
		};

		/// <summary>
		/// Keyed by ItemID itself; indexing with an unlisted ItemID throws KeyNotFoundException, as
		/// CabinetContainer indexes it directly. Like viewPath, this is a shared static that any
		/// code can change for all callers.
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

		/// <summary>
		/// Folder prefix for view prefabs; it ends in a slash so names can be appended directly.
		/// </summary>
		public static string ViewDir{
			get{ return "Views/";}
		}

		/// <summary>
		/// Folder prefix for item prefabs, joined the same way.
		/// </summary>
		public static string ItemDir{
			get{ return "Items/";}
		}
	}
}
