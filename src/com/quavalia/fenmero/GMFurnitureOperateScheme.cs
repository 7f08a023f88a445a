using UnityEngine;
namespace com.quavalia.fenmero
{
	/// <summary>
	/// GM furniture operate scheme.
	/// 关联家具的操作方案
	/// </summary>
public class GMFurnitureOperateScheme
{
		/// <summary>
		/// Two operate schemes plus a shared item model. All three start null until assigned.
		/// </summary>
		private FurnitureOperateScheme mGMKFurnitureOperateScheme;
		private FurnitureOperateScheme mGMBFurnitureOperateScheme;
		private FurnitureItemModel mGMFurnitureItemModel;
		/// <summary>
		/// Independent of the IsVisiable flags inside either scheme. Changing one leaves the others
		/// as they were.
		/// </summary>
		private bool mIsVisiable = true;

		/// <summary>
		/// Gets or sets the furniture item model.
		/// </summary>
		/// <value>The furniture item model.</value>
		public FurnitureItemModel GMFurnitureItemModel {
				get {
						return mGMFurnitureItemModel;
				}
				set {
						mGMFurnitureItemModel = value;
				}
		}

		/// <summary>
		/// Gets or sets the GM furniture type.
		/// </summary>
		/// <value>The GM furniture type.</value>
		public FurnitureOperateScheme GMBFurnitureOperateScheme {
				get {
						return mGMBFurnitureOperateScheme;
				}
				set {
						mGMBFurnitureOperateScheme = value;
				}
		}

		/// <summary>
		/// Gets or sets the GM furniture type item model.
		/// </summary>
		/// <value>The GM furniture type item model.</value>
		public FurnitureOperateScheme GMKFurnitureOperateScheme {
				get {
						return mGMKFurnitureOperateScheme;
				}
				set {
						mGMKFurnitureOperateScheme = value;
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
}
}
