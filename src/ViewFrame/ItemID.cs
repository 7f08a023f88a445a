namespace ViewFrame
{
	/// <summary>
	/// List items and containers; ViewResourceDefine.itemPath gives each its prefab.
	/// </summary>
	public enum ItemID
	{
		SenceItem,
		HouseTypeItem,
		FurnitureItem,
		FurnitureTypeItem,
		FurnitureTab,
		CabinetContainer,
		FurnitureTextureItem,
		FurnitureColorItem,
		MaterialItem,
		NavDragItem,
		FurnitureHotDragItem,
		CheckedFurnitureItem,
		VisiableFurnitureItem,
		UnitFurnitureItem,
		FurntureCompose,
		FurntureVisiable,
		LocalCabinetContainer,
		GMFurniturnItem,
		GMTextureItem,
		GMCabinetContainer,
	}
}
