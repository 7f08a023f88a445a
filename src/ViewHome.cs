using UnityEngine;
using com.quavalia.fenmero;
using ViewFrame;

/// <summary>
/// Home screen, where the user picks a room scene. For now it holds only what the scene and
/// style items read and write.
/// </summary>
public class ViewHome : BaseView
{
    public static ViewHome Instance;

    /// <summary>
    /// Dark cover shown while a room scene is opening.
    /// </summary>
    public GameObject BlackBg;

    RoomSceneItemModel mCurrentRoomScene;

    public RoomSceneItemModel CurrentRoomScene
    {
        get { return mCurrentRoomScene; }
        set { this.mCurrentRoomScene = value; }
    }

    private string mCurrentStyleId;

    /// <summary>
    /// Id of the selected house style.
    /// </summary>
    public string CurrentStyleId
    {
        get { return mCurrentStyleId; }
        set { mCurrentStyleId = value; }
    }

    protected override void SetViewID()
    {
        Type = ViewType.Fixed;
        ID = ViewID.ViewID_Home;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();

        Instance = this;

        // Looked up in Awake, so it is there as soon as the view is created.
        BlackBg = GameUtility.FindChild(transform, "BlackBg");
    }
}
