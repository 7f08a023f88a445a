/*
 * A house style tile. Setting HouseStyle shows the placeholder, then the style's thumbnail at size
 * 370 and its wrapped name. A click writes the style id to ViewHome.Instance.CurrentStyleId.
 * Clicking the style that is already current instead forces the toggle back on, keeping the tile
 * selected.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class HouseStyleItemToggle : MonoBehaviour {

	private StyleTypeItemModel mCurStyleTypeItemModel;

	private UILabel mHouseName;
	private UITexture mHousePicture;


	public StyleTypeItemModel HouseStyle {
		set {
			mCurStyleTypeItemModel = value;
			SetHouseType (mCurStyleTypeItemModel);
		}
		get {
			return mCurStyleTypeItemModel;
		}
	}

	private bool _value;
	public bool Value {
		set {
			_value = value;
			// Value stores the flag and also drives the UIToggle state.
			GetComponent<UIToggle> ().value = value;
		}
		get {
			return _value;
		}
	}

	void Awake () {
		InitWidgets ();
		UIEventListener.Get (gameObject).onClick = OnHouseTypeClick;
	}

	private void InitWidgets () {
		mHouseName = GetComponentInChildren<UILabel> ();
		mHousePicture = GameUtility.FindChild (transform, "HousePicture").GetComponent<UITexture> ();
        GetComponent<UIToggle>().group = (int)EToggleType.EType_UIHomeFunction;
	}


	private void SetHouseType(StyleTypeItemModel houseStyle){

		// The placeholder is set first, so it shows until the thumbnail callback supplies a
		// texture.
		mHousePicture.mainTexture = Global.Thumbnail;
        houseStyle.GetThumbnail(tex => {
            if (tex == null)
            {
                mHousePicture.mainTexture = Global.Thumbnail;
                return;
            }
            GameUtility.AdjustImageSize(370, tex, mHousePicture);

        });
		mHouseName.text = houseStyle.scene_style_name;
		GameUtility.LabelWarp (mHouseName, mHouseName.text);
	}


	void OnHouseTypeClick (GameObject eventObj)
	{
		if (ViewHome.Instance.CurrentStyleId != mCurStyleTypeItemModel.id) {
			ViewHome.Instance.CurrentStyleId = mCurStyleTypeItemModel.id;
		} else {
			GetComponent<UIToggle> ().value = true;
		}
	}
}
