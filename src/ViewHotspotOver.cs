using UnityEngine;
using com.quavalia.fenmero;
using ViewFrame;

/// <summary>
/// Transition shown when a navigation hotspot leads to another room scene. For now it only takes
/// the capture of the current room and the target room.
/// </summary>
public class ViewHotspotOver : BaseView
{
    public static ViewHotspotOver Instance;

    private Texture2D mCapture;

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
    }

    /// <summary>
    /// Keeps the capture of the room being left and the room to go to.
    /// </summary>
    public void GotoTargetRoom(Texture2D capture, RoomSceneItemModel target)
    {
        mCapture = capture;
        mTargetRoom = target;
    }
}
