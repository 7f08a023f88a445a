using UnityEngine;
using System;
namespace com.quavalia.fenmero
{
		/// <summary>
		/// The furniture operate scheme.
		/// 家具的操作方案，就是记录了每个家具的分类，名字，所用材质等等
		/// 用来保存用户的操作模型
		/// </summary>
		public class FurnitureOperateScheme
		{
				private FurnitureTypeItemModel mFurnitureTypeItemModel;
				private FurnitureItemModel mFurnitureItemModel;
				private MaterialItemModel mTextureMaterial;
				private MaterialItemModel mColorMaterial;
				private bool mIsShowSoft = false;
				/// <summary>
				/// Defaults are soft not shown and visible.
				/// </summary>
				private bool mIsVisiable = true;
				//是否显示 用于关联的正反面类型不一样，显示和隐藏的处理
		public FurnitureOperateScheme ()
				{
				
				}
		
		/// <summary>
		/// Leaves IsVisiable at its default of true.
		/// </summary>
		public FurnitureOperateScheme (
				FurnitureTypeItemModel mFurnitureType, FurnitureItemModel mFurnitureItemModel,
						MaterialItemModel mTexture, MaterialItemModel mColor, bool isShowSoft)
				{
						this.mFurnitureTypeItemModel = mFurnitureType;
						this.mFurnitureItemModel = mFurnitureItemModel;
						this.mTextureMaterial = mTexture;
						this.mColorMaterial = mColor;
						this.mIsShowSoft = isShowSoft;
				}
				/// <summary>
				/// Gets or sets the type of the furniture.
				/// </summary>
				/// <value>The type of the furniture.</value>
				public FurnitureTypeItemModel FurnitureTypeItemModel {
						get {
								return mFurnitureTypeItemModel;
						}
						set {
								mFurnitureTypeItemModel = value;
						}
				}
		
			/// <summary>
			/// Gets or sets the furniture item model.
			/// </summary>
			/// <value>The furniture item model.</value>
		public FurnitureItemModel FurnitureItemModel {
				get {
						return mFurnitureItemModel;
				}
				set {
						mFurnitureItemModel = value;
				}
		}
			/// <summary>
			/// Gets or sets the texture material.
			/// </summary>
			/// <value>The texture material.</value>
			public MaterialItemModel TextureMaterial {
					get {
							return mTextureMaterial;
					}
					set {
							mTextureMaterial = value;
					}
			}
			/// <summary>
			/// Gets or sets the color material.
			/// </summary>
			/// <value>The color material.</value>
			public MaterialItemModel ColorMaterial {
					get {
							return mColorMaterial;
					}
					set {
							mColorMaterial = value;
					}
			}
			/// <summary>
			/// Gets or sets a value indicating whether this instance is show soft.
			/// </summary>
			/// <value><c>true</c> if this instance is show soft; otherwise, <c>false</c>.</value>
			public bool IsShowSoft {
					get {
							return mIsShowSoft;
					}
					set {
							mIsShowSoft = value;
					}
			}
			/// <summary>
			/// Gets or sets a value indicating whether this instance is visiable.
			/// </summary>
			/// <value><c>true</c> if this instance is visiable; otherwise, <c>false</c>.</value>
			public bool IsVisiable {
					get {
							return mIsVisiable;
					}
					set {
							mIsVisiable = value;
					}
			}
		
			/// <summary>
			/// To the string.
			/// </summary>
			/// <returns>The string.</returns>
			public override string ToString ()
			{
					return "mFurnitureType = " + mFurnitureTypeItemModel + "\n mFurnitureItemModel = " + mFurnitureItemModel + "\n mTextureMaterial = "
				+ mTextureMaterial + "\n mColorMaterial = " + mColorMaterial;
			}
		
			/// <summary>
			/// Reports thumbnail, tint and size to callback. A null callback is allowed and is
			/// simply skipped.
			/// </summary>
			public void GetTextureInfo (Action<TextureInfo> callback)
			{
					// No furniture picked, so callback gets null instead of a TextureInfo.
					if (mFurnitureItemModel == null) {
							if (callback != null) {
									callback (null);
							}
							return;
					}
				
					// Null or empty size strings fall back to 800. Non-numeric text makes
					// float.Parse throw before any callback runs.
					float h = 800;
					if (!string.IsNullOrEmpty (mFurnitureItemModel.height)) {
							h = float.Parse (mFurnitureItemModel.height);
					}
					float w = 800;
					if (!string.IsNullOrEmpty (mFurnitureItemModel.width)) {
							w = float.Parse (mFurnitureItemModel.width);
					}
					if (mTextureMaterial != null) {
							// Callback fires only when GetThumbnail hands back a texture. The
							// white tint leaves that texture's colours unchanged.
							mTextureMaterial.GetThumbnail ((Texture2D tex) => {
									if (callback != null) {
											callback (new TextureInfo (tex, Color.white, w, h)); 
									}
							});
					} else if (callback != null) {
							// No texture material means no image and a black tint. ColorMaterial
							// is not consulted here.
							callback (new TextureInfo (null, Color.black, w, h));
					}
			}
		}
}
