/*
 * A room scene tile that gates visitors, downloads scenes and opens them. Setting Scene shows its
 * thumbnail and name, and a click from a VISITOR only shows a confirm popup offering registration.
 * For other users, a click makes this scene ViewHome's current one. It then either starts a single
 * download or, for a downloaded scene, shows a loading popup and black background, waits one
 * second, opens the scene, creates the main view, hides home and hands the scene to ViewMain.
 * During a download the name label doubles as the percentage.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class SceneItemToggle : MonoBehaviour {

	private UILabel mSceneName;
	private UITexture mScenePicture;
	private UISprite mProgressPercent;

	private RoomSceneItemModel mRoomScene;

	private float mProgress;
	private bool mIsLoading;
	private bool mValue;
	private UserType mUserType;

	public UserType UserType {
		set {
			mUserType = value;
		}
		get{
			return mUserType;
		}
	}

	public RoomSceneItemModel Scene{
		set {
			mRoomScene = value;
			SetSecenItemModel(value);
		}
		get{
			return mRoomScene;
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
		UIEventListener.Get (gameObject).onClick = OnRoomSceneButtonClick;
	}
		
	private void InitWidgets () {
		mSceneName = GetComponentInChildren<UILabel> ();
		mProgressPercent = GameUtility.FindChild (transform, "Percent").GetComponent<UISprite>();
		mScenePicture = GameUtility.FindChild (transform, "ScenePicture").GetComponent<UITexture> ();
        GetComponent<UIToggle>().group = (int)EToggleType.EType_UISceneTab;
	}

	void OnRoomSceneButtonClick(GameObject eventObj){

        if (UserType == UserType.VISITOR)
        {
            // The first callback closes the popup and opens the registration view; the second only
            // closes it.
            PopupsManager.ShowConfirm("注册用户可以浏览更多场景", "前往注册", "取消", () =>
                {
                    PopupsManager.Close();
                    ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_Reg);
                }, () =>
                {
                    PopupsManager.Close();
                });

        }else
        {
            // The current scene is set before the downloaded check, so even a click that only
            // starts a download changes ViewHome's current scene.
            ViewHome.Instance.CurrentRoomScene = mRoomScene;
            if (!mRoomScene.IsDownloaded()) {
                if (!mIsLoading) {
                    DownloadScene();
                }
            } else {
                PopupsManager.ShowLoading("加载场景,请耐心等候...");
                ViewHome.Instance.BlackBg.SetActive(true);
                // The wait runs as a coroutine on this MonoBehaviour, so it stops if this tile's
                // GameObject is destroyed or deactivated before the second passes.
                StartCoroutine(CoroutineManager.Wait(1.0f, () =>
                {
                    mRoomScene.Open((GameObject roomObject) =>
                    {
                        PopupsManager.CloseLoading();
                        ViewHome.Instance.BlackBg.SetActive(false);
                        ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_Main);
                        // The scene is passed to ViewMain only in HideView's callback, after the
                        // home view has been hidden.
                        ViewFrame.ViewManager.Instance.HideView(ViewFrame.ViewID.ViewID_Home, () => { ViewMain.Instance.CurrentRoomScene = mRoomScene; });

                    });

                }));
            }
        }
	}

	private void SetSecenItemModel(RoomSceneItemModel model){
		mScenePicture.mainTexture = Global.Thumbnail;
		model.GetThumbnail ((Texture2D tex) => {
			if (tex == null) {
				mScenePicture.mainTexture = Global.Thumbnail;
				return;
			}
			GameUtility.AdjustImageSize (165, tex, mScenePicture);
		});
		mSceneName.text = model.GetSceneName ();
		GameUtility.LabelWarp (mSceneName, mSceneName.text);
	}

	private void DownloadScene(){
		mProgressPercent.gameObject.SetActive (true);
		SetItemStatus (CachedStatus.Downloading);
		mRoomScene.Download ((float f) => {
			mProgress = f;
			DebugLog.Log ("DownloadScene  " + mProgress);
			// A -1 progress value means the download failed; Uncached clears mIsLoading so a later
			// click can retry, and the label shows the scene name again.
			if (mProgress == -1) {
				PopupsManager.ShowToastShortTime("下载失败，找不到资源文件");
				mSceneName.text = mRoomScene.GetSceneName ();
				SetItemStatus(CachedStatus.Uncached);
			}
		});
	}

	void Update(){

		if (mProgressPercent.gameObject.activeSelf) {

			//计算进度
			float progress = 0;
		    progress = mIsLoading ? mRoomScene.GetDownloadProgress () : mProgress;

			//更新进度显示
			mProgressPercent.fillAmount = (1.0f - progress);
			// While the download runs, the scene name is replaced by the percentage, so 0.42 shows
			// 42%; on completion GetSceneName restores the name.
			mSceneName.text = ((int)(progress*100)).ToString () + "%";

			//完成下载回调
			if (progress == 1.0f || progress>0.999999f) {

				mSceneName.text = mRoomScene.GetSceneName ();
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

	private void SetItemStatus(CachedStatus status){
	
		switch (status) {
		case CachedStatus.Uncached:
			mIsLoading = false;
			mProgressPercent.gameObject.SetActive (false);
			break;
		case CachedStatus.Downloading:
			mIsLoading = true;
			mProgressPercent.gameObject.SetActive (true);
			mProgress = mRoomScene.GetDownloadProgress ();
			mSceneName.text = ((int)(mProgress*100)).ToString () + "%";
			break;
		case CachedStatus.Cached:
			mProgressPercent.gameObject.SetActive (false);
			break;
		// Update is handled like Cached: only the progress sprite is hidden, and mIsLoading is
		// left as it is.
		case CachedStatus.Update:
			mProgressPercent.gameObject.SetActive (false);
			break;
		}

	}


}
