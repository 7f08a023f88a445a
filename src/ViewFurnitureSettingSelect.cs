/*
 * Shows a fading panel for one selected piece of furniture. When ParentFurniture is assigned, it
 * fetches that furniture's parts for the current scene and keeps the local and unit parts whose
 * code has no GMB-, GMK- or GM- prefix. It groups those parts by group_id and builds one tab per
 * group. Clicking a tab creates a CabinetContainer under the container object on first use, named
 * by the tab index, and hides the one shown before. Submit and Compose turn the created containers
 * into operate schemes for PavingManager. The GM, compose and visibility buttons fade this panel
 * out and pass the same parent model and transform to the next panel. InitializeViews, run from
 * Start, must precede any ParentFurniture assignment, because tab building uses the cached
 * widgets.
 */
using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;
using System.Collections.Generic;
using System;

/// <summary>
/// 装修 选择家具柜 
/// </summary>
public class ViewFurnitureSettingSelect : BaseView
{
    /// <summary>
    /// Set in InitViewOnAwake to the awakened instance; ViewGMFurnitureSettingSelect uses it to
    /// fade this panel back in when it closes.
    /// </summary>
    public static ViewFurnitureSettingSelect Instance;

    //提交
    private ViewWidget mBtnCommit;
    //取消
    private ViewWidget mBtnCancel;

    /// <summary>
    /// Shows the parent furniture's model_name once ParentFurniture is set.
    /// </summary>
    private ViewWidget mLabelCabinet;

    /// <summary>
    /// Keyed by furniture code; AddUnitFurnitureSortStatusDict only ever stores true, and the
    /// property below exposes this same dictionary, so replacing it through the setter also
    /// replaces what the public field holds.
    /// </summary>
    public Dictionary<string, bool> mUnitFurnitureSortStatusDict = new Dictionary<string, bool>();

    public Dictionary<string, bool> UnitFurnitureSortStatusDict
    {
        get { return mUnitFurnitureSortStatusDict; }
        set { mUnitFurnitureSortStatusDict = value; }
    }

    public int CurUnitNumber
    {
        get;
        set;
    }

    //背景
    private ViewWidget mBlackBg;
    //柜门设置
    private ViewWidget mBtnGM;
    //组合
    private ViewWidget mBtnCompose;
    //可见性
    private ViewWidget mBtnVisiable;

    private ViewWidget mLabelSize;

    //单元柜容器
    private GameObject mCabinetContainer;

    //tag table
    private UITable mTabTable;

    //视图动画
    private TweenAlpha mViewAlphaTween;

    private FurnitureItemModel mCurParentFurnitureItemModel;
    /// <summary>
    /// Setting this destroys every tab and container and starts a fresh fetch for the new model; a
    /// null value fails in InitializeFurnitureTab, which reads its id.
    /// </summary>
    public FurnitureItemModel ParentFurniture
    {
        //供外部访问
        get
        {
            return mCurParentFurnitureItemModel;
        }
        //供外部设置 （注意要先设置这个）
        set
        {
            mCurParentFurnitureItemModel = value;
            //初始化单元柜
            InitializeFurnitureTab();

            //初始化选中家具
            InitializeParentFurniture();
        }
    }

    private Transform mCurParentFurnitureTransform;
    /// <summary>
    /// The scene transform of the parent furniture: Submit and Compose pass it to PavingManager and
    /// the visibility button reads FurnitureRecordTypeScheme from it, so it has to be set before
    /// those buttons are used.
    /// </summary>
    public Transform CurParentFurnitureTransform
    {
        get { return mCurParentFurnitureTransform; }
        set { mCurParentFurnitureTransform = value; }
    }


    //已经创建存储过的柜子
    private List<CabinetContainer> mCabinetContainerList = new List<CabinetContainer>();

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_FurnitureSettingSelect;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();
        Instance = this;
    }

    private void Start()
    {
        // Widget lookup happens in Start, so ParentFurniture has to be assigned only after this
        // has run, or InitializeFurnitureTab meets an unset mTabTable and mCabinetContainer.
        InitializeViews();
    }

    /// <summary>
    /// 初始化选中家具
    /// </summary>
    private void InitializeParentFurniture()
    {
        if(mCurParentFurnitureItemModel != null)
        {
            mLabelCabinet.GetComponent<UILabel>().text = mCurParentFurnitureItemModel.model_name;
        }
    }

    /// <summary>
    /// 初始化单元柜
    /// </summary>
    private void InitializeFurnitureTab()
    {
        //删除已经存在的
        GameUtility.DestroyList(mTabTable.GetChildList());
        // Old toggles and old containers are destroyed before the fetch, so the panel stays empty
        // until the callback builds the new tabs.
        GameUtility.DestroyList(GameUtility.GetChildCollection(mCabinetContainer.transform));

        List<FurnitureTabItem> furnitureTabItemList = new List<FurnitureTabItem>();

        string sceneId = AppConfig.CurrentRoomSceneInstance.id;
        // Everything after this call happens inside the callback, once ModelManager hands over the
        // furniture list for this scene and parent id.
        ModelManager.GetFurnitureListById(sceneId, mCurParentFurnitureItemModel.id, (List<FurnitureItemModel> furnitureList) => 
        {
            //过滤地产家具
            furnitureList = furnitureList.FindAll((FurnitureItemModel item) => 
            {
                // Keeps parts whose model_type.type is "local" or "unit" (the lower-cased enum
                // names) and drops GM-prefixed codes, which the GM view handles; all three
                // prefixes are tested because "GMB-1" does not start with "GM-".
                return (item.model_type.type.Equals(FurnitureType.LOCAL.ToString().ToLower()) || item.model_type.type.Equals(FurnitureType.UNIT.ToString().ToLower()))
                && !item.code.StartsWith("GMB-") && !item.code.StartsWith("GMK-") && !item.code.StartsWith("GM-");
            });
            //排序
            furnitureList.Sort((FurnitureItemModel x, FurnitureItemModel y) => 
            {
                string xCode = x.code;
                string yCode = y.code;

                // Equal codes compare as equal; the order between parts with the same code is not
                // fixed.
                return xCode.CompareTo(yCode);
            });

            // Sorting ascending and then reversing leaves the list in descending code order, e.g.
            // codes A-1, C-3, B-2 become C-3, B-2, A-1; each group's list below keeps this order.
            furnitureList.Reverse();

            Dictionary<string, List<FurnitureItemModel>> groupFurnitureDict = new Dictionary<string, List<FurnitureItemModel>>();

            foreach (FurnitureItemModel itemModel in furnitureList)
            {
                // Parts with a null, empty or "-1" group_id belong to no tab and are dropped here.
                if(!string.IsNullOrEmpty(itemModel.group_id) && itemModel.group_id != null && itemModel.group_id != "-1")
                {
                    if (groupFurnitureDict.ContainsKey(itemModel.group_id))
                    {
                        List<FurnitureItemModel> items = groupFurnitureDict[itemModel.group_id];
                        items.Add(itemModel);
                    }
                    else
                    {
                        List<FurnitureItemModel> items = new List<FurnitureItemModel>();
                        items.Add(itemModel);
                        groupFurnitureDict[itemModel.group_id] = items;
                    }
                }
            }
            // Each group becomes one SLAVE tab whose FurnitureType comes from its first part; the
            // Count check always passes, because every list was created holding one item.
            foreach (KeyValuePair<string, List<FurnitureItemModel>> keyValue in groupFurnitureDict)
            {
                FurnitureTabItem tabItem = new FurnitureTabItem();
                tabItem.CabinetContainerType = CabinetContainerType.SLAVE;
                tabItem.FurnitureGroupId = keyValue.Key;
                tabItem.FurnitureItemModelList = keyValue.Value;
                if (tabItem.FurnitureItemModelList.Count > 0)
                {
                    tabItem.FurnitureType = tabItem.FurnitureItemModelList [0].model_type;
                }
                furnitureTabItemList.Add(tabItem);
            }

            InitializeFurnitureTabPrefab(furnitureTabItemList);
        });
    }

    /// <summary>
    /// 初始化单元柜tabprefabs
    /// </summary>
    /// <param name="furnitureTabList"></param>
    public void InitializeFurnitureTabPrefab(List<FurnitureTabItem> furnitureTabList)
    {
		// An empty list instantiates no toggles, so no tab is selected and no container is
		// created.
		int prefabsCount = furnitureTabList.Count;

		string prefabFile = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureTab];
		GameObject goFurnitureTabPrefab = Resources.Load<GameObject>(prefabFile);

        GameUtility.InstantiatePrefabList(prefabsCount, mTabTable.transform, goFurnitureTabPrefab,
			(GameObject obj, int index) =>
			{
				FurnitureTabToggle tabToggle = obj.GetComponent<FurnitureTabToggle>();
				if (tabToggle != null)
				{
					// Index is both the position in furnitureTabList and the name later given to
					// this tab's container.
					tabToggle.Index = index;

                    FurnitureTabItem furnitureTabItem = furnitureTabList[index];
                    tabToggle.CabinetContainerType = furnitureTabItem.CabinetContainerType;

                    //初始化单元柜数据
                    if(furnitureTabItem.CabinetContainerType == CabinetContainerType.SLAVE)
                    {
                        tabToggle.FurnitureItemModelList = furnitureTabItem.FurnitureItemModelList;
                        tabToggle.InitFurnitureGroupNameByGroupId(furnitureTabItem.FurnitureGroupId);
                        tabToggle.FurnitureType = furnitureTabItem.FurnitureType;
					}
                    else
					{
                        tabToggle.InitTabName();
					}
                    tabToggle.OnMouseClick = OnFurnitureTabToggleClick;

					// The first tab is opened right away, so a container shows as soon as the tabs
					// exist.
					if (index == 0)
					{
						OnFurnitureTabToggleClick(tabToggle);
					}
				}
			});

        // Asks the UITable to lay out the newly added toggles.
        mTabTable.repositionNow = true;
        mTabTable.enabled = true;
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitializeViews()
    {
        // The TweenAlpha on ViewContainer drives every show and hide of this panel through
        // SwitchTweeners.
        mViewAlphaTween = GameUtility.FindChild(transform, "ViewContainer").GetComponent<TweenAlpha>();
        mCabinetContainer = GameUtility.FindChild(transform, "CabinetContainer");
        mBtnCommit = GetWidget("BtnCommit");
        if (mBtnCommit != null)
        {
            mBtnCommit.OnMouseClick = OnSubmitClick;
        }
        mBtnCancel = GetWidget("BtnCancel");
        if(mBtnCancel != null)
        {
            // Cancel and the black background share one handler that hides the panel and forgets
            // the created containers.
            mBtnCancel.OnMouseClick = OnBlackButtonClick;
        }
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }

        mBtnGM = GetWidget("BtnGM");
        if(mBtnGM != null)
        {
            mBtnGM.OnMouseClick = OnBtnGM;
        }

        mBtnCompose = GetWidget("BtnCompose");
        if(mBtnCompose != null)
        {
            mBtnCompose.OnMouseClick = OnBtnCompose;
        }

        mBtnVisiable = GetWidget("BtnVisiable");
        if(mBtnVisiable != null)
        {
            mBtnVisiable.OnMouseClick = OnBtnVisiable;
        }

        mLabelCabinet = GetWidget("LabelCabinet");
        mLabelSize = GetWidget("LabelSize");
        // The UITable may sit on the found child or on any of its descendants.
        GameObject goTabContainer = GameUtility.FindChild(transform, "TabContanier");
        if (null != goTabContainer)
        {
            mTabTable = goTabContainer.GetComponentInChildren<UITable>();
        }
    }

    /// <summary>
    /// 提交
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnSubmitClick(ViewWidget eventObj)
    {
        // A scheme is sent for each container created so far, so only tabs the user has opened
        // contribute.
        List<FurnitureOperateScheme> schemeList = new List<FurnitureOperateScheme>();
        foreach (CabinetContainer container in mCabinetContainerList)
        {
            schemeList.Add(container.FurnitureOperateScheme);
            DebugLog.Log(container.FurnitureOperateScheme.ToString());
        }
        // The panel closes in the callback whatever result PavingManager reports.
        PavingManager.Instance.OnPavingFurnitureList(mCurParentFurnitureTransform, schemeList, (bool result) => 
        {
            OnBlackButtonClick(null);
        });
    }

    /// <summary>
    /// black button
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnBlackButtonClick(ViewWidget eventObj)
    {
        // Fading out does not destroy the container objects; clearing the list only means later
        // submits skip them.
        SwitchTweeners(false);
        mCabinetContainerList.Clear();
    }

    /// <summary>
    /// GM
    /// </summary>
    private void OnBtnGM(ViewWidget eventObj)
    {
        // The GM panel is shown and its ParentFurniture setter rebuilds its tabs; that panel reads
        // its transform only on submit, so assigning it last is enough.
        SwitchTweeners(false);
        ViewGMFurnitureSettingSelect.Instance.SwitchTweeners(true);
        ViewGMFurnitureSettingSelect.Instance.ParentFurniture = mCurParentFurnitureItemModel;
        ViewGMFurnitureSettingSelect.Instance.CurFurnitureTransform = mCurParentFurnitureTransform;
    }

    /// <summary>
    /// 组合
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnBtnCompose(ViewWidget eventObj)
    {
        List<FurnitureOperateScheme> schemeList = new List<FurnitureOperateScheme>();
        foreach (CabinetContainer container in mCabinetContainerList)
        {
            schemeList.Add(container.FurnitureOperateScheme);
            DebugLog.Log(container.FurnitureOperateScheme.ToString());
        }
        // The switch to FurntureCompose happens only in the callback, after the pending schemes
        // have been applied.
        PavingManager.Instance.OnPavingFurnitureList(mCurParentFurnitureTransform, schemeList, (bool result) => {
            SwitchTweeners(false);
            FurntureCompose.Instance.SwitchTweeners(true);
            FurntureCompose.Instance.CurParentFurnitureTransform = mCurParentFurnitureTransform;
            FurntureCompose.Instance.ParentFurniture = mCurParentFurnitureItemModel;
        });
    }

    /// <summary>
    /// 可见性
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnBtnVisiable(ViewWidget eventObj)
    {
        // A missing FurnitureRecordTypeScheme and a false IsAllowGlobalVisiable both show the same
        // toast and keep this panel open.
        FurnitureRecordTypeScheme furnitureRecordTypeScheme = mCurParentFurnitureTransform.GetComponent<FurnitureRecordTypeScheme>();
        if(furnitureRecordTypeScheme != null)
        {
            if(furnitureRecordTypeScheme.IsAllowGlobalVisiable)
            {
                SwitchTweeners(false);
                FurntureVisiable.Instance.SwitchTweeners(true);
                FurntureVisiable.Instance.LoadingFurnitureVisiable(mCurParentFurnitureTransform, mCurParentFurnitureItemModel);
            }
            else
            {
                PopupsManager.ShowToast("该家具没有可隐藏的单元柜", 2F);
            }
        }
        else
        {
            PopupsManager.ShowToast("该家具没有可隐藏的单元柜", 2F);
        }
    }

    /// <summary>
    /// 关闭视图
    /// </summary>
    private void OnCloseWindow()
    {
        ViewManager.Instance.CloseView(ID);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="isForward"></param>
    public void SwitchTweeners(bool isForward)
    {
        // Plays the alpha tween forward to show the panel and in reverse to hide it; the view is
        // never closed here, and nothing happens if no tween was found.
        if (isForward)
        {
            if (mViewAlphaTween != null)
            {
                mViewAlphaTween.PlayForward();
            }
        }
        else
        {
            if (mViewAlphaTween != null)
            {
                mViewAlphaTween.PlayReverse();
            }
        }
    }

    //上次创建的Container Index
    private int mLastCabinetContainerIndex;
    //上次被选中的furniget tab
    private FurnitureTabToggle mCurFurnitureTab;
    
    /// <summary>
    /// tab改变
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnFurnitureTabToggleClick(FurnitureTabToggle eventObj)
    {
        // Runs for user clicks and for the automatic first-tab selection; clicking the tab that is
        // already selected (Value true) does nothing.
        if (eventObj != null)
        {
            if(!eventObj.Value)
            {
                // The first click on a tab creates its content, and later clicks only reactivate
                // the child found by the index name.
                if (!eventObj.IsCreateCabinetContainer)
                {
                    if(eventObj.CabinetContainerType == CabinetContainerType.SLAVE)
                    {
                        string cabinetContainerResPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.CabinetContainer];
                        GameObject goCabinetContainer = Resources.Load<GameObject>(cabinetContainerResPath);
                        // The prefab is renamed to the tab index before cloning, because the Find
                        // calls below and on later clicks look the container up by that index
                        // string.
                        goCabinetContainer.name = eventObj.Index.ToString();

                        GameObject goInstance = GameUtility.CreatItem(mCabinetContainer, goCabinetContainer);
                        if (goInstance)
                        {
                            CabinetContainer container = goInstance.GetComponent<CabinetContainer>();
                            // Only containers added here are gathered by Submit and Compose.
                            mCabinetContainerList.Add(container);
                            container.FurnitureItemModelList = eventObj.FurnitureItemModelList;
                            container.FurnitureTypeItemModel = eventObj.FurnitureType;
                            container.CabinetContainerType = eventObj.CabinetContainerType;
                            eventObj.IsCreateCabinetContainer = true;
                            //首次加载
                            if (eventObj.Index == 0)
                            {
                                mLastCabinetContainerIndex = eventObj.Index;
                            }
                        }
                    }
                    else
                    {
                        string resPath = string.Empty;
                        // VISIABLE tabs host a FurntureVisiable panel instead of a cabinet
                        // container; a tab of any other non-SLAVE type creates nothing.
                        if(eventObj.CabinetContainerType == CabinetContainerType.VISIABLE)
                        {
                            resPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurntureVisiable];
                            GameObject goViewResource = Resources.Load<GameObject>(resPath);
                            goViewResource.name = eventObj.Index.ToString();

                            GameObject goInstance = GameUtility.CreatItem(mCabinetContainer, goViewResource);
                            if (goInstance)
                            {
                                FurntureVisiable visiable = goInstance.GetComponent<FurntureVisiable>();
                                visiable.CurParentFurnitureTransform = mCurParentFurnitureTransform;
                                visiable.ParentFurniture = mCurParentFurnitureItemModel;
                                eventObj.IsCreateCabinetContainer = true;
                                if (eventObj.Index == 0)
                                {
                                    mLastCabinetContainerIndex = eventObj.Index;
                                }
                            }
                        }

                    }
                }
                else
                {
                    Transform goContainer = mCabinetContainer.transform.Find(eventObj.Index.ToString());
                    if (goContainer != null)
                    {
                        goContainer.gameObject.SetActive(true);
                    }
                }
                //判断是显示那个单元柜
                if (mLastCabinetContainerIndex != eventObj.Index)
                {
                    var oldLastCabinetContainer = mCabinetContainer.transform.Find(mLastCabinetContainerIndex.ToString());
                    if (oldLastCabinetContainer != null)
                    {
                        oldLastCabinetContainer.gameObject.SetActive(false);
                    }
                    mLastCabinetContainerIndex = eventObj.Index;
                }

                // Moves the selected state: the old tab's Value is cleared and the clicked tab's
                // Value is set, so that tab ignores clicks until another tab is chosen.
                if (mCurFurnitureTab == null)
                {
                    mCurFurnitureTab = eventObj;
                    mCurFurnitureTab.Value = true;
                }
                else
                {
                    mCurFurnitureTab.Value = false;
                    mCurFurnitureTab = eventObj;
                    mCurFurnitureTab.Value = true;
                }

            }
        }
    }

    /// <summary>
    /// Records a code once with true; a repeated code leaves the entry unchanged.
    /// </summary>
    public void AddUnitFurnitureSortStatusDict(string code)
    {
        if(!mUnitFurnitureSortStatusDict.ContainsKey(code))
        {
            mUnitFurnitureSortStatusDict.Add(code, true);
        }
    }

}
