/*
 * Shows one furniture model as a list entry. Assigning Furniture fills the number sprite, the name
 * label and the thumbnail, and a click passes the stored model to the OnMouseClick handler. The
 * widgets are looked up in Awake, so Furniture must be assigned only after Awake has run.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class CheckedFurnitureItemToggle : MonoBehaviour
{
	public delegate void onMouseClick(FurnitureItemModel eventObj);
	public onMouseClick OnMouseClick;
	private UISprite mNumber;
	private UITexture mFuruniturePicture;
	private UILabel mName;
	private FurnitureItemModel mFurnitureItemModel;

	public FurnitureItemModel Furniture
	{
		get{ return mFurnitureItemModel; }
		set
		{
			mFurnitureItemModel = value;
			InitFurniture(value);
		}
	}

	void Awake()
	{
		InitWidgets();
	}
	
	void InitWidgets()
	{
		mFuruniturePicture=GetComponentInChildren<UITexture>();
		mNumber = GameUtility.FindChild(this.transform, "Number").GetComponent<UISprite>();
		mName = GetComponentInChildren<UILabel>();
	}

	void InitFurniture(FurnitureItemModel furniture)
	{
		if (furniture != null)
		{
			// The number sprite changes only when UnitNumber is positive, and its sprite name is
			// the UnitIndex as text; for example, index 3 selects sprite "3".
			if (furniture.UnitNumber > 0)
			{
				mNumber.spriteName = furniture.UnitIndex.ToString();
			}
			mName.text = furniture.model_name;
			// The thumbnail arrives through a callback; a null texture falls back to the shared
			// Global.Thumbnail image.
			furniture.GetThumbnail(delegate(Texture2D tex){
				if (tex == null)
				{
					mFuruniturePicture.mainTexture = Global.Thumbnail;
				}
				else
				{
					GameUtility.AdjustImageSize(130, tex, mFuruniturePicture);
				}
			});
		}
	}

	void OnClick()
	{
		// NGUI reports the right mouse button as touch ID -2, so right clicks are ignored here.
		if(UICamera.currentTouchID==-2)
		{
			return;
		}
		if (OnMouseClick != null) 
		{
			OnMouseClick(mFurnitureItemModel);
		}
	}
}
