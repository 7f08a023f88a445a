/*
 * Shows the companion panel opened from ViewFurnitureSettingSelect for the same parent furniture.
 * When ParentFurniture is set, it fetches the local furniture under that parent, keeps only parts
 * whose code starts with GMB-, GMK- or GM-, groups them by group_id and builds one tab per group.
 * Each tab creates a GMCabinetContainer named by its index on first use, and only one container is
 * shown at a time. Submit gathers a scheme from each created container that has a
 * GMFurnitureItemModel and hands them, with CurFurnitureTransform, to PavingManager. Closing fades
 * this panel out and fades the settings panel back in.
 */
using com.quavalia.fenmero;
using UnityEngine;
using System.Collections.Generic;
using ViewFrame;
using System.Linq;

/// <summary>
/// 装修 GM家具选择
/// </summary>
public class ViewGMFurnitureSettingSelect : BaseView
{
    /// <summary>
    /// Assigned in InitViewOnAwake; ViewFurnitureSettingSelect reaches this panel only through it.
    /// </summary>
    public static ViewGMFurnitureSettingSelect Instance;
    //提交
    private ViewWidget mBtnCommit;
    //取消
    private ViewWidget mBtnCancel;
    //标签
    private ViewWidget mLabelCabinet;

    //背景
    private ViewWidget mBlackBg;

    //单元柜容器
    private GameObject mCabinetContainer;

    //tag table
    private UITable mTabTable;
    //视图动画
    private TweenAlpha mViewAlphaTween;

    private PavingAreaType mPavingAreaType;

    /// <summary>
    /// Holds the containers created by tab clicks; Submit reads them and closing clears the list.
    /// </summary>
    private List<GMCabinetContainer> mCabinetContainerList = new List<GMCabinetContainer>();

    private Transform mFurnitureTransform;
    /// <summary>
    /// Only Submit reads this transform, so it can be set after ParentFurniture, as the settings
    /// view does.
    /// </summary>
    public Transform CurFurnitureTransform
    {
        get { return mFurnitureTransform; }
        set { mFurnitureTransform = value; }
    }

    private FurnitureItemModel mCurParentFurnitureItemModel;
    /// <summary>
    /// Setting this destroys the current tabs and containers and starts a fresh fetch;
    /// InitializeViews must already have run.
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
            InitializeFurnitureTab();
            InitializeParentFurniture();
        }
    }

    //上次创建的Container Index
    private int mLastCabinetContainerIndex;
    //上次被选中的furniget tab
    private FurnitureTabToggle mCurFurnitureTab;

    /// <summary>
    /// Maps 1 to 15 to Chinese numerals; GetFurnitureNumber looks indexes up here, so any index
    /// outside 1 to 15 throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, string> sNumberDict;

    static ViewGMFurnitureSettingSelect()
    {
        // The static constructor runs once before the type is first used, so the table is filled
        // before any instance reads it.
        Dictionary<int, string> numberDict = new Dictionary<int, string>();
        numberDict.Add(1, "一");
        numberDict.Add(2, "二");
        numberDict.Add(3, "三");
        numberDict.Add(4, "四");
        numberDict.Add(5, "五");
        numberDict.Add(6, "六");
        numberDict.Add(7, "七");
        numberDict.Add(8, "八");
        numberDict.Add(9, "九");
        numberDict.Add(10, "十");
        numberDict.Add(11, "十一");
        numberDict.Add(12, "十二");
        numberDict.Add(13, "十三");
        numberDict.Add(14, "十四");
        numberDict.Add(15, "十五");

        sNumberDict = numberDict;
    }

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_GMFurnitureSettingSelect;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();
        Instance = this;
    }

    private void Start()
    {
        InitializeViews();
    }

    /// <summary>
    /// 初始化选中家具
    /// </summary>
    private void InitializeParentFurniture()
    {
        if (mCurParentFurnitureItemModel != null)
        {
            // The title is the model name followed by a fixed suffix.
            mLabelCabinet.GetComponent<UILabel>().text = mCurParentFurnitureItemModel.model_name + " 的柜门设置";
        }
    }

    /// <summary>
    /// 初始化GM柜
    /// </summary>
    private void InitializeFurnitureTab()
    {
        GameUtility.DestroyList(mTabTable.GetChildList());
        GameUtility.DestroyList(GameUtility.GetChildCollection(mCabinetContainer.transform));

        List<FurnitureTabItem> furnitureTabItemList = new List<FurnitureTabItem>();

        // Asks ModelManager for LOCAL-type furniture under this parent; the rest of the work
        // happens in the callback.
        ModelManager.GetFurnitureListByParentFurnitureAndFurnitureType(FurnitureType.LOCAL, mCurParentFurnitureItemModel, (List<FurnitureItemModel> furnitureList) => 
        {
            furnitureList = furnitureList.FindAll((FurnitureItemModel itemModel)=> 
            {
                // This is the exact inverse of the prefix test in ViewFurnitureSettingSelect; GMB-
                // and GMK- are tested separately because neither starts with "GM-".
                return itemModel.code.StartsWith("GMB-") || itemModel.code.StartsWith("GMK-") || itemModel.code.StartsWith("GM-");
            });
            Dictionary<string, List<FurnitureItemModel>> groupFurnitureDict = new Dictionary<string, List<FurnitureItemModel>>();
            foreach (FurnitureItemModel itemModel in furnitureList)
            {
                // Unlike the settings view, no group_id is skipped here, and parts keep
                // ModelManager's order because nothing is sorted.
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
            foreach (KeyValuePair<string, List<FurnitureItemModel>> keyValue in groupFurnitureDict)
            {
                // These tabs get no container type or furniture type; only the group id and its
                // parts are passed on.
                FurnitureTabItem tabItem = new FurnitureTabItem();
                tabItem.FurnitureGroupId = keyValue.Key;
                tabItem.FurnitureItemModelList = keyValue.Value;
                furnitureTabItemList.Add(tabItem);
            }

            InitializeFurnitureTabPrefab(furnitureTabItemList);
        });
    }

    /// <summary>
    /// 初始化GM柜tabprefabs
    /// </summary>
    /// <param name="furnitureTabList"></param>
    public void InitializeFurnitureTabPrefab(List<FurnitureTabItem> furnitureTabList)
    {
        int prefabsCount = furnitureTabList.Count;

        string prefabFile = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureTab];
        GameObject goFurnitureTabPrefab = Resources.Load<GameObject>(prefabFile);

        GameUtility.InstantiatePrefabList(prefabsCount, mTabTable.transform, goFurnitureTabPrefab,
            (GameObject obj, int index) =>
            {
                FurnitureTabToggle tabToggle = obj.GetComponent<FurnitureTabToggle>();
                if (tabToggle != null)
                {
                    tabToggle.Index = index;
                    FurnitureTabItem furnitureTabItem = furnitureTabList[index];
                    tabToggle.FurnitureItemModelList = furnitureTabItem.FurnitureItemModelList;
                    tabToggle.InitFurnitureGroupNameByGroupId(furnitureTabItem.FurnitureGroupId);
                    tabToggle.OnMouseClick = OnFurnitureTabToggleClick;

                    // Tab 0 is opened at once; with no groups there are no toggles and nothing is
                    // shown.
                    if (index == 0)
                    {
                        OnFurnitureTabToggleClick(tabToggle);
                    }
                }
            });

        // Asks the UITable to lay out the new toggles.
        mTabTable.repositionNow = true;
        mTabTable.enabled = true;
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitializeViews()
    {
        mViewAlphaTween = GameUtility.FindChild(transform, "ViewContainer").GetComponent<TweenAlpha>();
        mCabinetContainer = GameUtility.FindChild(transform, "CabinetContainer");
        mBtnCommit = GetWidget("BtnCommit");
        if(mBtnCommit != null)
        {
            mBtnCommit.OnMouseClick = OnSubmitClick;
        }
        mBtnCancel = GetWidget("BtnCancel");
        if (mBtnCancel != null)
        {
            // Cancel and the background share the close handler.
            mBtnCancel.OnMouseClick = OnBlackButtonClick;
        }
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }

        mLabelCabinet = GetWidget("LabelCabinet");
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
        List<GMFurnitureOperateScheme> schemeList = new List<GMFurnitureOperateScheme>();
        foreach (GMCabinetContainer container in mCabinetContainerList)
        {
            GMFurnitureOperateScheme scheme = container.GetGMFurnitureOperateScheme();
            // Containers whose scheme has no GMFurnitureItemModel are left out, e.g. three opened
            // tabs with one non-null GMFurnitureItemModel send a list of one scheme.
            if (container != null && scheme.GMFurnitureItemModel != null)
            {
                schemeList.Add(scheme);
            }
        }
        // The panel closes in the callback whatever result is reported.
        PavingManager.Instance.OnPavingGMFurnitureList(mFurnitureTransform, schemeList, (bool result) => 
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
        // Closing hands control back: this panel fades out and the settings panel fades in, while
        // the created containers stay as children until the next rebuild.
        mCabinetContainerList.Clear();
        SwitchTweeners(false);
        ViewFurnitureSettingSelect.Instance.SwitchTweeners(true);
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
        // Forward shows the panel and reverse hides it; nothing happens if no tween was found.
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

    private void OnFurnitureTabToggleClick(FurnitureTabToggle eventObj)
    {
        if (eventObj != null)
        {
            // A click on the already selected tab is ignored.
            if (!eventObj.Value)
            {
                // Same create-once, then reactivate scheme as the settings view, but every tab
                // creates a GMCabinetContainer.
                if (!eventObj.IsCreateCabinetContainer)
                {
                    string cabinetContainerResPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.GMCabinetContainer];
                    GameObject goCabinetContainer = Resources.Load<GameObject>(cabinetContainerResPath);
                    // Renaming the prefab to the index lets later Find calls locate the container
                    // by that string.
                    goCabinetContainer.name = eventObj.Index.ToString();

                    GameObject goInstance = GameUtility.CreatItem(mCabinetContainer, goCabinetContainer);
                    if (goInstance)
                    {
                        GMCabinetContainer container = goInstance.GetComponent<GMCabinetContainer>();
                        mCabinetContainerList.Add(container);
                        container.FurnitureItemModelList = eventObj.FurnitureItemModelList;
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
                    Transform goContainer = mCabinetContainer.transform.Find(eventObj.Index.ToString());
                    if (goContainer != null)
                    {
                        goContainer.gameObject.SetActive(true);
                    }
                }
                //判断是显示那个单元柜
                if (mLastCabinetContainerIndex != eventObj.Index)
                {
                    Transform oldLastCabinetContainer = mCabinetContainer.transform.Find(mLastCabinetContainerIndex.ToString());
                    if (oldLastCabinetContainer != null)
                    {
                        oldLastCabinetContainer.gameObject.SetActive(false);
                    }
                    mLastCabinetContainerIndex = eventObj.Index;
                }

                // Moves the selected state from the old tab to the clicked one, so only one tab
                // has Value true.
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
    /// Picks a base word from the paving area type, with the generic furniture word for any other
    /// type, then appends the numeral for index; e.g. index 3 with DDZ gives 地板三.
    /// </summary>
    private string GetTabFurnitureNumber(int index, PavingAreaType type)
    {
        string furnitureName = string.Empty;
        switch(type)
        {
            case PavingAreaType.TDD:
                furnitureName = "吊顶";
                break;
            case PavingAreaType.DDZ:
                furnitureName = "地板";
                break;
            case PavingAreaType.QQZ:
                furnitureName = "墙板";
                break;
            case PavingAreaType.QQX:
                furnitureName = "墙线";
                break;
            case PavingAreaType.TDX:
                furnitureName = "吊顶线";
                break;
            default:
                furnitureName = "家具";
                break;
        }
        return GetFurnitureNumber(index, furnitureName);
    }

    private string GetFurnitureNumber(int index, string furnitureName)
    {
        // Appends the numeral to the given name; index must be a key of sNumberDict, 1 to 15.
        furnitureName += sNumberDict[index];
        return furnitureName;
    }
}
