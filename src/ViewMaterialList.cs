/*
 * Shows a Normal-type view that lists the furniture operation schemes read from RoomSceneInfo.
 * Start binds the background and commit widgets, both of which close the view, and finds the
 * UITable under MaterialsListContainer. It then builds one material item per scheme. A null or
 * empty scheme list still reaches InitializeMaterialList as an empty list, so the table is
 * repositioned with no new items.
 */
using UnityEngine;
using ViewFrame;
using com.quavalia.fenmero;
using System.Collections.Generic;

public class ViewMaterialList : BaseView 
{
    /// <summary>
    /// Assigned in InitViewOnAwake, so it refers to the most recently awakened materials view.
    /// </summary>
    public static ViewMaterialList Instance;

    ViewWidget mBtnCommit;

    ViewWidget mBlackBg;

    GameObject mTabContanier;

    GameObject mCabinetContainer;

    UITable mTable;

    TweenAlpha mViewAlphaTween;

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_MaterialsList;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();

        Instance = this;
    }

    void Start () 
    {
        InitializeViews();
        
        // RecodeView needs the mTable that InitializeViews finds, so the order of these two calls
        // matters.
        RecodeView();
	}

    public void InitializeViews()
    {
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }

        mBtnCommit = GetWidget("BtnCommit");
        if (mBtnCommit != null)
        {
            // The commit button shares the background's handler, so both only close this view by
            // its ID.
            mBtnCommit.OnMouseClick = OnBlackButtonClick;
        }

        Transform listContainer = GameUtility.FindChild(transform, "MaterialsListContainer").transform;
        if(listContainer != null)
        {
            mTable = listContainer.GetComponentInChildren<UITable>();
        }
    }

    private void OnBlackButtonClick(ViewWidget eventObj)
    {                    
        Singleton<ViewManager>.Instance.CloseView(ID);
    }

    private void RecodeView()
    {
        RoomSceneInfo roomSceneInfo = RoomSceneInfo.Read();
        if(roomSceneInfo.List != null && roomSceneInfo.List.Count > 0)
        {                   
            InitializeMaterialList(roomSceneInfo.List);            
        }else
        {
            InitializeMaterialList(new List<FurnitureOperateScheme>());
        }
    }

    private void InitializeMaterialList(List<FurnitureOperateScheme> list)
    {
        int count = list.Count;
        string materialListItemPath = ViewResourceDefine.ItemDir + ViewResourceDefine.itemPath[ItemID.MaterialItem];
        GameObject materialListItemObj = Resources.Load<GameObject>(materialListItemPath);
        // Each item gets the scheme at its own index. For 2 schemes, two items get list[0] and
        // list[1].
        GameUtility.InstantiatePrefabList(count, mTable.transform, materialListItemObj, (obj, index) =>
            {
                MaterialItem materialItem = obj.GetComponent<MaterialItem>();
                materialItem.FurnitureOperateScheme = list[index];
            });
        // Flagging a reposition makes NGUI lay out the newly added rows.
        mTable.repositionNow = true;
    }
}
