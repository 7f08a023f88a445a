using UnityEngine;
using System.Collections;
using com.quavalia.fenmero;
using ViewFrame;

/// <summary>
/// Transition shown when a navigation hotspot leads to another room scene: the capture of the room
/// being left covers the screen while the target room is downloaded (if needed) and opened in
/// place of the current one, then the view closes itself.
/// </summary>
public class ViewHotspotOver : BaseView
{
    public static ViewHotspotOver Instance;

    private UITexture mCapture;

    private UILabel mSceneName;

    private RoomSceneItemModel mTargetRoom;

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_HotspotOver;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();

        Instance = this;

        mCapture = GameUtility.FindChild<UITexture>(transform, "Capture");
        mSceneName = GameUtility.FindChild<UILabel>(transform, "SceneName");
    }

    /// <summary>
    /// Shows the capture of the room being left and goes to the target room.
    /// </summary>
    public void GotoTargetRoom(Texture2D capture, RoomSceneItemModel target)
    {
        mCapture.mainTexture = capture;
        mTargetRoom = target;
        mSceneName.text = target.GetSceneName();
        StartCoroutine(_GotoTargetRoom());
    }

    private IEnumerator _GotoTargetRoom()
    {
        PopupsManager.ShowLoading("加载场景,请耐心等候...");
        // The capture stays on screen for a moment before the room changes, as a scene opened
        // from the home screen waits a second before it opens.
        yield return new WaitForSeconds(1.0f);

        if (!mTargetRoom.IsDownloaded())
        {
            float progress = 0;
            mTargetRoom.Download((float f) => { progress = f; });
            // The download reports 1 before the file is written, so the file itself is awaited.
            while (progress != -1 && !mTargetRoom.IsDownloaded())
            {
                mSceneName.text = mTargetRoom.GetSceneName() + " " + ((int)(progress * 100)).ToString() + "%";
                yield return null;
            }
            mSceneName.text = mTargetRoom.GetSceneName();
            if (progress == -1)
            {
                // The current room stays open.
                PopupsManager.CloseLoading();
                PopupsManager.ShowToastShortTime("下载失败，找不到资源文件");
                ViewManager.Instance.CloseView(ViewID.ViewID_HotspotOver);
                yield break;
            }
        }

        AppConfig.CurrentRoomSceneInstance.Close(() =>
        {
            // The main view of the room being left goes with it; a new one is made for the target.
            ViewManager.Instance.CloseView(ViewID.ViewID_Main);
            mTargetRoom.Open((GameObject roomObject) =>
            {
                PopupsManager.CloseLoading();
                if (roomObject != null)
                {
                    ViewManager.Instance.CreateView(ViewID.ViewID_Main);
                    ViewMain.Instance.CurrentRoomScene = mTargetRoom;
                }
                else
                {
                    // With no room to show, the user is taken back to the home screen.
                    ViewManager.Instance.CreateView(ViewID.ViewID_Home);
                }
                ViewManager.Instance.CloseView(ViewID.ViewID_HotspotOver);
            });
        });
    }
}
