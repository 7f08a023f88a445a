/*
 * Holds one hotspot as plain fields, with its coordinates stored as strings, and can build a new
 * hotspot from a type and a world position. Its lookup methods resolve linked data through
 * ModelManager callbacks: the target scene of a navigation hotspot, a furniture item by code, and
 * the furniture type by model_type_id. Each lookup returns at once, without calling ModelManager,
 * when its callback is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quavalia.fenmero {
	public class HotspotItemModel : ItemModel {

		//热点编号
		public int	id	;
		//热点类型
		public int	type	;
		//热点名称
		public string	name	;
		//热点坐标X
		public string	world_position_x	;
		//热点坐标Y
		public string	world_position_y	;
		//热点坐标Z
		public string	world_position_z	;

		//场景编号
		public string	scene_id	;
		//家具场景编号
		public string	hotspot_scene_id	;
		//家具编号（？）
		public string	model_id	;
		//模型类型编号
		public string	model_type_id	;
		//家具编号
		public string	code	;

		public HotspotItemModel() { }

		public HotspotItemModel(HotspotType hotspotType, Vector3 worldPos) {
			// A new, unsaved hotspot gets id -1, and scene_id is read from
			// AppConfig.CurrentRoomSceneInstance, so that instance must be set before this
			// constructor runs.
			id = -1;
			type = (int)hotspotType;
			name = "未命名";
			// float.ToString() with no arguments formats by the current culture, so the decimal
			// separator in these strings follows the device settings.
			world_position_x = worldPos.x.ToString();
			world_position_y = worldPos.y.ToString();
			world_position_z = worldPos.z.ToString();
			scene_id = AppConfig.CurrentRoomSceneInstance.id;
			hotspot_scene_id = string.Empty;
			model_type_id = string.Empty;
		}

		//获取类型
		public HotspotType GetHotspotType() {
			// Any type value other than Navigation, unknown values included, is reported as
			// Furniture.
			if (type == (int)HotspotType.Navigation) {
				return HotspotType.Navigation;
			}
			return HotspotType.Furniture;
		}

		//设置场景热点数据
		public void SetNavigationData(RoomSceneItemModel model) {
			hotspot_scene_id = model.id;
		}

		//获取场景导航热点数据
		public void GetNavigationData(Action<RoomSceneItemModel> callback) {
			if (null == callback) {
				return;
			}
			// Searches the full scene list for hotspot_scene_id; the callback gets null when the
			// list is null or when no scene matches, since List.Find returns null for a miss.
			ModelManager.GetAllRoomScenes((List<RoomSceneItemModel> list)=> {
				if (null != list) {
					callback(list.Find(item=>item.id == hotspot_scene_id));
				} else {
					callback(null);
				}
			});
		}

		//按家具编号获取家具数据
		public void GetFurnitureByCode(string code, Action<FurnitureItemModel> callback) {
			if (null == callback) {
				return;
			}
			ModelManager.GetFurnitureByCode(code, e=> {
				callback(e);
			});
		}

		//获取家具类型数据
		public void GetFurnitureType(Action<FurnitureTypeItemModel> callback) {
			if (null == callback) {
				return;
			}
			ModelManager.GetFurnitureType(model_type_id, (FurnitureTypeItemModel model) => {
				callback(model);
			});
		}
	}
}
