/*
 * A fixed popup that shows one furniture item's model name and its depth, width and height. Start
 * looks up the label and button widgets; assigning Furniture afterwards fills the labels. The
 * cancel button and the dark background both close the view by its ID.
 */
using System;
using UnityEngine;
using com.quavalia.fenmero;

public class ViewFixedFurnitureSelect : ViewFrame.BaseView {

	public static ViewFixedFurnitureSelect Instance = null;

	private ViewFrame.ViewWidget mBtnCommit;
	private ViewFrame.ViewWidget mBtnCancel;
	private ViewFrame.ViewWidget mLabelSize;
	private ViewFrame.ViewWidget mLabelCabinet;
	private ViewFrame.ViewWidget mBlackBg;
	private FurnitureItemModel mCurFurniture;

	/// <summary>
	/// Holds the furniture the popup describes; setting it fills the name and size labels, so assign
	/// it after Start has found them. InitializeFurniture does nothing while this is null.
	/// </summary>
	public FurnitureItemModel Furniture
	{
		get{ return mCurFurniture; }
		set{ mCurFurniture = value; InitializeFurniture(); }
	}

	protected override void SetViewID () {
		Type = ViewFrame.ViewType.Fixed;
		ID = ViewFrame.ViewID.ViewID_FixedFurnitureSelect;
	}

	protected override void InitViewOnAwake()
	{
		base.InitViewOnAwake();
		Instance = this;
	}

	void Start () {
		InitializeViews ();
	}

	public void    InitializeViews()
	{
		mBtnCommit = GetWidget ("BtnCommit");
		if (mBtnCommit != null) {

		}

		mBtnCancel= GetWidget ("BtnCancel");
		if (mBtnCancel != null) {
			// Cancel and the background share one handler, so tapping outside the panel dismisses
			// it just like Cancel.
			mBtnCancel.OnMouseClick = OnBlackButtonClick;
		}

		mBlackBg= GetWidget ("BlackBg");
		if (mBlackBg != null) {
			mBlackBg.OnMouseClick = OnBlackButtonClick;
		}

		mLabelCabinet= GetWidget ("LabelCabinet");
		mLabelSize= GetWidget ("LabelSize");

	}

	private void InitializeFurniture()
	{
		if (mCurFurniture != null) {

			// The labels are read through their UILabel components, so LabelCabinet and LabelSize
			// must be found by InitializeViews before Furniture is set.
			UILabel label = mLabelCabinet.GetComponent<UILabel> ();
			label.text = mCurFurniture.model_name;
			UILabel labelSize = mLabelSize.GetComponent<UILabel> ();
			// With depth 600, width 450 and height 800, this reads "深 600mm x 宽 450mm x 高 800mm"
			// after the size prefix. The values are written as stored, with no unit conversion.
			labelSize.text = string.Format ("尺寸: 深 {0}mm x 宽 {1}mm x 高 {2}mm ", mCurFurniture.depth, mCurFurniture.width, mCurFurniture.height);
		}
	}

	private void OnBlackButtonClick(ViewFrame.ViewWidget eventObj)
	{
		ViewFrame.ViewManager.Instance.CloseView (ID);
	}
}
