using UnityEngine;
using System.Collections.Generic;
using com.quavalia.fenmero;
using ViewFrame;

/// <summary>
/// Home screen, where the user picks a room scene: the house styles with their pictures, and the
/// room scenes of the chosen style (all of them until a style is chosen).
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
    /// Id of the selected house style. Setting it lists that style's room scenes.
    /// </summary>
    public string CurrentStyleId
    {
        get { return mCurrentStyleId; }
        set
        {
            mCurrentStyleId = value;
            InitializeRoomScenes();
        }
    }

    UIGrid mHouseTypeGrid;

    UIGrid mSceneGrid;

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

        ViewWidget userCenter = GetWidget("BtnUserCenter");
        if (userCenter != null)
        {
            userCenter.OnMouseClick = OnUserCenterClick;
        }

        mHouseTypeGrid = GameUtility.FindChild<UIGrid>(transform, "HouseTypeContainer");
        mSceneGrid = GameUtility.FindChild<UIGrid>(transform, "SceneContainer");
    }

    void Start()
    {
        InitializeHouseTypes();

        InitializeRoomScenes();
    }

    private void OnUserCenterClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CreateView(ViewID.ViewID_UserCenter);
    }

    /// <summary>
    /// One Items/PrefabHouseTypeItem per style, the selected one toggled on.
    /// </summary>
    private void InitializeHouseTypes()
    {
        ModelManager.GetStyleType((styleList) =>
        {
            if (styleList == null)
            {
                styleList = new List<StyleTypeItemModel>();
            }
            GameObject prefab = Resources.Load<GameObject>(ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.HouseTypeItem]);
            GameUtility.InstantiatePrefabList(styleList.Count, mHouseTypeGrid.transform, prefab, (obj, index) =>
            {
                HouseStyleItemToggle item = obj.GetComponent<HouseStyleItemToggle>();
                item.HouseStyle = styleList[index];
                item.Value = styleList[index].id == mCurrentStyleId;
            });
            mHouseTypeGrid.repositionNow = true;
        });
    }

    /// <summary>
    /// One Items/PrefabSenceItem per room scene of the current style. The items take the user
    /// type of the saved login, so a visitor is asked to register instead of opening a scene.
    /// </summary>
    private void InitializeRoomScenes()
    {
        UserType userType = LoginInfo.VisitorStatus() ? UserType.VISITOR : UserType.USER;
        ModelManager.GetRoomScenes((sceneList) =>
        {
            if (sceneList == null)
            {
                sceneList = new List<RoomSceneItemModel>();
            }
            GameObject prefab = Resources.Load<GameObject>(ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.SenceItem]);
            GameUtility.InstantiatePrefabList(sceneList.Count, mSceneGrid.transform, prefab, (obj, index) =>
            {
                SceneItemToggle item = obj.GetComponent<SceneItemToggle>();
                item.UserType = userType;
                item.Scene = sceneList[index];
            });
            mSceneGrid.repositionNow = true;
        }, mCurrentStyleId);
    }
}
