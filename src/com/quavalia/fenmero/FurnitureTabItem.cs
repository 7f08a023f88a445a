/*
 * Data holder for one furniture tab: its container type, furniture type, scene area, list of
 * models, display name and group id. It has no behaviour.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public class FurnitureTabItem
	{
		public CabinetContainerType CabinetContainerType { get; set;}
		public FurnitureTypeItemModel FurnitureType { get; set;}
		public SceneAreaItemModel SceneAreaItemModel{get;set;}
		public List<FurnitureItemModel> FurnitureItemModelList { get; set;}
		public string FurnitureTypeName { get; set;}
		public string FurnitureGroupId{get;set;}
	}
}
