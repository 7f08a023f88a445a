/*
 * A tab in a furniture tab group. Awake caches the child label and puts the UIToggle in the
 * furniture-tab group. The setters and Init methods then write a name into that label, taken from
 * a furniture type, a plain string, a group looked up by id, or the container type. A click goes
 * to the OnMouseClick delegate only while the Value flag is false. The model, list, index and flag
 * properties only hold data for the caller.
 */
using UnityEngine;
using com.quavalia.fenmero;
using System.Collections.Generic;

public class FurnitureTabToggle : MonoBehaviour {

	public delegate void onMouseClick (FurnitureTabToggle eventObj);

	public onMouseClick OnMouseClick;
	private UILabel mLabel;
	private FurnitureTypeItemModel mFurnitureType;
	private FurnitureItemModel mFurniture;
	private List<FurnitureItemModel> mFurnitureItemModelList;
	private bool mValue;
	private int mIndex;
	private bool mIsCreateCabinetContainer;
	public CabinetContainerType mCabinetContainerType;

	public CabinetContainerType CabinetContainerType{
		set{
			mCabinetContainerType = value;
		}
		get{
			return mCabinetContainerType;
		}
	}

	public FurnitureTypeItemModel FurnitureType {
		set {
			mFurnitureType = value;
			// Setting the type refreshes the label at once, so Awake must already have run and
			// cached mLabel.
			InitFurnitureType ();
		}
		get {
			return mFurnitureType;
		}
	}
		
	public FurnitureItemModel Furniture {
		set {
			mFurniture = value;
		}
		get{
			return mFurniture;
		}
	}

	public List<FurnitureItemModel> FurnitureItemModelList{
		set {
			mFurnitureItemModelList = value;
		}
		get{
			return mFurnitureItemModelList;
		}
	}

	public int Index{
		set{
			mIndex = value;
		}
		get{
			return mIndex;
		}
	}

	public bool IsCreateCabinetContainer{
		set{
			mIsCreateCabinetContainer = value;
		}
		get{
			return mIsCreateCabinetContainer;
		}
	}

	public bool Value {
		set {
			mValue = value;
		}
		get{
			return mValue;
		}
	}

	void Awake () {
		InitWidgets ();
	}

	private void InitWidgets () {
		mLabel = GetComponentInChildren<UILabel> ();
        GetComponent<UIToggle>().group = (int)EToggleType.EType_UIFurTab;
	}

    public void InitFurnitureType()
    {
		if (mFurnitureType != null) {
			mLabel.text = mFurnitureType.name;
		}
	}

	private void InitFurniture(FurnitureItemModel furniture){
		if (furniture != null) {
			mLabel.text = furniture.model_name;
		}
	}
		
	public void InitFurnitureName(string name){
		if (!string.IsNullOrEmpty (name)) {
			mLabel.text = name;
		}

	}

	public void InitFurnitureGroupNameByGroupId(string groupId){
		if (!string.IsNullOrEmpty (groupId)) {
			// The label is written inside the callback, whenever the lookup delivers a model; a
			// null model leaves the old text in place.
			ModelManager.GetModelGroupModelById (groupId,(FurnitureGroupItemModel model)=>{
				if(model!=null){
					mLabel.text = model.group_name;
				}			
			});	
		}
	}

	public void SetLabelText(string text)
	{
		mLabel.text = text;
	}

	public void InitTabName()
	{
		if(CabinetContainerType == CabinetContainerType.COMPOSE){
			mLabel.text = "家具组合";
		}else if(CabinetContainerType == CabinetContainerType.VISIABLE){
			mLabel.text = "显示或隐藏";
		}
	}

	void OnClick ()
	{
		if (UICamera.currentTouchID == -2) {
			return;
		}

		if (!mValue) {
			if(OnMouseClick != null)
				OnMouseClick (this);
		}
	}


}
