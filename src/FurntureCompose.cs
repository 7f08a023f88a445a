/*
 * Builds the panel where the user picks which unit furniture pieces fill a parent piece, and in
 * what order they are numbered. Setting ParentFurniture starts the work: unit models for the
 * parent are fetched, matched by code against the parent transform's child records, numbered from
 * 1, and shown in two tables. UnitNumDict (number to model) and mCheckedFurnitureList are shared
 * state: a toggle click rebuilds the list from the dictionary in key order, and GetCurUnitNumber
 * hands out the lowest free number. Submit passes the list to PavingManager only when its size
 * equals the parent's number, and cancel clears both collections.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quavalia.fenmero;
using ViewFrame;
using System;

public class FurntureCompose : BaseView
{

	public static FurntureCompose Instance;

    /// <summary>
    /// 选择家具Table
    /// </summary>
    UITable mFurnitureTable;
    /// <summary>
    /// 已经选择家具Table
    /// </summary>
    UITable mCheckedFurnitureTable;
    /// <summary>
    /// Commit, cancel and the black background are wired in InitializeViews, and cancel and
    /// background share one handler.
    /// </summary>
    ViewWidget mBtnCommit;
    ViewWidget mBtnCancel;
    ViewWidget mBlackBg;
    GameObject mSelectFurnitureContainer;
    GameObject mCheckedFurnitureContainer;
    /// <summary>
    /// 所选择的父对象
    /// </summary>
    FurnitureItemModel mCurParentFurnitureItemModel;
    /// <summary>
    /// 已经选择的家具列表
    /// </summary>
    private List<FurnitureItemModel> mCheckedFurnitureList = new List<FurnitureItemModel>();
    /// <summary>
    /// 所有单元家具号码字典
    /// </summary>
    private Dictionary<int, FurnitureItemModel> mUnitNumDict = new Dictionary<int, FurnitureItemModel>();
    /// <summary>
    /// 界面显隐曲线动画
    /// </summary>
    TweenAlpha mViewAlphaTween;
    /// <summary>
    /// 当前父家具Transform对象
    /// </summary>
    Transform mCurParentFurnitureTransform;
    /// <summary>
    /// 当前父家具Transform对象属性
    /// </summary>
    public Transform CurParentFurnitureTransform
    {
        get { return mCurParentFurnitureTransform; }
        set { mCurParentFurnitureTransform = value; }
    }
    /// <summary>
    /// 已经选择的家具列表属性
    /// </summary>
    public List<FurnitureItemModel> CheckedFurnitureList
    {
        get { return mCheckedFurnitureList; }
        set { mCheckedFurnitureList = value; }
    }
    /// <summary>
    /// 所选择的父对象属性
    /// </summary>
    public FurnitureItemModel ParentFurniture
    {
        get { return mCurParentFurnitureItemModel; }
        // Assigning the parent rebuilds the whole panel at once, so CurParentFurnitureTransform
        // must be set first; with a null transform the numbering step never runs.
        set
        {
            mCurParentFurnitureItemModel = value;
            InitializeFurniture();
        }
    }
    /// <summary>
    /// 所有单元家具号码字典属性
    /// </summary>
    public Dictionary<int, FurnitureItemModel> UnitNumDict
    {
        get { return mUnitNumDict; }
        set { mUnitNumDict = value; }
    }

	void Start()
	{
		InitializeViews();
	}

	protected override void SetViewID()
	{
		Type = ViewType.Normal;
		ID = ViewID.ViewID_FurnitureCompose;
	}

	protected override void InitViewOnAwake()
	{
		base.InitViewOnAwake();
		Instance = this;
	}

	/// <summary>
	/// Called from Start; each widget is wired only if found, and either table stays null when its
	/// container is missing.
	/// </summary>
	public void InitializeViews(){
		mBtnCommit = GetWidget("BtnCommit");
		if (mBtnCommit != null) {
			mBtnCommit.OnMouseClick = OnSubmitClick;
		}

		mBtnCancel = GetWidget("BtnCancel");
		if (mBtnCancel != null) {
			mBtnCancel.OnMouseClick = OnBlackButtonClick;
		}

		mBlackBg = GetWidget("BlackBg");
		if (mBlackBg != null) {
			mBlackBg.OnMouseClick = OnBlackButtonClick;
		}
		GameObject container = GameUtility.FindChild(transform, "Container");
		mSelectFurnitureContainer = GameUtility.FindChild(container.transform, "SelectFurnitureContainer");
		mCheckedFurnitureContainer = GameUtility.FindChild(container.transform, "CheckedFurnitureContainer");
		// The fade tween sits on a child named "ViewContainer", and SwitchTweeners plays it
		// forward or backward.
		mViewAlphaTween = GameUtility.FindChild(transform, "ViewContainer").GetComponent<TweenAlpha>();
		if (mSelectFurnitureContainer != null) {
			mFurnitureTable = mSelectFurnitureContainer.GetComponentInChildren<UITable>();
		}
		if (mCheckedFurnitureContainer != null) {
			mCheckedFurnitureTable = mCheckedFurnitureContainer.GetComponentInChildren<UITable>();
		}
	}

	/// <summary>
	/// Nothing happens without a parent model; otherwise the unit list arrives through a callback
	/// and is numbered against the scene records.
	/// </summary>
	private void InitializeFurniture() {
        if (mCurParentFurnitureItemModel != null) 
        {
            ModelManager.GetFurnitureListByParentFurnitureAndFurnitureType(FurnitureType.UNIT, mCurParentFurnitureItemModel, (List<FurnitureItemModel> furnitureList) => 
            {
                // A missing list builds an empty table and numbers nothing.
                if (furnitureList == null) {
                    InitializeFurnitureItemPrefab(new List<FurnitureItemModel>());
                    return;
                }
                // The record callback runs synchronously inside GetFurnitureAllUnitFurniture, so
                // the list is filled by the time the tables are built below.
                GetFurnitureAllUnitFurniture(true, (List<FurnitureRecordScheme> result) => 
                {
                    //计算单元家具号
                    UnitNumDict.Clear();
                    mCheckedFurnitureList.Clear();
                    int unitNum = 1;
                    // Numbers follow record order, not model order: records named A, B, C and
                    // models coded C and A give A number 1 and C number 2. Only the first model
                    // with a matching code is taken per record.
                    foreach (var r in result)
                    {
                        foreach (var f in furnitureList)
                        {
                            if (r.transform.name == f.code) 
                            { 
                                f.IsAllowMove = r.IsAllowMove;
                                f.UnitNumber = unitNum;
                                f.UnitIndex = unitNum;
                                // The numbering starts afresh each time the panel is filled,
                                // so Dictionary.Add meets no key twice.
                                UnitNumDict.Add(unitNum, f);
                                mCheckedFurnitureList.Add(f);
                                unitNum++;
                                break;
                            }
                        }
                    }
                });
				// Both tables are built from the same numbered list, so the select table shows
				// only matched units, not every unit model fetched.
				InitializeFurnitureItemPrefab(mCheckedFurnitureList);
				InitializeCheckedFurnitureItemPrefab(mCheckedFurnitureList);
            });
        }
    }

    /// <summary>
    /// Clears the old item objects, then creates one toggle per model from the resource prefab;
    /// repositionNow makes the UITable lay out the new children.
    /// </summary>
    private void InitializeFurnitureItemPrefab(List<FurnitureItemModel> furnitureList) 
    {
		GameUtility.DestroyList(mFurnitureTable.GetChildList());

        int count = furnitureList.Count;
        string abPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.UnitFurnitureItem];
        GameObject prefab = Resources.Load<GameObject>(abPath);
		GameUtility.InstantiatePrefabList(count, mFurnitureTable.transform, prefab, (GameObject obj, int index) => 
        {
			UnitFurnitureItemToggle item = obj.GetComponent<UnitFurnitureItemToggle>();
			item.Furniture = furnitureList[index];
            item.OnMouseClick = OnCheckedFurnitureToggleClick;
        }, null);
        mFurnitureTable.repositionNow = true;
        mFurnitureTable.enabled = true;
    }

    /// <summary>
    /// Rebuilds the checked list from UnitNumDict in ascending key order and renumbers UnitIndex
    /// without gaps. Keys 1, 3 and 5 give UnitIndex 1, 2 and 3, while UnitNumber keeps the
    /// dictionary key.
    /// </summary>
    private void OnCheckedFurnitureToggleClick(FurnitureItemModel eventObj) 
    {
        if (eventObj != null) 
        {
            //排序
            List<KeyValuePair<int, FurnitureItemModel>> UnitNumList = new List<KeyValuePair<int, FurnitureItemModel>>(UnitNumDict);
            UnitNumList.Sort(delegate(KeyValuePair<int, FurnitureItemModel> s1, KeyValuePair<int, FurnitureItemModel> s2) 
            {
                return s1.Key.CompareTo(s2.Key);
            });
            DebugLog.Log("=========");
            //写入新的单元格列表
            mCheckedFurnitureList.Clear();
            int i = 1;
            foreach (var k in UnitNumList)
            {
                DebugLog.Log(k.Key + "   " + k.Value.model_name);
                k.Value.UnitIndex = i;
                mCheckedFurnitureList.Add(k.Value);
                i++;
            }

            InitializeCheckedFurnitureItemPrefab(mCheckedFurnitureList);
        }
    }

    /// <summary>
    /// Same rebuild as the select table, but with the checked-item prefab and no click handler.
    /// </summary>
    private void InitializeCheckedFurnitureItemPrefab(List<FurnitureItemModel> furnitureList) 
    {
        GameUtility.DestroyList(mCheckedFurnitureTable.GetChildList());

        int count = furnitureList.Count;
        string abPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.CheckedFurnitureItem];
        GameObject prefab = Resources.Load<GameObject>(abPath);
		GameUtility.InstantiatePrefabList(count, mCheckedFurnitureTable.transform, prefab, (GameObject obj, int index) => 
        {
			CheckedFurnitureItemToggle item = obj.GetComponent<CheckedFurnitureItemToggle>();
			item.Furniture = furnitureList[index];
        }, null);
        mCheckedFurnitureTable.repositionNow = true;
        mCheckedFurnitureTable.enabled = true;
    }

    /// <summary>
    /// isActive true gathers only the child records that are shown.
    /// </summary>
    private void GetFurnitureAllUnitFurniture(bool isActive, Action<List<FurnitureRecordScheme>> callback) 
    {
        if (mCurParentFurnitureTransform != null)
        {
            List <FurnitureRecordScheme> furnitureRecordSchemeList = GetFurnitureRecordSchemeList(isActive);
            //这里为了计算数量和序号 因为有套组家具
            if (furnitureRecordSchemeList != null)
            {
                //初次选择单元格 无默认排序 返回默认列表
                if (!ViewFurnitureSettingSelect.Instance.mUnitFurnitureSortStatusDict.ContainsKey(mCurParentFurnitureItemModel.code))
                {
                    List<FurnitureRecordScheme> list = new List<FurnitureRecordScheme>();
                    int count = 0;
                    foreach (FurnitureRecordScheme s in furnitureRecordSchemeList)
                    {
                        // Activation uses activeSelf here, while the isActive filter used
                        // activeInHierarchy.
                        s.Activation = s.gameObject.activeSelf;
                        if (s.IsGroup) 
                        { 
                        }
                        // Int32.Parse throws if maximum is not an integer string.
                        if (s.Activation && Int32.Parse(mCurParentFurnitureItemModel.model_type.maximum) > count)
                        {
                            count++;
                            s.UnitNumber = count;
                        }
                        else 
                        {
                            s.UnitNumber = -1;    
                        }
                        list.Add(s);
                    }
                    if (callback != null)
                    {
                        callback(list);
                    }
                }
                else 
                { 
                    //已排序过的 按序号排序
                    furnitureRecordSchemeList.Sort((FurnitureRecordScheme leftItem, FurnitureRecordScheme rightItem) => {
                        return leftItem.UnitNumber.CompareTo(rightItem.UnitNumber);
                    });
                    if (callback != null)
                    {
                        callback(furnitureRecordSchemeList);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other overload, this one collects every FurnitureRecordScheme under the parent,
    /// including inactive ones and the parent's own component, and ignores sort status.
    /// </summary>
    private void GetFurnitureAllUnitFurniture(Action<List<FurnitureRecordScheme>> callback) 
    {
        if (mCurParentFurnitureTransform != null) 
        {
            List<FurnitureRecordScheme> furnitureRecordSchemeList = new List<FurnitureRecordScheme>(mCurParentFurnitureTransform.GetComponentsInChildren<FurnitureRecordScheme>(true));
            callback(furnitureRecordSchemeList);
        }
    }

    /// <summary>
    /// 只获取子节点
    /// </summary>
    /// <param name="isActive">true:只获取激活状态的</param>
    /// <returns></returns>
    private List<FurnitureRecordScheme> GetFurnitureRecordSchemeList(Boolean isActive)
    {
        // With isActive true, a child inside a hidden ancestor is also skipped, because
        // activeInHierarchy is checked.
        List<FurnitureRecordScheme> list = new List<FurnitureRecordScheme>();
        List<FurnitureRecordScheme> childs = GameUtility.GetChildCollection<FurnitureRecordScheme>(mCurParentFurnitureTransform);
        foreach (var item in childs)
        {
            if (isActive && !item.transform.gameObject.activeInHierarchy)
            {
                continue;
            }
            list.Add(item);
        }
        return list;
    }

    public void SwitchTweeners(bool isForward)
    {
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
    /// <summary>
    /// Fades this panel out and clears the numbering and checked list, so the next fill starts
    /// empty, then fades the settings-select panel back in. The argument is unused, so null is
    /// accepted.
    /// </summary>
    private void OnBlackButtonClick(ViewWidget eventObj) 
    {
        SwitchTweeners(false);
        UnitNumDict.Clear();
        mCheckedFurnitureList.Clear();
        ViewFurnitureSettingSelect.Instance.SwitchTweeners(true);
    }

    /// <summary>
    /// 获取当前单元格的可用编号数
    /// </summary>
    /// <returns></returns>
    public int GetCurUnitNumber() {
        //当前父对象能选择的单元格数量
        int maximum = Int32.Parse(mCurParentFurnitureItemModel.model_type.maximum);
        // Returns the lowest number from 1 to maximum that has no entry yet. With a maximum of 4
        // and keys 1, 2 and 4, it returns 3.
        for (int i = 0; i < maximum; i++)
        {
            if (!UnitNumDict.ContainsKey(i + 1))
            {
                DebugLog.Log("====  GetCurUnitNumber = " + (i+1));
                return i + 1;
            }
        }

        // When every number is taken, a toast shows the limit and -1 is returned.
        PopupsManager.ShowToastShortTime(String.Format("最多可以选择 {0}个 家具柜,谢谢！", maximum));
        return -1;
    }
    private void OnSubmitClick(ViewWidget eventObj) 
    {
        //获取当前父对象能选择的单元格数量
        int number = mCurParentFurnitureItemModel.number;
        //获取已选择的数量
        int currentCheckedCount = CheckedFurnitureList.Count;
		// Submit needs an exact match: with a number of 3 and two checked, a toast asks for one
		// more. The list goes to PavingManager in its current order, and the panel closes through
		// the cancel path after sorting finishes.
		if (number == currentCheckedCount)
        {
            Singleton<PavingManager>.Instance.SortFurniture(mCurParentFurnitureItemModel, CurParentFurnitureTransform, CheckedFurnitureList, () => 
            {
                OnBlackButtonClick(null);
            });
        }
        else 
        {
            PopupsManager.ShowToastShortTime(String.Format("请再选择 {0}个 家具柜,谢谢！", number - currentCheckedCount));
        }
    }
}
