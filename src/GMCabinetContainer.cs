/*
 * Builds a GM cabinet picker from a furniture list. It splits the "GM-" entries from the "GMK-"
 * and "GMB-" parts, links each part to the GM entry whose code matches after the prefix, and lays
 * out one toggle per GM entry. Choosing a GM entry, which happens for the first one automatically,
 * copies its linked parts into two per-part schemes. Each part's texture list is then rebuilt from
 * that part's material group, and clicking a texture records it in the matching scheme. Awake
 * creates the schemes and finds the tables, so the furniture list must be assigned after Awake.
 * Callers read the combined result through GetGMFurnitureOperateScheme.
 */
using com.quavalia.fenmero;
using System;
using System.Collections.Generic;
using UnityEngine;
using ViewFrame;

public class GMCabinetContainer : MonoBehaviour
{
    #region Private Property
    private List<FurnitureItemModel> mGMFurnitureItemModelList = new List<FurnitureItemModel>();
    private UITable mGMBTextureTable;
    private UITable mGMKTextureTable;
    private UITable mGMFurnitureTable;
    private FurnitureOperateScheme mGMBFurnitureOperateScheme;
    private FurnitureOperateScheme mGMKFurnitureOperateScheme;
    /// <summary>
    /// Awake gives this scheme references to the GMB and GMK schemes, so writes made through those
    /// two fields show up in what GetGMFurnitureOperateScheme returns.
    /// </summary>
    private GMFurnitureOperateScheme mGMFurnitureOperateScheme;
    private FurnitureItemModel mGMBFurnitureItemModel;
    private FurnitureItemModel mGMKFurnitureItemModel;
    private UIToggle mGMCheckbox;
    /// <summary>
    /// Maps each "GM-" entry to the "GMK-" and "GMB-" parts whose code matches it after the prefix.
    /// It is rebuilt on every non-null assignment of FurnitureItemModelList.
    /// </summary>
    private Dictionary<FurnitureItemModel, List<FurnitureItemModel>> gmDict;
    private List<FurnitureItemModel> mFurnitureItemModelList;
    /// <summary>
    /// The "GM-" entries in source order; index 0 is the one selected by default.
    /// </summary>
    private List<FurnitureItemModel> mGmModelList;
    #endregion

    #region Public Property
    public List<FurnitureItemModel> FurnitureItemModelList
    {
        get
        {
            return mFurnitureItemModelList;
        }
        // Assigning runs the whole GM setup at once, and that setup uses the schemes and tables
        // filled in Awake. Assigning null skips the setup and leaves the earlier links and tables
        // in place.
        set
        {
            mFurnitureItemModelList = value;
            InitializeGMInfoList();
        }
    }

    public FurnitureOperateScheme FurnitureOperateScheme
    {
        get
        {
            return mGMBFurnitureOperateScheme;
        }
        // Replaces only this field. The GM scheme keeps the GMB scheme it was given in Awake,
        // while later GMB selections and texture clicks write to the new one.
        set
        {
            mGMBFurnitureOperateScheme = value;
        }
    }

    /// <summary>
    /// Copies the checkbox state into IsVisiable on each call, so the result reflects the toggle at
    /// the moment of the call. The checkbox is found in Awake.
    /// </summary>
    public GMFurnitureOperateScheme GetGMFurnitureOperateScheme()
    {
        mGMFurnitureOperateScheme.IsVisiable = mGMCheckbox.value;
        return mGMFurnitureOperateScheme;
    }
    #endregion

    #region MonoBehaviour Callback
    /// <summary>
    /// The schemes are created and linked before the tables are looked up. Both must exist before
    /// FurnitureItemModelList is assigned.
    /// </summary>
    void Awake()
    {
        mGMBFurnitureOperateScheme = new FurnitureOperateScheme();
        mGMKFurnitureOperateScheme = new FurnitureOperateScheme();
        mGMFurnitureOperateScheme = new GMFurnitureOperateScheme();
        mGMFurnitureOperateScheme.GMBFurnitureOperateScheme = mGMBFurnitureOperateScheme;
        mGMFurnitureOperateScheme.GMKFurnitureOperateScheme = mGMKFurnitureOperateScheme;
        InitializeContainerList();
        InitializeTextureContainerList();
    }

    void Start()
    {
    }
    #endregion

    #region Private Member Function
    /// <summary>
    /// Finds the GMK and GMB texture tables under "GMTextureContainer", the GM toggle table under
    /// "GMContainer", and the visibility checkbox. A container that is not found leaves its table
    /// field unset.
    /// </summary>
    private void InitializeContainerList()
    {
        GameObject GMTextureContainer = GameUtility.FindChild(this.transform, "GMTextureContainer");
        GameObject GMKTextureContainerObj = GameUtility.FindChild(GMTextureContainer.transform, "GMKTextureContainer");
        if (GMKTextureContainerObj != null)
        {
            mGMKTextureTable = GMKTextureContainerObj.GetComponentInChildren<UITable>();
        }
        GameObject GMBTextureContainerObj = GameUtility.FindChild(GMTextureContainer.transform, "GMBTextureContainer");
        if (GMBTextureContainerObj != null)
        {
            mGMBTextureTable = GMBTextureContainerObj.GetComponentInChildren<UITable>();
        }

        //GM布局柜
        GameObject GMContainerObj = GameUtility.FindChild(this.transform, "GMContainer");
        if (GMContainerObj != null)
        {
            mGMFurnitureTable = GMContainerObj.GetComponentInChildren<UITable>();
        }
        mGMCheckbox = GameUtility.FindChild(transform, "GMVisiableCheckbox").GetComponent<UIToggle>();
    }

    /// <summary>
    /// Runs after InitializeContainerList and searches directly under this object. A table found
    /// here replaces the one found there; a miss keeps the earlier one.
    /// </summary>
    private void InitializeTextureContainerList()
    {
        GameObject GMKTextureContainerObj = GameUtility.FindChild(this.transform, "GMKTextureContainer");
        if (GMKTextureContainerObj != null)
        {
            mGMKTextureTable = GMKTextureContainerObj.GetComponentInChildren<UITable>();
        }

        GameObject GMBTextureContainerObj = GameUtility.FindChild(this.transform, "GMBTextureContainer");
        if (GMBTextureContainerObj != null)
        {
            mGMBTextureTable = GMBTextureContainerObj.GetComponentInChildren<UITable>();
        }
    }

    /// <summary>
    /// 初始化GM柜子实例
    /// </summary>
    private void InitializeGMFurnitureItemPrefab(List<FurnitureItemModel> furnitureList)
    {
        // One instance of the GM item prefab is made per entry. Each gets the entry at its index
        // and the click handler. Index 0 is switched on so the UI agrees with the first entry,
        // which InitializeGMInfoList selects right after this call.
        int count = furnitureList.Count;
        string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.GMFurniturnItem];
        GameObject prefab = Resources.Load<GameObject>(path);
        Action<GameObject, int> onInitItem = (GameObject obj, int index) =>
        {
            GMFurnitureItemToggle item = obj.GetComponent<GMFurnitureItemToggle>();
            item.AreaType = PavingAreaType.GM;
            item.Furniture = furnitureList[index];
            item.OnMouseClick = this.OnGMFurnitureItemClick;
            if (index == 0)
            {
                item.ToggleValue = true;
            }
        };
        GameUtility.InstantiatePrefabList(count, mGMFurnitureTable.transform, prefab, onInitItem);
        // Asks the table to lay out the newly created children.
        mGMFurnitureTable.repositionNow = true;
    }

    /// <summary>
    /// GM柜子发生切换回调
    /// </summary>
    /// <param name="furniture"></param>
    private void OnGMFurnitureItemClick(FurnitureItemModel furniture)
    {
        // The GM selection is recorded first, even for an entry with no linked parts. In that case
        // the texture tables and part schemes keep what they held before.
        mGMFurnitureOperateScheme.GMFurnitureItemModel = furniture;
        if (gmDict.ContainsKey(furniture))
        {
            List<FurnitureItemModel> furnitureList = gmDict[furniture];
            // Both texture lists are cleared before the linked parts rebuild them. If a part kind
            // is absent from the link list, its table stays empty while its scheme still holds the
            // earlier part.
            GameUtility.DestroyList(mGMKTextureTable.GetChildList());
            GameUtility.DestroyList(mGMBTextureTable.GetChildList());
            // With several parts of one kind, each runs its setup in turn and the scheme keeps the
            // last one.
            foreach (FurnitureItemModel item in furnitureList)
            {
                if (item.code.StartsWith("GMB-"))
                {
                    mGMBFurnitureItemModel = item;
                    SetGMBFurnitureItem(mGMBFurnitureItemModel);
                }
                else if (item.code.StartsWith("GMK-"))
                {
                    mGMKFurnitureItemModel = item;
                    SetGMKFurnitureItem(mGMKFurnitureItemModel);
                }
            }
        }
    }

    /// <summary>
    /// GMK
    /// </summary>
    /// <param name="furniture"></param>
    private void SetGMKFurnitureItem(FurnitureItemModel furniture)
    {
        // Stores the part's type and model in the GMK scheme, then loads its textures.
        // TextureMaterial keeps any earlier pick until a texture item is clicked.
        mGMKFurnitureOperateScheme.FurnitureTypeItemModel = furniture.model_type;
        mGMKFurnitureOperateScheme.FurnitureItemModel = furniture;
        InitializeGMKTextureItemPrefab(furniture);
    }

    /// <summary>
    /// Only records the pick; the texture list is not rebuilt.
    /// </summary>
    private void OnGMKTextureItemClick(MaterialItemModel eventObj)
    {
        mGMKFurnitureOperateScheme.TextureMaterial = eventObj;

    }

    /// <summary>
    /// Mirrors SetGMKFurnitureItem for the GMB scheme and texture table.
    /// </summary>
    private void SetGMBFurnitureItem(FurnitureItemModel furniture)
    {
        mGMBFurnitureOperateScheme.FurnitureTypeItemModel = furniture.model_type;
        mGMBFurnitureOperateScheme.FurnitureItemModel = furniture;
        InitializeGMBTextureItemPrefab(furniture);
    }

    private void OnGMBTextureItemClick(MaterialItemModel eventObj)
    {
        mGMBFurnitureOperateScheme.TextureMaterial = eventObj;
    }
    /// <summary>
    /// 初始化GMK/GMB材质实例
    /// </summary>
    /// <param name="furniture"></param>
    private void InitializeGMKTextureItemPrefab(FurnitureItemModel furniture)
    {
        // Materials arrive through a callback, so the GMK table is filled only when ModelManager
        // answers. The entries are the texture-type materials of the part's group, and an empty
        // result creates no items.
        if (furniture != null)
        {
            GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType.TEXTURE, furniture, (List<MaterialItemModel> materialList) =>
            {
                int count = materialList.Count;
                string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.GMTextureItem];
                GameObject prefab = Resources.Load<GameObject>(path);
                Action<GameObject, int> onInitItem = (GameObject obj, int index) =>
                {
                    GMFurnitureTextureItemToggle item = obj.GetComponent<GMFurnitureTextureItemToggle>();
                    item.AreaType = PavingAreaType.GMK;
                    item.Material = materialList[index];
                    item.OnMouseClick = this.OnGMKTextureItemClick;
                };
                GameUtility.InstantiatePrefabList(count, mGMKTextureTable.transform, prefab, onInitItem);
                mGMKTextureTable.repositionNow = true;
            });
        }
        else
        {
            // A null part only clears the table; the GMK scheme keeps its values.
            GameUtility.DestroyList(mGMKTextureTable.GetChildList());
        }
    }

    /// <summary>
    /// Same flow as the GMK version, tagging items PavingAreaType.GMB and filling the GMB table.
    /// </summary>
    private void InitializeGMBTextureItemPrefab(FurnitureItemModel furniture)
    {
        if (furniture != null)
        {
            GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType.TEXTURE, furniture, (List<MaterialItemModel> materialList) =>
            {
                int count = materialList.Count;
                string path = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.GMTextureItem];
                GameObject prefab = Resources.Load<GameObject>(path);
                Action<GameObject, int> onInitItem = (GameObject obj, int index) =>
                {
                    GMFurnitureTextureItemToggle item = obj.GetComponent<GMFurnitureTextureItemToggle>();
                    item.AreaType = PavingAreaType.GMB;
                    item.Material = materialList[index];
                    item.OnMouseClick = this.OnGMBTextureItemClick;
                };
                GameUtility.InstantiatePrefabList(count, mGMBTextureTable.transform, prefab, onInitItem);
                mGMBTextureTable.repositionNow = true;
            });
        }
        else
        {
            GameUtility.DestroyList(mGMBTextureTable.GetChildList());
        }
    }

    /// <summary>
    /// 初始化GM信息
    /// </summary>
    private void InitializeGMInfoList()
    {
        // With a null list nothing is rebuilt, and gmDict and the tables keep their earlier
        // content.
        if (mFurnitureItemModelList != null)
        {
            // First pass collects the codes starting with "GM-". "GMK-" and "GMB-" codes do not
            // match, because their third character is not '-'.
            mGmModelList = new List<FurnitureItemModel>();
            foreach (FurnitureItemModel item in mFurnitureItemModelList)
            {
                if (item.code.StartsWith("GM-"))
                {
                    mGmModelList.Add(item);
                }
            }

            // Second pass example: for GM-100, GMK-100, GMB-100 and GMK-200 the dictionary becomes
            // {GM-100: [GMK-100, GMB-100]}. GMK-200 finds no GM entry and is dropped, and codes
            // with any other prefix leave c empty and are skipped.
            gmDict = new Dictionary<FurnitureItemModel, List<FurnitureItemModel>>();
            foreach (FurnitureItemModel item in mFurnitureItemModelList)
            {
                //找出GM中是不是包含对应GMK-XXX、GMB-XXX
                if (!item.code.StartsWith("GM-"))
                {
                    string c = string.Empty;
                    if (item.code.StartsWith("GMK-"))
                    {
                        // Only the prefix changes: "GMK-100" becomes "GM-100".
                        c = "GM-" + item.code.Substring(4);
                    }
                    else if (item.code.StartsWith("GMB-"))
                    {
                        // Same rule for "B": "GMB-01-B" becomes "GM-01-B".
                        c = "GM-" + item.code.Substring(4);
                    }
                    if (!string.IsNullOrEmpty(c))
                    {
                        // Every GM entry with an equal code receives the part, so duplicate GM
                        // codes each list it.
                        foreach (FurnitureItemModel gmModel in mGmModelList)
                        {
                            if (gmModel.code == c)
                            {
                                if (gmDict.ContainsKey(gmModel))
                                {
                                    List<FurnitureItemModel> gmkFurnitureList = gmDict[gmModel];
                                    gmkFurnitureList.Add(item);
                                }
                                else
                                {
                                    List<FurnitureItemModel> gmkFurnitureList = new List<FurnitureItemModel>();
                                    gmkFurnitureList.Add(item);
                                    gmDict[gmModel] = gmkFurnitureList;
                                }
                            }
                        }
                    }
                }
            }

            //如果有GM数据，初始化
            if (mGmModelList.Count > 0)
            {
                InitializeGMFurnitureItemPrefab(mGmModelList);
                FurnitureItemModel gmModel = mGmModelList[0];
                mGMFurnitureOperateScheme.GMFurnitureItemModel = gmModel;
                if (gmDict.ContainsKey(gmModel))
                {
                    List<FurnitureItemModel> furnitureList = gmDict[gmModel];
                    foreach (FurnitureItemModel item in furnitureList)
                    {
                        if (item.code.StartsWith("GMB-"))
                        {
                            mGMBFurnitureItemModel = item;
                            SetGMBFurnitureItem(mGMBFurnitureItemModel);
                        }
                        else if (item.code.StartsWith("GMK-"))
                        {
                            mGMKFurnitureItemModel = item;
                            SetGMKFurnitureItem(mGMKFurnitureItemModel);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fetches the material group of the furniture and keeps only the items whose type string
    /// equals the enum's integer value in decimal. A null list from ModelManager becomes an empty
    /// list, so callers always receive a non-null list.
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
                // Equals is called on each material's type, so that field must be non-null.
                return item.type.Equals(((int)type).ToString());
            }));
        });
    }
    #endregion
}
