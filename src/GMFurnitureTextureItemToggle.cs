/*
 * A material thumbnail toggle for a paving area. AreaType puts it in one of two toggle groups, one
 * for GMB and one for every other value. Setting Material loads the thumbnail at size 90, using
 * the placeholder on null, and a click passes the material to OnMouseClick.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class GMFurnitureTextureItemToggle : MonoBehaviour {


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

	public PavingAreaType AreaType {
		set {
			if(value==PavingAreaType.GMB){
                GetComponent<UIToggle>().group = (int)EToggleType.EType_UIColandtilematerial;
			}else{
                GetComponent<UIToggle>().group = (int)EToggleType.EType_UITopmaterial;
			}
		}
	} 

	void Awake () {
		InitWidgets ();
	}

	private void InitWidgets () {
		mTexturePicture = GetComponentInChildren<UITexture> ();
	}

	private void InitMaterial(MaterialItemModel material){
		material.GetThumbnail ((Texture2D tex)=>{
			if (tex == null) {
				mTexturePicture.mainTexture = Global.Thumbnail;
			} else {
				GameUtility.AdjustImageSize (90, tex, mTexturePicture);	
			}
		});
	}

	void OnClick ()
	{

		// A click whose NGUI touch ID is -2 is dropped without raising OnMouseClick.
		if (UICamera.currentTouchID == -2) {
			return;
		}

		if (OnMouseClick != null) {
			OnMouseClick (material);
		}
	}


}
