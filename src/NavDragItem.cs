/*
 * Navigation hotspot label. The first assignment of NavInfo wires up the click and shows the name;
 * later assignments do not refresh the label because mNameLabel is already set. A click resolves
 * the target room, captures the screen without the UI, and opens the hotspot transition view to go
 * there. If no room is found, a short toast asks the user to edit the navigation info first.
 */
using UnityEngine;

public class NavDragItem : MonoBehaviour 
{
	private UILabel mNameLabel;
	private com.quavalia.fenmero.HotspotItemModel mNavInfo ;

	public com.quavalia.fenmero.HotspotItemModel NavInfo 
	{
		get { return mNavInfo; }
		set
		{
			mNavInfo = value;
			SetItem();
		}
	}

	private void SetItem()
	{
		// Finding mNameLabel doubles as the one-time setup guard.
		if (mNameLabel == null)
		{
			UIEventListener.Get(gameObject).onClick = OnNavDragItemClick;
			mNameLabel = GameUtility.FindChild(this.transform, "Label").GetComponent<UILabel>();
			if(mNameLabel != null)
			{
				mNameLabel.text = mNavInfo.name;
				mNameLabel.gameObject.SetActive(true);
			}
		}
	}

	private void OnNavDragItemClick(GameObject go)
	{
		if(UICamera.currentTouchID==-2)
		{
			return;
		}
		NavInfo.GetNavigationData(delegate(com.quavalia.fenmero.RoomSceneItemModel targetroom)
			{
				if(targetroom != null)
				{
					// The transition view is created only when the screen capture succeeds.
					com.quavalia.fenmero.ScreenshotUtility.CaptureScreenWithoutUI(delegate(Texture2D capture){
						if(capture != null)
						{
							Singleton<ViewFrame.ViewManager>.Instance.CreateView(ViewFrame.ViewID.ViewID_HotspotOver);
							ViewHotspotOver.Instance.GotoTargetRoom(capture, targetroom);
						}
					},false);
				}
				else
				{
					com.quavalia.fenmero.PopupsManager.ShowToastShortTime("请先编辑导航信息！");
				}
			}
		);
	}
}
