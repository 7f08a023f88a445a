/*
 * Keeps one BaseView instance per ViewID, creating views from prefabs on demand and parenting each
 * under a root chosen by its ViewType. CreateView reuses a cached view by reactivating it.
 * HideView only deactivates, so the same instance comes back later, while CloseView destroys it
 * and drops it from the cache so the next CreateView loads a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ViewFrame
{
	public class ViewManager : Singleton<ViewManager>
	{
		protected Dictionary<int, BaseView> ExistViewDic = new Dictionary<int, BaseView>();

		public bool IsExistViewDic(ViewID id)
		{
			if(ExistViewDic.ContainsKey((int)id))
			{
				return true;
			}
			return false;
		}

		public BaseView GetGameView(ViewID id)
		{
			if(ExistViewDic.ContainsKey((int)id))
			{
				return ExistViewDic[(int)id];
			}
			return null;
		}
	
		public void CreateView(ViewID id)
		{
			BaseView view = GetGameView(id);
			if(view == null)
			{
				// An id with no registered path does nothing.
				if(ViewResourceDefine.viewPath.ContainsKey((int)id))
				{
					string path = ViewResourceDefine.ViewDir + ViewResourceDefine.viewPath[(int)id];
					GameObject prefab = Resources.Load<GameObject>(path);
					if(prefab != null)
					{
						GameObject inst = GameObject.Instantiate<GameObject>(prefab);
						NGUITools.SetActive(inst,true);
						view =  inst.GetComponent<BaseView>();
						// A prefab without a BaseView is left instantiated but neither parented
						// nor cached.
						if(view != null)
						{
							Transform targetRoot = GetTargetRoot(view.Type);
							GameUtility.AddChildToTarget(targetRoot,view.gameObject.transform);
							ExistViewDic[(int)id] = view;
						}
					}
					else
					{
						DebugLog.Log("Not Found View " + id+ "   "+path);
					}
				}

			}
			else
			{
				view.gameObject.SetActive(true);
			}
		}

		public Transform GetTargetRoot(ViewType type)
		{
			if(type.Equals(ViewType.Fixed))
			{
				return Global.FixedWindowRoot;
			}
			else if(type == ViewType.Normal)
			{
				return Global.NormalWindowRoot;
			}
			else if(type == ViewType.Popup)
			{
				return	Global.PopUpWindowRoot;
			}
			// Any other ViewType goes under the UI root.
			return Global.UIRoot;
		}

		public void HideView(ViewID id,Action onCompleted=null)
		{
			// The id must be cached; the dictionary indexer throws for an id never created or
			// already closed.
			BaseView view =   ExistViewDic[(int)id];
			view.gameObject.SetActive(false);

			if(onCompleted != null)
			{
				onCompleted();
			}
		}

		public void CloseView(ViewID id,Action onCompleted=null)
		{
			BaseView view =   ExistViewDic[(int)id];

			GameUtility.SaveDestory(view.gameObject);
			ExistViewDic.Remove((int)id);
			if(onCompleted != null)
			{
				onCompleted();
			}

		}
	}
}
