namespace ViewFrame
{
	/// <summary>
	/// Views that ViewManager opens; ViewResourceDefine.viewPath gives each its prefab.
	/// </summary>
	public enum ViewID
	{
		ViewID_Login,
		ViewID_Reg,
		ViewID_Home,
		ViewID_UserCenter,
		ViewID_Main,
		ViewID_ForgetPwd,
		ViewID_FixedFurnitureSelect,
		ViewID_UnitFurnitureSelect,
		ViewID_Share,
		ViewID_MaterialsList,
		ViewID_HotspotOver,
		ViewID_FurnitureSettingSelect,
		ViewID_EditPwd,
		ViewID_LocalFurnitureSettingSelect,
		ViewID_GMFurnitureSettingSelect,
		ViewID_FPS,
		ViewID_FurnitureCompose,
		ViewID_FurnitureVisiable,
	}
}
