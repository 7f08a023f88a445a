using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;

/// <summary>
/// 装修 局部家具选择. Created hidden by ViewMain and shown by a furniture hotspot; for now it keeps
/// the furniture it is shown for and fades in and out.
/// </summary>
public class ViewLocalFurnitureSettingSelect : BaseView
{
    /// <summary>
    /// Set in InitViewOnAwake and used by the furniture hotspots to open this panel.
    /// </summary>
    public static ViewLocalFurnitureSettingSelect Instance;

    //视图动画
    private TweenAlpha mViewAlphaTween;

    private Transform mFurnitureTransform;
    public Transform CurFurnitureTransform
    {
        get { return mFurnitureTransform; }
        set { mFurnitureTransform = value; }
    }

    private FurnitureItemModel mCurParentFurnitureItemModel;
    public FurnitureItemModel ParentFurniture
    {
        get { return mCurParentFurnitureItemModel; }
        set { mCurParentFurnitureItemModel = value; }
    }

    protected override void SetViewID()
    {
        Type = ViewType.Normal;
        ID = ViewID.ViewID_LocalFurnitureSettingSelect;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();
        Instance = this;
    }

    private void Start()
    {
        GameObject viewContainer = GameUtility.FindChild(transform, "ViewContainer");
        if (viewContainer != null)
        {
            mViewAlphaTween = viewContainer.GetComponent<TweenAlpha>();
        }
    }

    /// <summary>
    /// 切换tween插件组
    /// </summary>
    /// <param name="isForward"></param>
    public void SwitchTweeners(bool isForward)
    {
        // Forward fades the view in and reverse fades it out. Nothing happens if no tween was
        // found.
        if (mViewAlphaTween != null)
        {
            if (isForward)
            {
                mViewAlphaTween.PlayForward();
            }
            else
            {
                mViewAlphaTween.PlayReverse();
            }
        }
    }
}
