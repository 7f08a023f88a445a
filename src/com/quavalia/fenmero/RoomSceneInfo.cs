/*
 * Keeps one in-memory list of furniture schemes in a lazily created static instance.
 * RecordAreaScheme adds a scheme, or replaces the one with the same furniture id. Clean drops the
 * instance, so the next Read starts empty. Save only runs its callback.
 */
using System;
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public class RoomSceneInfo
	{
		private static RoomSceneInfo _instance;

		public List<FurnitureOperateScheme> List { get; private set; }

		public static void RecordAreaScheme(FurnitureOperateScheme scheme)
		{
			// Schemes missing either model are ignored, so every stored entry has an id to match.
			if (scheme == null || scheme.FurnitureItemModel == null || scheme.FurnitureTypeItemModel == null)
			{
				return;
			}

			RoomSceneInfo sceneInfo = RoomSceneInfo.Read();
			if (sceneInfo.List == null)
			{
				sceneInfo.List = new List<FurnitureOperateScheme>();
			}

			int index = sceneInfo.List.FindIndex(delegate(FurnitureOperateScheme i) { return i.FurnitureItemModel.id == scheme.FurnitureItemModel.id; });
			if (index >= 0)
			{
				sceneInfo.List[index] = scheme;
			}
			else
			{
				sceneInfo.List.Add(scheme);
			}
		}

		public static void Clean()
		{
			if (_instance != null)
			{
				if (_instance.List != null)
				{
					_instance.List.Clear();
					_instance.List = null;
				}
				_instance = null;
			}
		}
		public static RoomSceneInfo Read()
		{
			if (_instance != null)
			{
				return _instance;
			}

			_instance = new RoomSceneInfo();

			return _instance;
		}
		public static void Save(Action onSaveFinished = null)
		{
			if (onSaveFinished != null)
			{
				onSaveFinished();
			}
		}
	}
}
