/*
 * A visibility toggle for one placed furniture record. Setting FurnitureRecordScheme copies its
 * Activation into the UIToggle and fetches the related furniture, showing its name and a thumbnail
 * at size 160. Each later toggle change shows or hides the scheme's GameObject and stores the new
 * state in Activation.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class VisiableFurnitureItemToggle : MonoBehaviour {

	public delegate void onMouseClick (VisiableFurnitureItemToggle eventObj);
	public onMouseClick OnMouseClick;

	private UILabel mLabel;
	private UITexture mFuruniturePicture;
	private UIToggle mToggle;
    private FurnitureItemModel mFurnitureItemModel;
	private FurnitureRecordScheme mFurnitureRecordScheme;


	/// <summary>
	/// The first onChange call does not read the toggle; it only reapplies the scheme's stored
	/// Activation, then clears this flag.
	/// </summary>
	private bool isFristCreate = true;
	public FurnitureRecordScheme FurnitureRecordScheme {
		set {
			mFurnitureRecordScheme = value;
			InitFurnitureRecordScheme (value);
		}
		get {
			return mFurnitureRecordScheme;
		}
	}

	void Awake () {
		InitWidgets ();
    }

	private void InitWidgets () {
		mFuruniturePicture = GetComponentInChildren<UITexture> ();
		mLabel = GameUtility.FindChild (transform, "FurnitureName").GetComponent<UILabel> ();
		mToggle = GetComponent<UIToggle> ();
		EventDelegate.Add (mToggle.onChange, VisiableToggleChange);
	}

	private void VisiableToggleChange () {
		if (!isFristCreate) {
			bool isVisible = mToggle.value;
			mFurnitureRecordScheme.transform.gameObject.SetActive (isVisible);
			mFurnitureRecordScheme.Activation = isVisible;
		} else {
			mFurnitureRecordScheme.transform.gameObject.SetActive (mFurnitureRecordScheme.Activation);
			isFristCreate = false;
		}
	}

	public void OnDestroy () {
		// Removing the handler on destroy keeps the toggle's onChange list from holding on to this
		// component.
		EventDelegate.Remove (mToggle.onChange, VisiableToggleChange);
	}

	private void InitFurnitureRecordScheme(FurnitureRecordScheme scheme){

		if (scheme != null) {
			mToggle.value = scheme.Activation;
            DebugLog.Log("scheme.transform.name = " + scheme.transform.name);
            // The furniture is looked up by the name of the scheme's transform.
            scheme.GetFurnitureFromRecordScheme (scheme.transform.name, (FurnitureItemModel model) => {
				if(model!=null){
					mLabel.text = model.model_name;
					model.GetThumbnail ((Texture2D tex)=>{
						if (tex == null) {
							mFuruniturePicture.mainTexture = Global.Thumbnail;
						} else {
							GameUtility.AdjustImageSize (160, tex, mFuruniturePicture);	
						}
					});
				}
			});	
		}
	}

}
