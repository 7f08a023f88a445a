using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;
using System.Collections.Generic;

/// <summary>
/// 装修 局部家具选择. Created hidden by ViewMain and shown by a furniture hotspot on a floor, wall
/// panel, line or sliding-door area. It lists the local parts of the hotspot's furniture, one
/// LocalCabinetContainer per part group, and commit paves every container's pick on the area.
/// </summary>
public class ViewLocalFurnitureSettingSelect : BaseView
{
    /// <summary>
    /// Set in InitViewOnAwake and used by the furniture hotspots to open this panel.
    /// </summary>
    public static ViewLocalFurnitureSettingSelect Instance;

    //提交
    private ViewWidget mBtnCommit;
    //取消
    private ViewWidget mBtnCancel;
    //背景
    private ViewWidget mBlackBg;
    //标签
    private ViewWidget mLabelCabinet;

    //局部家具容器
    private GameObject mCabinetContainer;

    //视图动画
    private TweenAlpha mViewAlphaTween;

    /// <summary>
    /// The containers made for the furniture now shown; submit reads their schemes.
    /// </summary>
    private List<LocalCabinetContainer> mCabinetContainerList = new List<LocalCabinetContainer>();

    private Transform mFurnitureTransform;
    public Transform CurFurnitureTransform
    {
        get { return mFurnitureTransform; }
        set { mFurnitureTransform = value; }
    }

    private FurnitureItemModel mCurParentFurnitureItemModel;
    public FurnitureItemModel ParentFurniture
    {
        get { return mCurParentFurnitureItemModel; }
        // Rebuilds the containers and the title, so Start must have run first.
        set
        {
            mCurParentFurnitureItemModel = value;
            InitializeLocalCabinetContainer();
            InitializeParentFurniture();
        }
    }

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_LocalFurnitureSettingSelect;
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
    /// 初始化UI
    /// </summary>
    public void InitializeViews()
    {
        mViewAlphaTween = GameUtility.FindChild(transform, "ViewContainer").GetComponent<TweenAlpha>();
        mCabinetContainer = GameUtility.FindChild(transform, "CabinetContainer");
        mBtnCommit = GetWidget("BtnCommit");
        if (mBtnCommit != null)
        {
            mBtnCommit.OnMouseClick = OnSubmitClick;
        }
        mBtnCancel = GetWidget("BtnCancel");
        if (mBtnCancel != null)
        {
            mBtnCancel.OnMouseClick = OnBlackButtonClick;
        }
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }
        mLabelCabinet = GetWidget("LabelCabinet");
    }

    /// <summary>
    /// 初始化选中家具
    /// </summary>
    private void InitializeParentFurniture()
    {
        if (mCurParentFurnitureItemModel != null)
        {
            mLabelCabinet.GetComponent<UILabel>().text = mCurParentFurnitureItemModel.model_name;
        }
    }

    /// <summary>
    /// 初始化局部家具容器
    /// </summary>
    private void InitializeLocalCabinetContainer()
    {
        //删除已经存在的
        GameUtility.DestroyList(GameUtility.GetChildCollection(mCabinetContainer.transform));
        mCabinetContainerList.Clear();

        ModelManager.GetFurnitureListByParentFurnitureAndFurnitureType(FurnitureType.LOCAL, mCurParentFurnitureItemModel, (List<FurnitureItemModel> furnitureList) =>
        {
            if (furnitureList == null)
            {
                return;
            }

            // Parts are grouped by group id in the order the groups first appear; each group is
            // one part of the area and gets one container and one scheme.
            Dictionary<string, List<FurnitureItemModel>> groupFurnitureDict = new Dictionary<string, List<FurnitureItemModel>>();
            List<string> groupIdList = new List<string>();
            foreach (FurnitureItemModel itemModel in furnitureList)
            {
                if (!groupFurnitureDict.ContainsKey(itemModel.group_id))
                {
                    groupFurnitureDict[itemModel.group_id] = new List<FurnitureItemModel>();
                    groupIdList.Add(itemModel.group_id);
                }
                groupFurnitureDict[itemModel.group_id].Add(itemModel);
            }

            string cabinetContainerResPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.LocalCabinetContainer];
            GameObject goCabinetContainer = Resources.Load<GameObject>(cabinetContainerResPath);
            for (int i = 0; i < groupIdList.Count; i++)
            {
                // Named after its index, as the cabinet panel names its containers.
                goCabinetContainer.name = i.ToString();
                GameObject goInstance = GameUtility.CreatItem(mCabinetContainer, goCabinetContainer);
                LocalCabinetContainer container = goInstance.GetComponent<LocalCabinetContainer>();
                List<FurnitureItemModel> items = groupFurnitureDict[groupIdList[i]];
                // Read in the container's Start, which builds its part and texture lists.
                container.FurnitureItemModelList = items;
                container.FurnitureTypeItemModel = items[0].model_type;
                mCabinetContainerList.Add(container);
            }
        });
    }

    /// <summary>
    /// 提交
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnSubmitClick(ViewWidget eventObj)
    {
        List<FurnitureOperateScheme> schemeList = new List<FurnitureOperateScheme>();
        foreach (LocalCabinetContainer container in mCabinetContainerList)
        {
            schemeList.Add(container.FurnitureOperateScheme);
        }
        // Paving reports once per scheme; the panel fades out on the first report.
        PavingManager.Instance.OnPavingFurnitureList(mFurnitureTransform, schemeList, (bool result) =>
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
        SwitchTweeners(false);
    }

    /// <summary>
    /// 切换tween插件组
    /// </summary>
    /// <param name="isForward"></param>
    public void SwitchTweeners(bool isForward)
    {
        // Forward fades the view in and reverse fades it out. Nothing happens if no tween was
        // found.
        if (mViewAlphaTween != null)
        {
            if (isForward)
            {
                mViewAlphaTween.PlayForward();
            }
            else
            {
                mViewAlphaTween.PlayReverse();
            }
        }
    }
}
