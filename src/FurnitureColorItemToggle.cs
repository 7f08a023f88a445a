/*
 * Shows one material swatch. Setting Material tints the Color sprite from the material's hex
 * colour and shows the border and check mark, and ResetItem hides them again. Clicks pass the
 * material to OnMouseClick. Value is only stored; none of this code reads it.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class FurnitureColorItemToggle : MonoBehaviour
{
	public delegate void onMouseClick(MaterialItemModel eventObj);
	public onMouseClick OnMouseClick;
	private UITexture mTexturePicture;
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mChecked;
	private MaterialItemModel material;
	private bool mValue;

	public MaterialItemModel Material
	{
		get{ return material; }
		set
		{
			material = value;
			InitMaterial(value);
		}
	}

	public bool Value
	{
		get { return mValue; }
		set
		{
			mValue = value;
		}
	}

	void Awake()
	{
		InitWidgets();
	}

	void InitWidgets()
	{
		mBorder = GameUtility.FindChild(this.transform,"Border").GetComponent<UISprite>();
		mColor = GameUtility.FindChild(this.transform, "Color").GetComponent<UISprite>();
		// The check-mark sprite is searched only under the Color child, so it stays null when no
		// Color sprite is found.
		if(mColor!=null)
		{
			mChecked=mColor.GetComponentInChildren<UISprite>();
		}
	}
	
	public void ResetItem()
	{
		mBorder.gameObject.SetActive(false);
		mChecked.gameObject.SetActive(false);
	}

	void InitMaterial(MaterialItemModel material)
	{
		// A null or empty colour string shows a white swatch instead of being parsed as hex.
		if(!string.IsNullOrEmpty(material.color))
		{
			mColor.color=com.quavalia.fenmero.ShaderUtility.HexToColor(material.color);
		}
		else
		{
			mColor.color=Color.white;
		}
		mBorder.gameObject.SetActive(true);
		mChecked.gameObject.SetActive(true);
	}

	void OnClick()
	{
		// Right-button clicks (NGUI touch ID -2) are ignored.
		if(UICamera.currentTouchID==-2)
		{
			return;
		}
		if (OnMouseClick != null) 
		{
			OnMouseClick(material);
		}
	}
}
