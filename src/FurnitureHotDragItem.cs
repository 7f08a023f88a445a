/*
 * Hotspot label that opens a furniture settings panel for the scene area the hotspot belongs to.
 * Assigning FurnitureHotspotInfo wires up the click handler and writes the hotspot name into the
 * "Label" child. On a click, the hotspot code is resolved to a scene area, then the area's code
 * (or its transform name) to a furniture model. The area type then decides which of two settings
 * views receives the transform and the model.
 */
using UnityEngine;

public class FurnitureHotDragItem : MonoBehaviour 
{
	private UILabel mNameLabel;
	private com.quavalia.fenmero.HotspotItemModel mFurnitureInfo ;

	public com.quavalia.fenmero.HotspotItemModel FurnitureHotspotInfo 
	{
		get { return mFurnitureInfo; }
		set
		{
			mFurnitureInfo = value;
			SetItem();
		}
	}

	void Start()
	{
	}

	private void SetItem()
	{
		// Assigning with = replaces any earlier handler, so assigning the hotspot again does not
		// stack click calls.
		UIEventListener.Get(gameObject).onClick = OnHotDragItemClick;
		mNameLabel = GameUtility.FindChild(this.transform, "Label").GetComponent<UILabel>();
		if(mNameLabel != null)
		{
			mNameLabel.text = mFurnitureInfo.name;
			mNameLabel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// SetTitle depends on SetItem having already found mNameLabel, so it must only run after
	/// FurnitureHotspotInfo has been assigned.
	/// </summary>
	public void SetTitle()
	{
		mNameLabel.text = mFurnitureInfo.name;
	}

	private void OnHotDragItemClick(GameObject go)
	{
		if(UICamera.currentTouchID==-2)
		{
			return;
		}
		ShowFurnitureDetail(mFurnitureInfo);
	}

	private void ShowFurnitureDetail(com.quavalia.fenmero.HotspotItemModel info)
	{

		// Without a model_type_id no lookup is made, and a short toast asks the user to edit the
		// furniture info first.
		if (info.model_type_id != null)
		{
			com.quavalia.fenmero.PavingAreaUtility.GetSceneAreaByCode(info.code,delegate(com.quavalia.fenmero.SceneAreaItemModel sceneAreaItemModel)
				{
					if(sceneAreaItemModel != null)
					{
						string furnitureCode = sceneAreaItemModel.AreaCode;
						// An area with no code falls back to its transform's name as the furniture
						// code.
						if(string.IsNullOrEmpty(sceneAreaItemModel.AreaCode))
						{
							furnitureCode = sceneAreaItemModel.AreaTransform.name;
						}
						info.GetFurnitureByCode(furnitureCode, delegate(com.quavalia.fenmero.FurnitureItemModel model)
							{
								// If no model is found for the code, the click does nothing.
								if (model != null)
								{
									// These seven area types open the local furniture settings
									// view; every other type opens ViewFurnitureSettingSelect. The
									// two views use differently named transform properties.
									if(sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.DDZ ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.QQZ ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.TDX ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.QQX ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.QDDX ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.QYX ||
									   sceneAreaItemModel.AreaType == com.quavalia.fenmero.PavingAreaType.LMZ )
									{
										ViewLocalFurnitureSettingSelect.Instance.SwitchTweeners(true) ;
										ViewLocalFurnitureSettingSelect.Instance.CurFurnitureTransform = sceneAreaItemModel.AreaTransform;
										ViewLocalFurnitureSettingSelect.Instance.ParentFurniture = model;
									}
									else
									{
										ViewFurnitureSettingSelect.Instance.SwitchTweeners(true) ;
										ViewFurnitureSettingSelect.Instance.CurParentFurnitureTransform = sceneAreaItemModel.AreaTransform;
										ViewFurnitureSettingSelect.Instance.ParentFurniture = model;
									}
								}
							}
						);
					}
				}
			);
		}
		else
		{
			com.quavalia.fenmero.PopupsManager.ShowToastShortTime("请先编辑家具信息！");
		}
	}
}
