/*
 * Category tile for a furniture type. Setting FurnitureType shows a placeholder picture, replaces
 * it with the real thumbnail when that loads, and sets the title. Clicks are handled in two ways:
 * the UIEventListener handler opens the whole-furniture selection view for this type, and NGUI's
 * OnClick message raises OnMouseClick.
 */
using UnityEngine;

using com.quavalia.fenmero;

public class FurnitureItemTypeToggle : MonoBehaviour
{
	public delegate void onMouseClick(FurnitureItemTypeToggle eventObj);
	public onMouseClick OnMouseClick;
	private FurnitureTypeItemModel mCurFurnitureTypeItemModel;
	private UILabel mTitle;
	private UITexture mFuruniturePicture;
	private bool _value;

	public FurnitureTypeItemModel FurnitureType{
		get{ return mCurFurnitureTypeItemModel; }
		set
		{
			mCurFurnitureTypeItemModel = value;
			SetFurnitureType(value);
		}
	}

	public bool Value
	{
		get{ return _value; }
		set
		{
			_value=value;
		}
	}

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = OnFurnitureTypeClick;
		InitWidgets();
	}
	
	void InitWidgets()
	{
		mTitle = GetComponentInChildren<UILabel>();
		mFuruniturePicture = GameUtility.FindChild(this.transform,"FuruniturePicture").GetComponent<UITexture>();
		// Toggles in NGUI group 3 act as radio buttons, so only one category stays checked.
		GetComponent<UIToggle> ().group=3;
	}

	void SetFurnitureType(FurnitureTypeItemModel furnitureType)
	{
		// The placeholder stays visible until the asynchronous thumbnail callback replaces it.
		mFuruniturePicture.mainTexture = Global.Thumbnail;
		furnitureType.GetThumbnail(delegate(Texture2D tex){
			if (tex == null)
			{
				mFuruniturePicture.mainTexture = Global.Thumbnail;
			}
			else
			{
				GameUtility.AdjustImageSize(95, tex, mFuruniturePicture);
			}
		});
		mTitle.text = furnitureType.name;
	}

	void OnClick()
	{
		if(UICamera.currentTouchID==-2)
		{
			return;
		}
		// Value is set to true before the event is raised, so later clicks are ignored until
		// something resets Value to false. Without a handler, Value stays false.
		if (!_value) {
			if (OnMouseClick != null) {	
				_value=true;
				OnMouseClick (this);
			}
		} else {
			return;
		}
	}

	public void OnFurnitureTypeClick(UnityEngine.GameObject eventObj)
	{
		ViewWholeFurnitureSelect.Instance.SwitchTweeners(true);
		ViewWholeFurnitureSelect.Instance.FurnitureType = FurnitureType;
	}
}
