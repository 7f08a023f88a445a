/*
 * A furniture item toggle that either downloads its model or reports a click. Setting Furniture
 * shows the name and thumbnail, and reveals the download label when the item is neither a scene
 * default nor downloaded. A click on such an item starts one download; otherwise OnMouseClick gets
 * the model. While the progress sprite is active, Update polls progress every frame and switches
 * the item to Cached once it reaches 1. AreaType picks the UIToggle group the item joins.
 */
using UnityEngine;
using com.quavalia.fenmero;
 
public class GMFurnitureItemToggle : MonoBehaviour {

	public delegate void onMouseClick (FurnitureItemModel eventObj);
	public onMouseClick OnMouseClick;

	private UISprite mNumber;
	private UILabel mName;
	private UITexture mFuruniturePicture;

	private FurnitureItemModel mFurnitureItemModel;

    private Transform mFurnitureParentTransform;

	public Transform ParentTransform{
		set{
			mFurnitureParentTransform = value;
		}
	}

	private UILabel mDownloadLabel;
	private UISprite mProgressPercent;
	private float mProgress;
	/// <summary>
	/// True from the start of a download until it completes or fails; it blocks a second download
	/// and makes Update read live progress instead of mProgress.
	/// </summary>
	private bool mIsLoading;

	public PavingAreaType AreaType {
		set {
			if(value==PavingAreaType.GMB){
                GetComponent<UIToggle>().group = (int)EToggleType.EType_UIColandtileitem;
			}else if(value == PavingAreaType.GMK){
                GetComponent<UIToggle>().group = (int)EToggleType.EType_UITopitem;
			}

		}
	}

	public bool ToggleValue {
		set {
            GetComponent<UIToggle>().value = value;
            

		}
	}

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
		UIEventListener.Get (gameObject).onClick = OnToggleClick;
	}

	private void InitWidgets () {

		mNumber = GetComponentInChildren<UISprite> ();
		mProgressPercent = GameUtility.FindChild (transform, "Percent").GetComponent<UISprite>();
		mDownloadLabel = GameUtility.FindChild (transform, "DownloadLabel").GetComponent<UILabel>();
		mName = GameUtility.FindChild (transform, "Name").GetComponent<UILabel>();
		mFuruniturePicture = GetComponentInChildren<UITexture> ();	
	}
		
	private void InitFurniture(FurnitureItemModel furniture){
        if (furniture == null)
            return;
        if (furniture.is_scene_default != Constants.kYes && !furniture.IsDownloaded()&&!mIsLoading) {
			mDownloadLabel.gameObject.SetActive (true);
		}


	    // The thumbnail is fitted at size 124, and a null texture gets the shared placeholder.
	    furniture.GetThumbnail((Texture2D tex)=>{
			if (tex == null) {
				mFuruniturePicture.mainTexture = Global.Thumbnail;
			} else {
					GameUtility.AdjustImageSize (124, tex, mFuruniturePicture);	
			}
		});

        mName.text = mFurnitureItemModel.model_name;
	}

	private void OnToggleClick (GameObject obj){

        // Scene-default furniture counts as available even when it is not downloaded, so it goes
        // straight to the click delegate.
        if (mFurnitureItemModel.is_scene_default != Constants.kYes && !mFurnitureItemModel.IsDownloaded ()) {
			if (!mIsLoading) {
				DownloadFurniture ();
			}
 
		} else {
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
			// A -1 from the download callback means failure; the label is reset and Uncached
			// clears mIsLoading, so a later click can retry.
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
			// The fill shrinks as progress grows: at 0.25 the sprite is 0.75 full and the label
			// reads 25%, and since the int cast truncates, 0.257 also shows 25%.
			mDownloadLabel.text = ((int)(progress*100)).ToString () + "%";

			//完成下载回调
			if (progress == 1.0f || progress>0.999999f) {

				// Any progress above 0.999999 counts as done; the sprite is reset and hidden, and
				// Cached also hides the label.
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
