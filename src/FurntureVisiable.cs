/*
 * Shows a toggle for each unit piece under a parent that can be shown or hidden.
 * LoadingFurnitureVisiable stores the parent transform and model, then fetches the parent's unit
 * models, keeps those whose code matches a child record, and turns the matching records into
 * toggles. Group records are replaced by their own child records before filtering. Submit and
 * cancel both fade this panel out and fade the settings-select panel back in.
 */
using UnityEngine;
using com.quavalia.fenmero;
using ViewFrame;
using System.Collections.Generic;
using System;

public class FurntureVisiable : BaseView
{

	public static FurntureVisiable Instance;
	ViewWidget mBtnCommit;
	ViewWidget mBtnCancel;
	ViewWidget mBlackBg;
	UITable mVisiableTable;
	TweenAlpha mViewAlphaTween;
	GameObject mFurntureVisiable;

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
	FurntureCompose mFurntureCompose;
	public FurntureCompose FurntureCompose
	{
		get { return mFurntureCompose; }
		set { mFurntureCompose = value; }
	}
	/// <summary>
	/// 已经选择的家具列表
	/// </summary>
	private List<FurnitureItemModel> mCheckedFurnitureList = new List<FurnitureItemModel>();

	void Start()
	{
		InitializeViews();
	}

	protected override void SetViewID()
	{
		Type = ViewType.Normal;
		ID = ViewID.ViewID_FurnitureVisiable;
	}

	protected override void InitViewOnAwake()
	{
		base.InitViewOnAwake();
		Instance = this;
	}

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
		// The first UITable found under the panel holds the toggles.
		mVisiableTable = transform.GetComponentInChildren<UITable>();
		GameObject viewContainer = GameUtility.FindChild(transform, "ViewContainer");
		mViewAlphaTween = viewContainer.GetComponent<TweenAlpha>();
	}

    /// <summary>
    /// 所选择的父对象
    /// </summary>
    FurnitureItemModel mCurParentFurnitureItemModel;
    /// <summary>
    /// Unlike the compose panel, setting the parent here triggers no rebuild;
    /// LoadingFurnitureVisiable calls InitializeFurnitureVisiable itself.
    /// </summary>
    public FurnitureItemModel ParentFurniture
    {
        get { return mCurParentFurnitureItemModel; }
        set
        {
            mCurParentFurnitureItemModel = value;
        }
    }

    public void LoadingFurnitureVisiable(Transform curParentFurnitureTransform, FurnitureItemModel curParentFurnitureItemModel) {
        CurParentFurnitureTransform = curParentFurnitureTransform;
        ParentFurniture = curParentFurnitureItemModel;
		
		InitializeFurnitureVisiable();
    }

    /// <summary>
    /// Keeps only single, non-group UNIT records that are not ATTACHED and have IsAllowVisiable
    /// set.
    /// </summary>
    public void InitializeFurnitureVisiable() {
        GetFurnitureAllUnitFurniture((List<FurnitureRecordScheme> result) => 
        {
			List<FurnitureRecordScheme> list = new List<FurnitureRecordScheme>();

			foreach (var item in result)
			{
				if(item.IsGroup == false && item.FurnitureType == FurnitureType.UNIT && item.FurnitureComposeType != FurnitureComposeType.ATTACHED && item.IsAllowVisiable){
					list.Add(item);
				}
			}

			InitializeVisiableFurnitureItemPrefab(list);
        });
    }

    /// <summary>
    /// Nothing is returned when the parent transform or parent model is null. A record's code falls
    /// back to its transform name when empty. A matching group record adds its children instead of
    /// itself, and the result follows the order of the model list.
    /// </summary>
    private void GetFurnitureAllUnitFurniture(Action<List<FurnitureRecordScheme>> callback)
    {
        if (mCurParentFurnitureTransform != null)
        {
			List<FurnitureRecordScheme> list = new List<FurnitureRecordScheme>();
			GetFurnitureList((List<FurnitureItemModel> furnitureList) => {
				List<FurnitureRecordScheme> tempList = GameUtility.GetChildCollection<FurnitureRecordScheme>(mCurParentFurnitureTransform);
				foreach (var f in furnitureList)
				{
					foreach (var t in tempList)
					{
						string t_code = string.IsNullOrEmpty(t.code) ? t.transform.name : t.code;
						if(f.code == t_code){
							if(t.IsGroup){
								list.AddRange(GameUtility.GetChildCollection<FurnitureRecordScheme>(t.transform));
							}else{
								list.Add(t);
							}
						}
					}
				}
				callback(list);
			});
        }
    }

	/// <summary>
	/// Models are listed in child-record order, taking the first model whose code equals each
	/// record's name. Inactive records count as well, because isActive is false.
	/// </summary>
	private void GetFurnitureList(Action<List<FurnitureItemModel> > callback){
		if (mCurParentFurnitureItemModel != null) 
        {
            ModelManager.GetFurnitureListByParentFurnitureAndFurnitureType(FurnitureType.UNIT, mCurParentFurnitureItemModel, (List<FurnitureItemModel> furnitureList) => 
            {
				List<FurnitureItemModel> list = new List<FurnitureItemModel>();
				// A missing list lists no unit.
				if (furnitureList == null) {
					callback(list);
					return;
				}
				List<FurnitureRecordScheme> furnitureRecordSchemeList = GetFurnitureRecordSchemeList(false);
                foreach (var f in furnitureRecordSchemeList)
                {
                    foreach (var t in furnitureList)
                    {
                        if (f.transform.name == t.code) 
                        {
                            list.Add(t);
                            break;
                        }
                    }
                }
                callback(list);
            });
        }
	}
	
    private List<FurnitureRecordScheme> GetFurnitureRecordSchemeList(Boolean isActive)
    {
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

	/// <summary>
	/// Creates one toggle per record from the prefab and hands each its record; repositionNow asks
	/// the UITable to lay them out.
	/// </summary>
	private void InitializeVisiableFurnitureItemPrefab(List<FurnitureRecordScheme> list) 
    {
		int count = list.Count;
		string abPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.VisiableFurnitureItem];
		GameObject prefab = Resources.Load<GameObject>(abPath);
		GameUtility.InstantiatePrefabList(count, mVisiableTable.transform, prefab, (GameObject obj, int index) => 
		{
			VisiableFurnitureItemToggle item = obj.GetComponent<VisiableFurnitureItemToggle>();
			item.FurnitureRecordScheme = list[index];
			}, null);
			mVisiableTable.repositionNow = true;
			mVisiableTable.enabled = true;
    }
   
    private void OnBlackButtonClick(ViewWidget eventObj) 
    {
        SwitchTweeners(false);
        ViewFurnitureSettingSelect.Instance.SwitchTweeners(true);
    }

    /// <summary>
    /// Confirming does the same as cancelling: it only closes this panel.
    /// </summary>
    private void OnSubmitClick(ViewWidget eventObj) 
    {
        OnBlackButtonClick(null);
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

}
