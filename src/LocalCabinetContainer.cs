/*
 * Lists single furniture items and, for the selected one, the texture materials of its material
 * group, recording the choices in a FurnitureOperateScheme that callers read back. The properties
 * are meant to be set before Start. Start builds a new scheme from FurnitureTypeItemModel, lays
 * out one toggle per item, selects the first and finds the texture table. ResetContainer removes
 * the generated items from both tables.
 */
using com.quavalia.fenmero;
using System;
using System.Collections.Generic;
using UnityEngine;
using ViewFrame;

public class LocalCabinetContainer : MonoBehaviour
{
    #region Private Property
    private UITable mUnitFurnitureTable;
    private UITable mTextureTable;
    /// <summary>
    /// Copied into the scheme once, in Start; assigning it afterwards does not reach the scheme.
    /// </summary>
    private FurnitureTypeItemModel mCurFurnitureType;
    private FurnitureOperateScheme mFurnitureOperateScheme;
    private List<FurnitureItemModel> mFurnitureItemModelList;
    #endregion

    #region Public Property
    public FurnitureTypeItemModel FurnitureTypeItemModel
    {
        get
        {
            return mCurFurnitureType;
        }
        set
        {
            mCurFurnitureType = value;
        }
    }

    public FurnitureOperateScheme FurnitureOperateScheme
    {
        get
        {
            return mFurnitureOperateScheme;
        }
        // Start replaces any scheme assigned before it with a new one.
        set
        {
            mFurnitureOperateScheme = value;
        }
    }

    public List<FurnitureItemModel> FurnitureItemModelList
    {
        get
        {
            return mFurnitureItemModelList;
        }
        // Read once, in Start, where null counts as an empty list. Later assignments do not
        // rebuild the toggles.
        set
        {
            mFurnitureItemModelList = value;
        }
    }
    #endregion

    #region MonoBehaviour Callback
    void Awake()
    {
    }

    void Start()
    {
        mFurnitureOperateScheme = new FurnitureOperateScheme();
        mFurnitureOperateScheme.FurnitureTypeItemModel = FurnitureTypeItemModel;
        InitializeFurnitureItemList();
        InitializeTextureList();
    }
    #endregion

    #region Private Member Function
    /// <summary>
    /// 家具单品列表布局
    /// </summary>
    private void InitializeFurnitureItemList()
    {
        // "CabinetContainer" supplies the item table. InitializeFurnitureItemPrefab uses that
        // table without a null check.
        GameObject CabinetContainerObj = GameUtility.FindChild(this.transform, "CabinetContainer");
        if (CabinetContainerObj != null)
        {
            mUnitFurnitureTable = CabinetContainerObj.GetComponentInChildren<UITable>();
        }
        if (mFurnitureItemModelList == null)
        {
            InitializeFurnitureItemPrefab(new List<FurnitureItemModel>());
        }
        else
        {
            InitializeFurnitureItemPrefab(mFurnitureItemModelList);
        }
    }

    private void InitializeTextureList()
    {
        GameObject TextureContainerObj = GameUtility.FindChild(this.transform, "TextureContainer");
        if (TextureContainerObj != null)
        {
            mTextureTable = TextureContainerObj.GetComponentInChildren<UITable>();
        }
    }

    /// <summary>
    /// 生成家具单品实例
    /// </summary>
    /// <param name="furnitureList">条目数组</param>
    private void InitializeFurnitureItemPrefab(List<FurnitureItemModel> furnitureList)
    {
        // One toggle per model. Index 0 is switched on and its handler is called directly, so the
        // scheme and texture list show the first item without a click.
        int count = furnitureList.Count;
        string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureItem];
        GameObject prefab = Resources.Load<GameObject>(path);
        Action<GameObject, int> onInitItem = (GameObject obj, int index) =>
        {
            FurnitureItemToggle item = obj.GetComponent<FurnitureItemToggle>();
            item.Furniture = furnitureList[index];
            item.OnMouseClick = this.OnFurnitureItemToggleClick;
            if (index == 0)
            {
                item.ToggleValue = true;
                OnFurnitureItemToggleClick(item.Furniture);
            }
        };
        GameUtility.InstantiatePrefabList(count, mUnitFurnitureTable.transform, prefab, onInitItem);
        mUnitFurnitureTable.repositionNow = true;
        mUnitFurnitureTable.enabled = true;

    }

    /// <summary>
    /// 家具单品条目切换触发的回调
    /// </summary>
    /// <param name="furniture">被选中的家具</param>
    private void OnFurnitureItemToggleClick(FurnitureItemModel furniture)
    {
        // The type stored in Start is overwritten by the selected item's model_type.
        mFurnitureOperateScheme.FurnitureItemModel = furniture;
        mFurnitureOperateScheme.FurnitureTypeItemModel = furniture.model_type;
        InitializeTextureItemPrefab(furniture);
    }

    private void InitializeTextureItemPrefab(FurnitureItemModel furniture)
    {
        if (furniture != null)
        {
            // Materials arrive through a callback and are filtered to the texture type, so the
            // table is filled only when ModelManager answers.
            GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType.TEXTURE, furniture, (List<MaterialItemModel> materialList) =>
            {
                int count = materialList.Count;
                string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.FurnitureTextureItem];
                GameObject prefab = Resources.Load<GameObject>(path);
                Action<GameObject, int> onInitItem = (GameObject obj, int index) =>
                {
                    FurnitureTextureItemToggle item = obj.GetComponent<FurnitureTextureItemToggle>();
                    item.Material = materialList[index];
                    item.OnMouseClick = this.OnTextureItemClick;
                };
                GameUtility.InstantiatePrefabList(count, mTextureTable.transform, prefab, onInitItem);
                mTextureTable.repositionNow = true;
                mTextureTable.enabled = true;
            });
        }
        else
        {
            // A null item only clears the texture table; the scheme keeps its values.
            GameUtility.DestroyList(mTextureTable.GetChildList());
        }
    }

    private void OnTextureItemClick(MaterialItemModel eventObj)
    {
        // Only records the pick; nothing is rebuilt.
        mFurnitureOperateScheme.TextureMaterial = eventObj;
    }

    /// <summary>
    /// A null material list becomes an empty list. Items are kept when their type string equals the
    /// enum's integer value in decimal.
    /// </summary>
    private void GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType type, FurnitureItemModel furniture, Action<List<MaterialItemModel>> callback)
    {
        ModelManager.GetMaterialItemModelListByGroupId(furniture.material_group_id, (List<MaterialItemModel> materialList) =>
        {
            if (materialList == null)
            {
                callback(new List<MaterialItemModel>());
                return;
            }
            callback(materialList.FindAll(item =>
            {
                return item.type.Equals(((int)type).ToString());
            }));
        });
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Destroys the generated children of both tables. The scheme and FurnitureItemModelList keep
    /// their values, and nothing here rebuilds the items.
    /// </summary>
    public void ResetContainer()
    {
        GameUtility.DestroyList(mUnitFurnitureTable.GetChildList());
        GameUtility.DestroyList(mTextureTable.GetChildList());
    }
    #endregion

}
