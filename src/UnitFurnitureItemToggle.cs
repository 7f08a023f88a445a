/*
 * A furniture tile for composing units. Setting Furniture shows the name and thumbnail, marks the
 * tile as a unit when the model type equals FurnitureType.UNIT in lower case, and shows its unit
 * number sprite when that number is positive. A click on furniture that is absent from
 * PavingManager's FurnitureModeDic and not downloaded starts a single download, which Update then
 * polls. Otherwise a unit tile toggles its number: an unnumbered item takes the next number from
 * FurntureCompose and registers in UnitNumDict, while a numbered one releases its number.
 * OnMouseClick then receives the model.
 */
using UnityEngine;
using com.quavalia.fenmero;
using System.Collections.Generic;
 
public class UnitFurnitureItemToggle : MonoBehaviour {


	public delegate void onMouseClick (FurnitureItemModel eventObj);
	public onMouseClick OnMouseClick;
	private bool mIsUnitNubmer;
	private UISprite mNumber;
	private UILabel mName;
	private UITexture mFuruniturePicture;

	private FurnitureItemModel mFurnitureItemModel;

	private UILabel mDownloadLabel;
	private UISprite mProgressPercent;
	private float mProgress;
	private bool mIsLoading;

	public FurnitureItemModel Furniture {
		set {
			mFurnitureItemModel = value;
		    InitFurniture(value);
		}
		get{
			return mFurnitureItemModel;			
		}
	}

	void Awake () {
		InitWidgets ();
        UIEventListener.Get(gameObject).onClick = OnToggleClick;
	}

	private void InitWidgets () {

		mNumber = GetComponentInChildren<UISprite> ();
		mProgressPercent = GameUtility.FindChild (transform, "Percent").GetComponent<UISprite>();
		mDownloadLabel = GameUtility.FindChild (transform, "DownloadLabel").GetComponent<UILabel>();
		mName = GameUtility.FindChild (transform, "Name").GetComponent<UILabel>();
		mFuruniturePicture = GetComponentInChildren<UITexture> ();	
	}
		
	private void InitFurniture(FurnitureItemModel furniture){

		// Items already present in FurnitureModeDic by code count as available, so no download
		// label is shown for them.
		if (!PavingManager.Instance.FurnitureModeDic.ContainsKey (mFurnitureItemModel.code) && !furniture.IsDownloaded()&&!mIsLoading) {
			mDownloadLabel.gameObject.SetActive (true);
		}
				
		if (furniture != null) {
			string modelType = mFurnitureItemModel.model_type.type;
			if (!string.IsNullOrEmpty (modelType)) {
				//判断是否是数码家具
				if (modelType.Equals (FurnitureType.UNIT.ToString ().ToLower ())) {
					mIsUnitNubmer = true;
				} else {
					mIsUnitNubmer = false;
				}
				// The number sprite is shown or hidden only when the model type string is
				// non-empty; otherwise it keeps its prefab state.
				mNumber.gameObject.SetActive (mIsUnitNubmer);
			}

			furniture.GetThumbnail ((Texture2D tex)=>{
				if (tex == null) {
					mFuruniturePicture.mainTexture = Global.Thumbnail;
				} else {
					GameUtility.AdjustImageSize (160, tex, mFuruniturePicture);	
				}
			});

			mName.text = mFurnitureItemModel.model_name;

			if(mIsUnitNubmer){
				// Unit numbers map directly to sprite names, so number 3 shows the sprite named 3;
				// zero or a negative number hides the sprite.
				if (mFurnitureItemModel.UnitNumber >0) {
					mNumber.spriteName = mFurnitureItemModel.UnitNumber.ToString ();
				} else {
					mNumber.gameObject.SetActive (false);
				}
			}
		}
	}

	private void OnToggleClick (GameObject obj){

		if (!PavingManager.Instance.FurnitureModeDic.ContainsKey (mFurnitureItemModel.code) && !mFurnitureItemModel.IsDownloaded()) {
			if (!mIsLoading) {
				DownloadFurniture ();
			}

		} else {

			if (mIsUnitNubmer) {
				if (mFurnitureItemModel.IsAllowMove) {
					// -1 marks an unnumbered unit. Clicking assigns the result of
					// GetCurUnitNumber, and if that is also -1, nothing is shown or registered.
					if (mFurnitureItemModel.UnitNumber == -1) {
						mFurnitureItemModel.UnitNumber = FurntureCompose.Instance.GetCurUnitNumber ();
						if (mFurnitureItemModel.UnitNumber != -1) {
							if (!FurntureCompose.Instance.UnitNumDict.ContainsKey (mFurnitureItemModel.UnitNumber)) {
								FurntureCompose.Instance.UnitNumDict.Add (mFurnitureItemModel.UnitNumber, mFurnitureItemModel);
							}
							mNumber.gameObject.SetActive (true);
							mNumber.spriteName = mFurnitureItemModel.UnitNumber.ToString ();
						}
					} else {
						// Clicking a numbered unit hides the sprite, frees that number in
						// UnitNumDict and resets the item to -1.
						mNumber.gameObject.SetActive (false);
						if (FurntureCompose.Instance.UnitNumDict.ContainsKey (mFurnitureItemModel.UnitNumber)) {
							FurntureCompose.Instance.UnitNumDict.Remove (mFurnitureItemModel.UnitNumber);
						}
						mFurnitureItemModel.UnitNumber = -1;
					}
				} else {
					PopupsManager.ShowToastShortTime ("该家具不能移动位置");
				}
			}
		    // The unit numbering above runs for any touch; only the OnMouseClick call is skipped
		    // for touch ID -2.
		    if (UICamera.currentTouchID == -2)
		    {
		        return;
		    }

            if (OnMouseClick != null)
            {
                OnMouseClick(mFurnitureItemModel);
            }
		}
	}

	private void DownloadFurniture(){
		mProgressPercent.gameObject.SetActive (true);
		SetItemStatus (CachedStatus.Downloading);
		mFurnitureItemModel.Download ((float f) => {
			mProgress = f;
			DebugLog.Log ("DownloadFurniture  " + mProgress);
			// A -1 progress reports failure; Uncached clears mIsLoading and shows the reset label,
			// so the next click can download again.
			if (mProgress == -1) {
				PopupsManager.ShowToastShortTime("下载失败，找不到资源文件");
				mDownloadLabel.text = "下载";
				SetItemStatus(CachedStatus.Uncached);
			}
		});
	}

	private void SetItemStatus(CachedStatus status){

		switch (status) {
		case CachedStatus.Uncached:
			mIsLoading = false;
			mProgressPercent.gameObject.SetActive (false);
			mDownloadLabel.gameObject.SetActive (true);
			break;
		case CachedStatus.Downloading:
			mIsLoading = true;
			mProgressPercent.gameObject.SetActive (true);
			mDownloadLabel.gameObject.SetActive (true);

			mProgress = mFurnitureItemModel.GetDownloadProgress ();
			mDownloadLabel.text = ((int)(mProgress*100)).ToString () + "%";
			break;
		case CachedStatus.Cached:
			mProgressPercent.gameObject.SetActive (false);
			mDownloadLabel.gameObject.SetActive (false);
			break;
		}

	}

	void Update(){
		if (mProgressPercent.gameObject.activeSelf) {

			//计算进度
			float progress = 0;
		    progress = mIsLoading ? mFurnitureItemModel.GetDownloadProgress () : mProgress;

			//更新进度显示
			mProgressPercent.fillAmount = (1.0f - progress);
			// The fill is 1 minus progress and the label truncates, so 0.6 gives a fill of 0.4 and
			// a label of 60%.
			mDownloadLabel.text = ((int)(progress*100)).ToString () + "%";

			//完成下载回调
			if (progress == 1.0f || progress>0.999999f) {

				mDownloadLabel.text = "下载";
				mProgressPercent.fillAmount = 0f;
				mProgress = 0;

				mProgressPercent.gameObject.SetActive (false);
				if (mIsLoading) {
					mIsLoading = false;
				}
                SetItemStatus(CachedStatus.Cached);
            }
		}
	}
}
