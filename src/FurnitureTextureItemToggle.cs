/*
 * A material thumbnail toggle in the furniture-material group. Setting Material loads its
 * thumbnail into the child texture, and a click hands the material to OnMouseClick.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class FurnitureTextureItemToggle : MonoBehaviour {

	public delegate void onMouseClick (MaterialItemModel eventObj);
	public onMouseClick OnMouseClick;


	private UITexture mTexturePicture;

	private MaterialItemModel material;
	public MaterialItemModel Material {
		set {
			material = value;
			InitMaterial (value);
		}
		get {
			return material;
		}
	}

	void Awake () {
		InitWidgets ();
	}

	private void InitWidgets () {
		mTexturePicture = GetComponentInChildren<UITexture> ();
        GetComponent<UIToggle>().group = (int)EToggleType.EType_UIFurMaterial;
	}

	private void InitMaterial(MaterialItemModel material){
        // Thumbnails are fitted through AdjustImageSize at size 90, and a null texture gets the
        // shared Global.Thumbnail placeholder instead.
        material.GetThumbnail((Texture2D tex) => {
			if (tex == null) {
				mTexturePicture.mainTexture = Global.Thumbnail;
			} else {
				GameUtility.AdjustImageSize (90, tex, mTexturePicture);	
			}
		});
	}

	void OnClick ()
	{

		if (UICamera.currentTouchID == -2) {
			return;
		}

		if (OnMouseClick != null) {
			OnMouseClick (material);
		}
	}


}
