/*
 * Runs the fixed main view that sits over a room scene. Start turns camera auto-rotation off and
 * binds the containers, their tweens and the buttons. It opens the furniture companion views, plus
 * an FPS view when testing is enabled, spawns a drag item for each hotspot of the current room
 * scene, and applies the stored decoration toggle. Furniture types and hotspots are filled from
 * ModelManager callbacks. The Function and All-function buttons drive the container tweens and
 * camera rotation in opposite directions. Home closes every companion view that still exists and,
 * once the room scene has closed, opens Home and closes this view.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quavalia.fenmero;
using System;
using ViewFrame;

public class ViewMain : BaseView
{    
    /// <summary>
    /// Assigned in InitViewOnAwake, so it refers to the most recently awakened main view.
    /// </summary>
    public static ViewMain Instance;

    /// <summary>
    /// These tweens are cached by the Initialize methods; SwitchChangeUI plays them forward or in
    /// reverse as a group.
    /// </summary>
    TweenPosition leftBottomContainerPositionTween;

    TweenPosition leftContainerPositionTween;

    TweenAlpha leftBottomContainerAlphaTween;

    TweenAlpha leftContainerAlphaTween;

    TweenAlpha functionContainerAlphaTween;

    ViewWidget BtnHome;

    ViewWidget BtnFunction;

    ViewWidget BtnMaterials;

    ViewWidget BtnShare;

    ViewWidget BtnAllFunction;

    ViewWidget BtnDecoration;

    UIGrid mFurnitureGrid;

    Transform leftContainer;

    GameObject mHotspotParent;

    GameObject mSceneNavHotParent;

    private string mFurniturePid = "0";

    /// <summary>
    /// Holds the list from the last non-null GetFurnitureTypeList callback. It stays null if the
    /// request was skipped or returned null.
    /// </summary>
    List<FurnitureTypeItemModel> mCurFurnitureTypeList;

    RoomSceneItemModel mCurrentRoomScene;

    public RoomSceneItemModel CurrentRoomScene
    {
        get { return mCurrentRoomScene; }
        set { this.mCurrentRoomScene = value; }
    }

    protected override void SetViewID()
    {
        Type = ViewType.Fixed;
        ID = ViewID.ViewID_Main;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();

        Instance = this;
    }

	// Use this for initialization
	void Start () {

        // Rotation starts off here; only OnFunctionClick turns it on.
        AppConfig.IsAutoRotateCamera = false;

        InitializeViews();

        // Each companion view created here is closed again by OnHomeButtonClick, but only if it
        // still exists at that point.
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_UnitFurnitureSelect);

        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_FurnitureSettingSelect);

        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_LocalFurnitureSettingSelect);

        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_GMFurnitureSettingSelect);

        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_FurnitureCompose);

        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_FurnitureVisiable);

        // The FPS view exists only under the test flag, and Home closes it only under the same
        // flag.
        if (AppConfig.kIsEnableTest)
        {            
            Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_FPS);
        }

        // Needs mHotspotParent and mSceneNavHotParent, which InitializeLeftBottomContainer sets,
        // so it must run after InitializeViews.
        InstantiateHotspots();

        // SwitchDecoration uses mHotspotParent, BtnDecoration and leftContainer, all set by
        // InitializeViews.
        SwitchDecoration(AppConfig.IsDecoration);
	}

    /// <summary>
    /// The left container goes first because it finds mFurnitureGrid and then fills it through
    /// InitializeFurnitureList.
    /// </summary>
    private void InitializeViews()
    {
        InitializeLeftContainer();

        InitializeAllFunction();

        InitializeLeftBottomContainer();
    }

    private void InitializeAllFunction()
    {
        Transform functionContainer = GameUtility.FindChild(transform, "FunctionContainer").transform;
        if (functionContainer != null)
        {
            functionContainerAlphaTween = functionContainer.GetComponent<TweenAlpha>();
        }

        BtnAllFunction = GetWidget("BtnAllFunction");
        if (BtnAllFunction)
        {
            BtnAllFunction.OnMouseClick = OnAllFunctionClick;
        }
    }

    private void InitializeLeftContainer()
    {
        leftContainer = GameUtility.FindChild(transform, "LeftContainer").transform;
        leftContainerPositionTween = leftContainer.GetComponent<TweenPosition>();
        leftContainerAlphaTween = leftContainer.GetComponent<TweenAlpha>();

        if (leftContainer != null)
        {
            // The grid is the first UIGrid under the first UIPanel found inside the left
            // container.
            UIPanel leftContainerPanel = leftContainer.GetComponentInChildren<UIPanel>();
            mFurnitureGrid = leftContainerPanel.GetComponentInChildren<UIGrid>();
        }      

        InitializeFurnitureList();
    }

    private void InitializeLeftBottomContainer()
    {
        Transform leftBottomContainer = GameUtility.FindChild(transform, "LeftBottomContainer").transform;
        leftBottomContainerPositionTween = leftBottomContainer.GetComponent<TweenPosition>();
        leftBottomContainerAlphaTween = leftBottomContainer.GetComponent<TweenAlpha>();

        BtnHome = GetWidget("BtnHome");
        if (BtnHome != null)
        {
            BtnHome.OnMouseClick = OnHomeButtonClick;
        }

        BtnFunction = GetWidget("BtnFunction");
        if (BtnFunction != null)
        {
            BtnFunction.OnMouseClick = OnFunctionClick;
        }

        BtnMaterials = GetWidget("BtnMaterials");
        if (BtnMaterials != null)
        {
            BtnMaterials.OnMouseClick = OnViewMaterialsClick;
        }

        BtnShare = GetWidget("BtnShare");
        if (BtnShare != null)
        {
            BtnShare.OnMouseClick = OnShareClick;
        }

        BtnDecoration = GetWidget("BtnDecoration");
        if(BtnDecoration != null)
        {
            BtnDecoration.OnMouseClick = OnClickDecoration;
        }

        // Furniture hotspots go under HotParent, which SwitchDecoration shows or hides. Navigation
        // hotspots go under SceneNavHotParent, which the decoration toggle does not touch.
        mHotspotParent = GameUtility.FindChild(transform, "HotParent");

        mSceneNavHotParent = GameUtility.FindChild(transform, "SceneNavHotParent");
    }

    /// <summary>
    /// When PavingManager has no furniture types, no request is made: the grid stays empty and
    /// mCurFurnitureTypeList stays null.
    /// </summary>
    public void InitializeFurnitureList()
    {
        if (Singleton<PavingManager>.Instance.FurnitureTypeList.Count > 0)
        {
            ModelManager.GetFurnitureTypeList(Singleton<PavingManager>.Instance.FurnitureTypeList,
                (furnitureTypeList) =>
                {
                    // A null result still builds from an empty list, which instantiates nothing
                    // but still repositions the grid. mCurFurnitureTypeList keeps its previous
                    // value.
                    if (furnitureTypeList == null) {
                        InitializeFurnitureTypePrefab(new List<FurnitureTypeItemModel>());
                        return;
                    }     
                    this.mCurFurnitureTypeList = furnitureTypeList;                               
                    InitializeFurnitureTypePrefab(mCurFurnitureTypeList);
                });
        }
    }

    /// <summary>
    /// 实例化所有法类型
    /// </summary>
    /// <param name="furnitureTypeList"></param>
    public void InitializeFurnitureTypePrefab(List<FurnitureTypeItemModel> furnitureTypeList)
    {
        int count = furnitureTypeList.Count;       
        // The prefab path is ItemDir joined with the item path registered for FurnitureTypeItem.
        string furnitureTypeItemPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureTypeItem];
        GameObject furnitureTypeItemObj = Resources.Load<GameObject>(furnitureTypeItemPath);       

        // One prefab is built per type, with the callback receiving each index. For 3 types,
        // indices 0, 1 and 2 get list[0], list[1] and list[2]. Each toggle is reset to false
        // before its type and click handler are assigned.
        GameUtility.InstantiatePrefabList(count, mFurnitureGrid.transform, furnitureTypeItemObj, (obj, index) =>
            {
                FurnitureItemTypeToggle furnitureTypeItem = obj.GetComponent<FurnitureItemTypeToggle>();
                if(furnitureTypeItem.Value)
                {
                    furnitureTypeItem.Value = false;
                }
                furnitureTypeItem.FurnitureType = furnitureTypeList[index];

                furnitureTypeItem.OnMouseClick = OnFurnitureTypeClick;
            });

        // Flagging a reposition and enabling the grid makes NGUI lay out the new children.
        mFurnitureGrid.repositionNow = true;
        mFurnitureGrid.enabled = true;
    }

    /// <summary>
    /// 实例化所有热点
    /// </summary>
    private void InstantiateHotspots()
    {
        // Both prefabs are loaded once, before the request, and reused for every hotspot in the
        // callback.
        string softOutfitPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureHotDragItem];
        GameObject softOutfitObj = Resources.Load<GameObject>(softOutfitPath);

        string navPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.NavDragItem];
        GameObject navObj = Resources.Load<GameObject>(navPath);

        ModelManager.GetHotspotsFromRoomScene(AppConfig.CurrentRoomSceneInstance, 
            (hotspots) =>
            {
                // A null or empty hotspot list creates nothing.
                if (hotspots != null && hotspots.Count > 0)
                {
                    for (int i = 0; i < hotspots.Count; i++)
                    {
                        // Only Furniture hotspots get a FurnitureHotDragItem; any other type gets
                        // a NavDragItem. Each item is registered with HotspotManager, keyed by
                        // hotspot, before its info is assigned.
                        if (hotspots[i].GetHotspotType().Equals(HotspotType.Furniture))
                        {
                            FurnitureHotDragItem softDragItem = GameUtility.CreatItemInWorld(mHotspotParent, softOutfitObj, Vector3.zero).GetComponent<FurnitureHotDragItem>();
                            Singleton<HotspotManager>.Instance.AddToDict(hotspots[i], softDragItem.transform);
                            softDragItem.FurnitureHotspotInfo = hotspots[i];
                            
                        }
                        else
                        {
                            NavDragItem navItem = GameUtility.CreatItemInWorld(mSceneNavHotParent, navObj, Vector3.zero).GetComponent<NavDragItem>();
                            Singleton<HotspotManager>.Instance.AddToDict(hotspots[i], navItem.transform);
                            navItem.NavInfo = hotspots[i];
                        }
                    }
                }
            });
    }

    /// <summary>
    /// One flag controls three things together: whether furniture hotspots show, whether the left
    /// container shows, and which sprite name the decoration button shows.
    /// </summary>
    private void SwitchDecoration(bool isShow)
    {
        mHotspotParent.SetActive(isShow);

        UISprite decorationBtnSprite = BtnDecoration.GetComponentInChildren<UISprite>();

        decorationBtnSprite.spriteName = isShow ? "scene_decoration_s" : "scene_decoration_n";

        leftContainer.gameObject.SetActive(isShow);
    }

    #region OnClick

    private void OnAllFunctionClick(ViewWidget eventObj)
    {
        SwitchChangeUI(false);

        AppConfig.IsAutoRotateCamera = false;
    }

    private void OnFunctionClick(ViewWidget eventObj)
    {
        SwitchChangeUI(true);

        AppConfig.IsAutoRotateCamera = true;
    }

    private void OnViewMaterialsClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_MaterialsList);
    }

    private void OnShareClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Share);
    }

    /// <summary>
    /// The toggle is stored in AppConfig rather than on this view, so Start applies the same state
    /// when the view is built again.
    /// </summary>
    private void OnClickDecoration(ViewWidget eventObj)
    {
        bool isShow = AppConfig.IsDecoration;
       
        AppConfig.IsDecoration = !isShow;

        SwitchDecoration(AppConfig.IsDecoration);
    }

    /// <summary>
    /// Each time this view is enabled, the room root is reactivated if it was inactive.
    /// </summary>
    private void OnEnable()
    {
        if(!AppConfig.RoomRoot.gameObject.activeSelf)
        {
            AppConfig.RoomRoot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 根据是否浏览全部功能选项来显示显示UI
    /// </summary>
    /// <param name="isShow"></param>
    private void SwitchChangeUI(bool isShow)
    {
        // A true value plays the left and left-bottom tweens forward and the function container in
        // reverse; false does the opposite. Function passes true, while All-function and
        // CancelShare pass false.
        if(isShow)
        {
            leftContainerPositionTween.PlayForward();
            leftContainerAlphaTween.PlayForward();
            leftBottomContainerPositionTween.PlayForward();
            leftBottomContainerAlphaTween.PlayForward();
            functionContainerAlphaTween.PlayReverse();
        }else
        {
            leftContainerPositionTween.PlayReverse();
            leftContainerAlphaTween.PlayReverse();
            leftBottomContainerAlphaTween.PlayReverse();
            leftBottomContainerPositionTween.PlayReverse();
            functionContainerAlphaTween.PlayForward();
        }
    }

    private void OnHomeButtonClick(ViewWidget eventObj)
    {
        // Each companion view is closed only if ViewManager still has it registered.
        if(Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_Share))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_Share);
        }

        if (Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_UnitFurnitureSelect))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_UnitFurnitureSelect);
        }

        if (Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_FurnitureSettingSelect))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_FurnitureSettingSelect);
        }

        if (Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_LocalFurnitureSettingSelect))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_LocalFurnitureSettingSelect);
        }

        if (Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_GMFurnitureSettingSelect))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_GMFurnitureSettingSelect);
        }

        if(Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_FurnitureVisiable))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_FurnitureVisiable);
        }

        if (Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_FurnitureCompose))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_FurnitureCompose);
        }
               
        if (AppConfig.kIsEnableTest && Singleton<ViewManager>.Instance.IsExistViewDic(ViewID.ViewID_FPS))
        {
            Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_FPS);
        }

        // Opening Home and closing this view wait for the room scene's Close callback, so both
        // happen only after the scene has closed.
        AppConfig.CurrentRoomSceneInstance.Close(() =>
            {
                Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Home);
                Singleton<ViewManager>.Instance.CloseView(ViewID.ViewID_Main);        
            });
    }
    #endregion

    #region 方法列表、事件监听

    public void OnFurnitureTypeClick(FurnitureItemTypeToggle eventObj)
    {
    }

    /// <summary>
    /// Restores the same layout as the All-function button, but leaves camera rotation unchanged.
    /// </summary>
    public void CancelShare()
    {
        SwitchChangeUI(false);
    }
    #endregion
}
