/*
 * List entry for a furniture model that also handles downloading the model. Setting Furniture
 * shows the name and thumbnail, and shows the download label when the model is not available
 * locally. A click either starts the download or, once the model is available, updates the
 * whole-furniture view and raises OnMouseClick. While a download runs, Update polls the progress
 * to drive a radial fill and a percentage label until the item is marked cached.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class FurnitureItemToggle : MonoBehaviour
{
	public delegate void onMouseClick(FurnitureItemModel eventObj);
	public onMouseClick OnMouseClick;
	/// <summary>
	/// When this container is of the Normal type, a click also pushes the size text and the
	/// soft-button state to ViewWholeFurnitureSelect.
	/// </summary>
	private CabinetContainer mCabinetContainer;
	private UISprite mNumber;
	private UILabel mName;
	private UITexture mFuruniturePicture;
	private FurnitureItemModel mFurnitureItemModel;

	//Download
	private UILabel mDownloadLabel; 
	private UISprite mProgressPercent;
	/// <summary>
	/// Last value reported by the download callback; -1 signals a failed download.
	/// </summary>
	private float mProgress;
	/// <summary>
	/// True from the start of a download until it completes or fails; it prevents a second download
	/// request from being sent.
	/// </summary>
	private bool mIsLoading = false;
	/// <summary>
	/// Cached by InitFurniture and read by OnToggleClick, so a click before Furniture is set sees
	/// the enum's default value.
	/// </summary>
	private PavingAreaType pavingAreaType;

	public FurnitureItemModel Furniture
	{
		get{ return mFurnitureItemModel; }
		set
		{
			mFurnitureItemModel = value;
			InitFurniture(value);
		}
	}

	public CabinetContainer CabinetContainer
	{
		get{ return mCabinetContainer; }
		set
		{
			mCabinetContainer = value;
		}
	}

	public bool ToggleValue
	{
		set{ gameObject.GetComponent<UIToggle> ().value = value;} 
	}

	void Awake()
	{
		InitWidgets();
		
		UIEventListener.Get(gameObject).onClick = OnToggleClick;
	}
	
	void InitWidgets()
	{
		mNumber = GetComponentInChildren<UISprite>();
		mProgressPercent = GameUtility.FindChild(this.transform, "Percent").GetComponent<UISprite>();
		mDownloadLabel = GameUtility.FindChild(this.transform, "DownloadLabel").GetComponent<UILabel>();
		mName = GameUtility.FindChild(this.transform, "Name").GetComponent<UILabel>();
		mFuruniturePicture = GetComponentInChildren<UITexture>();
		// In NGUI, toggles that share a non-zero group behave like radio buttons, so only one
		// entry in group 6 stays checked.
		GetComponent<UIToggle> ().group=6;
	}

	void InitFurniture(FurnitureItemModel furniture)
	{
		if(furniture==null){
			return;
		}
		pavingAreaType = mFurnitureItemModel.model_type.GetPavingAreaType();
		string code= mFurnitureItemModel.code;
		// Download rules: handle knobs need a download unless their code is "HandleKnob-01"; LMZ
		// items never do; other types skip it when PavingManager's FurnitureModeDic already holds
		// the code. In every case the label appears only when the model is not downloaded and no
		// download is running.
		if (pavingAreaType == PavingAreaType.HANDLE_KNOB) 
		{
			if(code!="HandleKnob-01")
			{
				if(!furniture.IsDownloaded() && !mIsLoading)
				{
					mDownloadLabel.gameObject.SetActive(true);
				}

			}
			
		}
		else
		{
			if(pavingAreaType != PavingAreaType.LMZ)
			{
				if(!(Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(mFurnitureItemModel.code)))
				{
					if(!furniture.IsDownloaded() && !mIsLoading)
					{
						mDownloadLabel.gameObject.SetActive(true);
					}
				}
			}
		}


		furniture.GetThumbnail(delegate(Texture2D tex){
			if (tex == null)
			{
				mFuruniturePicture.mainTexture = Global.Thumbnail;
			}
			else
			{
				GameUtility.AdjustImageSize(160, tex, mFuruniturePicture);
			}
		});
		mName.text = mFurnitureItemModel.model_name;
	}

	void OnToggleClick(GameObject obj)
	{
		// Uses the same rules as InitFurniture; when a download is needed, the click starts it
		// (unless one is already running) and returns without selecting the item.
		if(pavingAreaType == PavingAreaType.HANDLE_KNOB)
		{
			string code= mFurnitureItemModel.code;
			if(code!="HandleKnob-01")
			{
				if(mFurnitureItemModel.IsDownloaded()==false)
				{
					if(!mIsLoading)
					{
						DownloadFurniture();
					}
					return;
				}
			}
		}
		else
		{
			if(pavingAreaType != PavingAreaType.LMZ)
			{
				if (!(Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey(mFurnitureItemModel.code)) && mFurnitureItemModel.IsDownloaded() == false)
				{
					if (!mIsLoading)
					{
						DownloadFurniture();
					}
					return;
				}
			}
		}

		if (mCabinetContainer != null && mCabinetContainer.CabinetContainerType == CabinetContainerType.Normal)
		{
			string width = mFurnitureItemModel.width;
			// Missing dimensions are shown as 0.
			if (string.IsNullOrEmpty(width))
			{
				width = "0";
			}
			string depth = mFurnitureItemModel.depth;
			if (string.IsNullOrEmpty(depth))
			{
				depth = "0";
			}
			string height = mFurnitureItemModel.height;
			if (string.IsNullOrEmpty(height))
			{
				height = "0";
			}
			// The first slot gets the depth, the second the width and the third the height; for
			// example, width "600", depth "450" and an empty height give 450 x 600 x 0.
			string size = string.Format("尺寸: 长 {0}mm x 宽 {1}mm x 高 {2}mm ", depth,width,height);
			ViewWholeFurnitureSelect.Instance.UpdateFurnitureSize(size);

			bool isSoft = mFurnitureItemModel.is_soft;
			ViewWholeFurnitureSelect.Instance.SwitchShowSoftBtn(isSoft);
		}

		if(OnMouseClick!=null)
		{
			OnMouseClick(mFurnitureItemModel);
		}
	}

	#region Download
	/// <summary>
	/// Shows the progress sprite, marks the item Downloading and starts the download. A callback
	/// value of -1 shows a failure toast, restores the label and returns the item to Uncached,
	/// which clears mIsLoading so a later click can retry.
	/// </summary>
	void DownloadFurniture()
	{
		mProgressPercent.gameObject.SetActive(true);
		SetItemStatus(CachedStatus.Downloading);

		mFurnitureItemModel.Download(delegate(float f){
			mProgress = f;
			DebugLog.Log("DownloadFurniture  "+mProgress);
			if(mProgress==-1){
				PopupsManager.ShowToastShortTime("下载失败，找不到资源文件");
				mDownloadLabel.text = "下载";
				SetItemStatus(CachedStatus.Uncached);
			}
		});
	}
	
	void SetItemStatus(CachedStatus status)
	{
		switch (status)
		{
		case CachedStatus.Uncached:
			mIsLoading = false;
			mProgressPercent.gameObject.SetActive(false);
			mDownloadLabel.gameObject.SetActive(true);
			break;
		case CachedStatus.Downloading:
			mIsLoading = true;
			mProgressPercent.gameObject.SetActive(true);
			mDownloadLabel.gameObject.SetActive(true);
			mProgress = mFurnitureItemModel.GetDownloadProgress();
			// Converts the progress fraction to a whole percentage; for example, 0.456 gives
			// "45%".
			mDownloadLabel.text = ((int)(mProgress*100)).ToString() + "%";
			break;
		case CachedStatus.Cached:
			mProgressPercent.gameObject.SetActive(false);
			mDownloadLabel.gameObject.SetActive(false);
			break;
		}
	}

	void Update()
	{
		// Runs only while the progress sprite is visible, which is only during a download.
		if(mProgressPercent.gameObject.activeSelf)
		{
			float progress = 0f;
			if (mIsLoading)
			{
				progress = mFurnitureItemModel.GetDownloadProgress();
			}
			else
			{
				progress = mProgress;
			}
			// The fill shows the remaining fraction: a progress of 0.25 gives a fill of 0.75.
			mProgressPercent.fillAmount = 1.0f - progress;
			mDownloadLabel.text = ((int)(progress*100)).ToString()+"%";
			// The threshold also accepts values a hair under 1. On completion the widgets are
			// reset and hidden and the item is marked Cached.
			if(progress==1.0f || progress>0.999999f)
			{
				mDownloadLabel.text = "下载";
				mProgressPercent.fillAmount = 0.0f;
				mProgress = 0.0f;
				mProgressPercent.gameObject.SetActive(false);
				if (mIsLoading)
				{
					mIsLoading = false;
				}
				SetItemStatus(CachedStatus.Cached);
			}
		}
	}
	#endregion
}
