/*
 * Runs a whole-furniture selection panel. Assigning FurnitureType shows the type's name, fetches
 * that type's furniture for the current room scene and builds one toggle per piece, auto-selecting
 * the first. Selecting a piece stores it on one shared FurnitureOperateScheme, clears its texture
 * and lists the TEXTURE materials of its material group; clicking a texture stores it on the same
 * scheme. Submitting copies the soft toggle into the scheme, paves it into the scene area for the
 * type's paving area, then fades the panel out and destroys the furniture toggles. FurnitureType
 * should be set only after Start, which creates the scheme and finds the widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ViewFrame;
using com.quavalia.fenmero;

/// <summary>
/// 整体家具视图逻辑
/// </summary>
public class ViewWholeFurnitureSelect : BaseView
{
    /// <summary>
    /// Assigned in InitViewOnAwake, so it refers to the most recently awakened instance of this
    /// view.
    /// </summary>
    public static ViewWholeFurnitureSelect Instance;

    private ViewWidget mBtnCommit;
    private ViewWidget mBtnCancel;
    private ViewWidget mBlackBg;

    private ViewWidget mLabelCabinet;
    private ViewWidget mLabelSize;

    private UITable mTextureTable;

    private GameObject mCabinetContainer;
    private TweenAlpha mViewAlphaTween;

    private Transform mFurnitureTransform;
    private FurnitureTypeItemModel mCurFurnitureType;

    private ViewWidget mBtnSoft;
    private UIToggle mSoftToggle;
    private bool mIsShowSoft = true;

    private FurnitureTabToggle mCurFurnitureTab;

    private int mLastCabinetContainerIndex;

    /// <summary>
    /// Rebuilt on every submit to hold only the current scheme; the public property exposes it to
    /// other code.
    /// </summary>
    List<FurnitureOperateScheme> mFurnitureOperateSchemeList;

    /// <summary>
    /// 家具布置列表
    /// </summary>
    public List<FurnitureOperateScheme> FurnitureOperateSchemeList
    {
        get
        {
            return mFurnitureOperateSchemeList;
        }
        set
        {
            mFurnitureOperateSchemeList = value;
        }

    }
    
    //整体家具列表
    private UITable mFurnitureTable;

    /// <summary>
    /// 单个整体家具容器
    /// </summary>
    private GameObject mFurnitureCabinetContainer;

    /// <summary>
    /// 家具化操作方案
    /// </summary>
    FurnitureOperateScheme mFurnitureOperateScheme;

    /// <summary>
    /// 整体家具类型项
    /// </summary>
    public FurnitureTypeItemModel FurnitureType
    {
        get 
        {
            return mCurFurnitureType;
        }
        set
        {
            mCurFurnitureType = value;

           
            // Setting the type always triggers a fresh load of its furniture, even when the same
            // value is assigned again.
            InitializeFurniture();
        }
    }


    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_UnitFurnitureSelect;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();
        Instance = this;
    }

    void Start()
    {
        mFurnitureOperateScheme = new FurnitureOperateScheme();

        InitializeViews();
    }

    /// <summary>
    /// 初始化视图
    /// </summary>
    public void InitializeViews()
    {

        mViewAlphaTween = GameUtility.FindChild(transform, "ViewContainer").GetComponent<TweenAlpha>();
        mCabinetContainer = GameUtility.FindChild(transform, "CabinetContainer");
        // Looked up under CabinetContainer, so that child must exist before this lookup runs.
        mFurnitureCabinetContainer = GameUtility.FindChild(mCabinetContainer.transform, "FurnitureCabinetContainer");
        if (mFurnitureCabinetContainer != null)
        {
            mFurnitureTable=mFurnitureCabinetContainer.GetComponentInChildren<UITable>();
        }
        

        //初始化按钮
        mBtnCommit = GetWidget("BtnCommit");
        if (mBtnCommit != null)
        {
            mBtnCommit.OnMouseClick = OnSubmitClick;
        }


        mBtnSoft = GetWidget("BtnSoft");
        if (mBtnSoft != null)
        {
            // OnSubmitClick reads this toggle's value, so submitting needs a BtnSoft widget
            // carrying a UIToggle.
            mSoftToggle = mBtnSoft.GetComponent<UIToggle>();
            //事件监听
            EventDelegate.Add(mSoftToggle.onChange, AdjustSoft);
            mSoftToggle.value = true;
        }


        //初始化按钮
        mBtnCancel = GetWidget("BtnCancel");
        if (mBtnCancel != null)
        {
            // Cancel and the black backdrop share one handler, so both close and reset the panel
            // the same way.
            mBtnCancel.OnMouseClick = OnBlackButtonClick;
        }

        //初始化遮罩
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }

        mLabelCabinet = GetWidget("LabelCabinet");
        mLabelSize = GetWidget("LabelSize");

        GameObject textureContainer = GameUtility.FindChild(transform, "TextureContainer");
        if (textureContainer != null)
        {
            mTextureTable = textureContainer.GetComponentInChildren<UITable>();
        }
    }

    /// <summary>
    /// 初始化整体家具
    /// </summary>
    private void InitializeFurniture()
    {
        if (this.mCurFurnitureType != null)
        {
            if (mLabelCabinet != null)
            {
                var labelObj = mLabelCabinet.GetComponent<UILabel>();
                // The size label is blanked on each type change until UpdateFurnitureSize supplies
                // a new string.
                labelObj.text = this.mCurFurnitureType.name;

                var sizeLabelObj = mLabelSize.GetComponent<UILabel>();
                sizeLabelObj.text = string.Empty;
            }


            if (this.mCurFurnitureType != null)
            {
                string sceneId = AppConfig.CurrentRoomSceneInstance.GetSceneId();

                // The list is requested for the scene id plus the type id, and the result is
                // handled in the callback.
                ModelManager.GetFurnitureList(sceneId, this.mCurFurnitureType.id, (furnitureList) =>
                {
                    // A null result is turned into an empty list, so no items are built and no
                    // first item is auto-selected.
                    if (furnitureList == null)
                    {
                        InitializeFurnitureItemPrefab(new List<FurnitureItemModel>());
                        return;
                    }

                    InitializeFurnitureItemPrefab(furnitureList);
                });
            }

            // Records the type on the scheme, where OnSubmitClick later reads the paving area
            // through mCurFurnitureType.
            mFurnitureOperateScheme.FurnitureTypeItemModel = mCurFurnitureType;
        }
    }

    /// <summary>
    /// 更新家具尺寸字符串
    /// </summary>
    /// <param name="sizeStr"></param>
    public void UpdateFurnitureSize(string sizeStr)
    {
        var sizeLabelObj = mLabelSize.GetComponent<UILabel>();
        sizeLabelObj.text = sizeStr;
    }

    //是否显示软装选择按钮
    public void SwitchShowSoftBtn(bool isShow)
    {
        mBtnSoft.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnSubmitClick(ViewWidget eventObj)
    {

        mFurnitureOperateSchemeList = new List<FurnitureOperateScheme>();

        // The soft flag is read from the toggle at submit time, not from mIsShowSoft.
        mFurnitureOperateScheme.IsShowSoft = mSoftToggle.value;
        mFurnitureOperateSchemeList.Add(mFurnitureOperateScheme);
        
       

        // The furniture type decides which scene area receives the paving.
        PavingAreaType pavingAreaType=mCurFurnitureType.GetPavingAreaType();
        //铺放家具
        PavingAreaUtility.GetSceneAreaByPavingAreaType(pavingAreaType, (sceneAreaItemModel) =>
        {
            if (sceneAreaItemModel != null)
            {
                // The one-element scheme list is paved under the found area's transform; the
                // callback reports success.
                PavingManager.Instance.OnPavingFurnitureList(sceneAreaItemModel.AreaTransform, mFurnitureOperateSchemeList, (bool result) =>
                {
                    if (result)
                    {
                        // On success, hiding waits 0.1 seconds through Unity's name-based Invoke,
                        // so renaming HideFurnitureSelect would silently stop this call.
                        Invoke("HideFurnitureSelect",0.1f);
                    }
                    else
                    {
                        // On failure the panel closes at once.
                        HideFurnitureSelect();
                    }
                });
            }
            else
            {
                // If no scene area is found for the paving type, nothing is paved and the panel
                // just closes.
                HideFurnitureSelect();
            }
        });
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnBlackButtonClick(ViewWidget eventObj)
    {
        // Fades the view out and destroys the furniture toggles; the event argument is ignored,
        // which is why HideFurnitureSelect can pass null.
        SwitchTweeners(false);
        ResetFurnitureSelect();
    }

    /// <summary>
    /// 关闭家具选择器
    /// </summary>
    private void HideFurnitureSelect()
    {
        OnBlackButtonClick(null);
    }

    #region 整体家具

    /// <summary>
    /// 初始化整体家具项
    /// </summary>
    private void InitializeFurnitureItemPrefab(List<FurnitureItemModel> furnitureList)
    {
        //物品项数量
        var modelCount = furnitureList.Count;

        //初始化柜体项
        var prefabName = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureItem];

        //简单工厂模式创建物品项
        GameObject prefabObj = Resources.Load<GameObject>(prefabName);
        // One prefab copy is made per model, and the index links each copy to
        // furnitureList[index].
        GameUtility.InstantiatePrefabList(modelCount, mFurnitureTable.transform, prefabObj, (obj, index) =>
        {
            var toggle = obj.GetComponent<FurnitureItemToggle>();
            toggle.Furniture = furnitureList[index];
            toggle.OnMouseClick = OnFurnitureItemToggleClick;

            //第一个
            if (index == 0)
            {
                // The first item is checked and its handler called directly, so its textures load
                // without a click.
                toggle.ToggleValue = true;
                this.OnFurnitureItemToggleClick(toggle.Furniture);
            }
        });

        // Asks the NGUI table to lay out the new children again and makes sure the table component
        // is active.
        mFurnitureTable.repositionNow=true;
        mFurnitureTable.enabled=true;
    }

    /// <summary>
    /// 家具项点击事件
    /// </summary>
    /// <param name="furniture"></param>
    private void OnFurnitureItemToggleClick(FurnitureItemModel furniture)
    {

        // A texture picked for the previous piece is dropped; the new piece has none until a texture
        // item is clicked.
        mFurnitureOperateScheme.FurnitureItemModel = furniture;
        mFurnitureOperateScheme.TextureMaterial = null;
        //初始化纹理
        InitializeTextureItemPrefab(furniture);
    }

    #endregion

        #region 纹理

    /// <summary>
    /// 初始化纹理
    /// </summary>
    private void InitializeTextureItemPrefab(FurnitureItemModel furniture)
    {
        // A null piece clears the texture items instead of loading any.
        if (furniture != null)
        {
            GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType.TEXTURE, furniture, (materialList) => 
            {
                // Each callback result becomes one texture toggle, with materialList[index] bound
                // to the copy at that index.
                var modelCount = materialList.Count;

                //初始化纹理项
                var prefabName = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureTextureItem];

                //简单工厂模式创建纹理项
                GameObject prefabObj = Resources.Load<GameObject>(prefabName);
                GameUtility.InstantiatePrefabList(modelCount, mTextureTable.transform, prefabObj, (obj, index) =>
                {
                    var toggle = obj.GetComponent<FurnitureTextureItemToggle>();
                    toggle.Material = materialList[index];
                    toggle.OnMouseClick = OnTextureItemClick;
                });

                mTextureTable.repositionNow=true;
                mTextureTable.enabled=true;
            });
        }
        else
        {
            GameUtility.DestroyList(mTextureTable.GetChildList());
        }
    }
    

    /// <summary>
    /// 纹理项点击事件
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnTextureItemClick(MaterialItemModel eventObj)
    {
        // The last clicked texture wins; choosing another piece resets it to null.
        mFurnitureOperateScheme.TextureMaterial = eventObj;
    }

    /// <summary>
    /// 异步通过材质类型及材质批次ID获取材质列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="furniture"></param>
    /// <param name="callback"></param>
    private void GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType type, FurnitureItemModel furniture, Action<List<MaterialItemModel>> callback)
    {
        // Materials are looked up by the piece's material_group_id, then filtered by type inside
        // the callback.
        ModelManager.GetMaterialItemModelListByGroupId(furniture.material_group_id, (materialList) =>
        {
            if (materialList==null)
            {
                // A null result becomes an empty list, so the callback always receives a list.
                callback(new List<MaterialItemModel>());
            }

            else
            {
                // The enum is cast to int and written as decimal text, so a material is kept only
                // when its type string holds that number, not the enum name.
                callback(materialList.FindAll(item => item.type.Equals(((int)type).ToString())));
            }
        });
    }
    #endregion

    #region 动画插件管理

    /// <summary>
    /// 切换tween插件组
    /// </summary>
    /// <param name="isForward"></param>
    public void SwitchTweeners(bool isForward)
    {
        // Forward plays the alpha tween to show the view and reverse plays it back to hide it; a
        // missing tween makes either call do nothing.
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
    #endregion

    #region 家具选择面板重置

    /// <summary>
    /// 重置家具选择面板
    /// </summary>
    public void ResetFurnitureSelect()
    {
        // Only the furniture table's children are destroyed here; texture items stay until the
        // next piece is chosen.
        if (mFurnitureTable != null)
        {
            var childrenList = GameUtility.GetChildCollection(mFurnitureTable.transform);
            GameUtility.DestroyList(childrenList);
        }

        mLastCabinetContainerIndex = 0;
    }
    #endregion

    private void AdjustSoft()
    {
        // Copies the toggle state whenever the toggle's onChange event fires.
        mIsShowSoft = mSoftToggle.value;
    }
}
