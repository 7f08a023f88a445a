/*
 * Builds a cabinet panel's two NGUI tables: one item per furniture model in FurnitureItemModelList
 * and, for the selected furniture, one item per texture material fetched for it from ModelManager.
 * Start creates a FurnitureOperateScheme and fills the furniture table, and the first furniture
 * item is selected automatically, which fills the texture table. Furniture and texture clicks
 * write the chosen models into that shared scheme. The list and FurnitureTypeItemModel must be set
 * before Start runs, and ResetContainer empties both tables.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quavalia.fenmero;
using ViewFrame;
using System;

public class CabinetContainer : MonoBehaviour 
{
	private int mNumberRecord;
	public int NumberRecord { get { return mNumberRecord; } set { mNumberRecord = value; } }

	private UITable mUnitFurnitureTable;
	private UITable mTextureTable;

	public CabinetContainerType mCabinetContainerType;

	/// <summary>
	/// Created in Start, so any scheme assigned through the property before then is replaced.
	/// </summary>
	private FurnitureOperateScheme mFurnitureOperateScheme;

	private List<FurnitureItemModel> mFurnitureItemModelList;

	private FurnitureTypeItemModel mCurFurnitureType;

	public FurnitureTypeItemModel FurnitureTypeItemModel { get { return mCurFurnitureType; } set { mCurFurnitureType = value; } }

	public CabinetContainerType CabinetContainerType { get { return mCabinetContainerType; } set { mCabinetContainerType = value; } }

	public FurnitureOperateScheme FurnitureOperateScheme { get { return mFurnitureOperateScheme; } set { mFurnitureOperateScheme = value; } }

	public List<FurnitureItemModel> FurnitureItemModelList { get { return mFurnitureItemModelList; } set { mFurnitureItemModelList = value; } }

	private void Awake () 
	{
	
	}

	private void Start () 
	{
		mFurnitureOperateScheme = new FurnitureOperateScheme();
		// Copies the type as it is at Start; later changes to FurnitureTypeItemModel don't reach
		// the scheme.
		mFurnitureOperateScheme.FurnitureTypeItemModel = mCurFurnitureType;

		InitializeFurnitureItemList();

		InitializeTextureList();
	}

	private void InitializeFurnitureItemList()
	{
		GameObject go = GameUtility.FindChild(transform,"UnitCabinetContainer");
		if(go != null)
		{
			mUnitFurnitureTable = go.GetComponentInChildren<UITable>();
		}

		// A null list builds no items instead of failing.
		if(mFurnitureItemModelList == null)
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
		GameObject go = GameUtility.FindChild(transform,"TextureContainer");
		if(go != null)
		{
			mTextureTable = go.GetComponentInChildren<UITable>();
		}
	}

	private void InitializeFurnitureItemPrefab(List<FurnitureItemModel> furnitureList)
	{
		int numberRecord = furnitureList.Count;
	
		// The resource path is ItemDir plus the item prefab name, e.g.
		// "Items/PrefabFurnitureItem".
		string prefabPath = ViewResourceDefine.ItemDir+ViewResourceDefine.itemPath[ItemID.FurnitureItem];
		GameObject prefabObj = Resources.Load<GameObject>(prefabPath);
		GameUtility.InstantiatePrefabList(numberRecord,mUnitFurnitureTable.transform,prefabObj,delegate(GameObject obj,int index){
			FurnitureItemToggle toggle = obj.GetComponent<FurnitureItemToggle>();
		
			toggle.Furniture = furnitureList[index];
			toggle.CabinetContainer = this;
			toggle.OnMouseClick = OnFurnitureItemToggleClick;
			// Selecting index 0 and calling the click handler makes the first furniture current in
			// the scheme and loads its textures without a user click.
			if(index == 0)
			{
				toggle.ToggleValue = true;
				OnFurnitureItemToggleClick(toggle.Furniture);
			}
			
		},null);

		// Tells the NGUI table to lay out the newly added children.
		mUnitFurnitureTable.repositionNow = true;
		mUnitFurnitureTable.enabled = true;
	}

	private void OnFurnitureItemToggleClick(FurnitureItemModel furniture)
	{
		mFurnitureOperateScheme.FurnitureItemModel = furniture;
	
		InitializeTextureItemPrefab(furniture);
	}

	private void InitializeTextureItemPrefab(FurnitureItemModel furniture)
	{
		if(furniture != null)
		{
			GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType.TEXTURE,furniture,delegate(List<MaterialItemModel> materialList){
				int numberRecord = materialList.Count;
			
				string prefabPath = ViewResourceDefine.ItemDir+ViewResourceDefine.itemPath[ItemID.FurnitureTextureItem];
				GameObject prefabObj = Resources.Load<GameObject>(prefabPath);
				// Skips building when the furniture has no texture materials or the texture table
				// wasn't found.
				if(numberRecord != 0 && mTextureTable != null)
				{
					GameUtility.InstantiatePrefabList(numberRecord,mTextureTable.transform,prefabObj,delegate(GameObject obj,int index){
						FurnitureTextureItemToggle textureToggle = obj.GetComponent<FurnitureTextureItemToggle>();
						textureToggle.Material = materialList[index];
						textureToggle.OnMouseClick = OnTextureItemClick;
					},null);

					mTextureTable.repositionNow = true;
					mTextureTable.enabled = true;
				}
			
			});
		}
		else
		{
			// With no furniture, the existing texture items are cleared instead.
			GameUtility.DestroyList(mTextureTable.GetChildList());
		}
	}

	private void OnTextureItemClick(MaterialItemModel eventObj)
	{
		mFurnitureOperateScheme.TextureMaterial = eventObj;
	}

	private void GetMaterialItemModelListByTypeAndMaterialGroupId(MaterialType type,FurnitureItemModel furniture,Action<List<MaterialItemModel>> callback)
	{
		ModelManager.GetMaterialItemModelListByGroupId(furniture.material_group_id,delegate(List<MaterialItemModel> materialList){
			// A null result becomes an empty list, so the callback always receives a list.
			if(materialList == null)
			{
				callback(new List<MaterialItemModel>());
				return;
			}

			// Keeps materials whose type string equals the enum's integer value as text; e.g. an
			// enum value of 2 keeps items whose type is "2".
			callback(materialList.FindAll(delegate(MaterialItemModel item) {
				return item.type.Equals(((int)type).ToString());
			}));
		});
	}

	public void ResetContainer()
	{
		GameUtility.DestroyList(mUnitFurnitureTable.GetChildList());
		GameUtility.DestroyList(mTextureTable.GetChildList());
	}
}
