/*
 * A component that saves a copy of the renderer's starting material in Awake. Reset puts back a
 * fresh copy of it, clears the furniture model and unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
namespace com.quavalia.fenmero
{
	/// <summary>
	/// 每个铺地铺装区域的方案，包括生成时间等信息
	/// </summary>
	//每个铺地铺装区域的方案，包括生成时间等信息
	public class PavingAreaScheme : MonoBehaviour
	{
		//############################重置信息保存#####################
		private Material mOrignalMat;
		private Renderer mRenderer;
		
		private List<MaterialItemModel> mMaterialItemModelList;
		
		private FurnitureItemModel mFurnitureItemModel;
		void Awake ()
		{
			mRenderer = GetComponent<Renderer> ();
			if (null != mRenderer) {
				// The material is copied so that later changes to the shared material do not alter
				// the saved original.
				mOrignalMat = new Material (mRenderer.sharedMaterial);
			}
			Set (null);
		}
		
		/// <summary>
		/// With null, the model is cleared but the material list keeps its earlier value, since the
		/// list is only assigned for a non-null model.
		/// </summary>
		public void Set (FurnitureItemModel furniture)
		{
			mFurnitureItemModel = furniture;
			if (mFurnitureItemModel != null) {
				mMaterialItemModelList = mFurnitureItemModel.material;
			} 
		}
		
		public void Reset ()
		{
			if (null != mRenderer) {
				
				// A new copy is given each time, so the saved original is never handed out for
				// direct editing.
				mRenderer.sharedMaterial = new Material (mOrignalMat);
			}
			
			Set (null);
			
			// This runs after the material is replaced, so the material that was just dropped can
			// be unloaded.
			Resources.UnloadUnusedAssets ();
		}
	}
}
