/*
 * User center popup that shows the saved account and the app version. It closes on a backdrop or
 * close tap, opens the edit-password view, runs an update check from the version row, and logs out
 * to the login view.
 */
using UnityEngine;
using ViewFrame;
using com.quavalia.fenmero;

public class ViewUserCenter : BaseView
{
    /// <summary>
    /// Set when the view wakes; the last instance to wake overwrites it.
    /// </summary>
    public static ViewUserCenter Instance;
    private ViewWidget mBlackBg;
    private ViewWidget mBtnClose;
    private ViewWidget mBtnLogout;
    private ViewWidget mEditPwdInput;
    private ViewWidget mMobileLabel;
    private ViewWidget mVersionContainer;
    private ViewWidget mVersionLabel;

    protected override void SetViewID()
    {
        ID = ViewID.ViewID_UserCenter;
        Type = ViewType.Normal;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();
        Instance = this;
    }

    private void Start()
    {
        InitializeViews();
    }

    public void InitializeViews()
    {
        // The account shown comes from the saved login info, read once when the view starts.
        LoginInfo info = LoginInfo.Read();
        mMobileLabel = GetWidget("MobileLabel");
        if (mMobileLabel != null)
        {
            mMobileLabel.GetComponent<UILabel>().text = info.Account;
        }
        mBlackBg = GetWidget("BlackBg");
        if (mBlackBg != null)
        {
            mBlackBg.OnMouseClick = OnBlackButtonClick;
        }
        mBtnClose = GetWidget("BtnClose");
        if (mBtnClose != null)
        {
            // The close button uses the same handler as the backdrop, so both simply close this
            // view.
            mBtnClose.OnMouseClick = OnBlackButtonClick;
        }
        mBtnLogout = GetWidget("BtnLogout");
        if (mBtnLogout != null)
        {
            mBtnLogout.OnMouseClick = OnBtnLogoutClick;
        }
        mEditPwdInput = GetWidget("EditPwdContainer");
        if (mEditPwdInput != null)
        {
            mEditPwdInput.OnMouseClick = OnEditPwdInputClick;
        }

        mVersionLabel = GetWidget("VersionLabel");
        if (mVersionLabel != null)
        {
            // Shows the application version after a "v " prefix.
            mVersionLabel.GetComponent<UILabel>().text = "v " + Application.version;
        }

        mVersionContainer = GetWidget("VersionContainer");
        if (mVersionContainer != null)
        {
            mVersionContainer.OnMouseClick = OnVersionClick;
        }
    }

    private void OnBlackButtonClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CloseView(this.ID);
    }

    private void OnEditPwdInputClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CreateView(ViewID.ViewID_EditPwd);
    }

    private void OnVersionClick(ViewWidget eventObj)
    {
        PopupsManager.ShowLoading("正在访问服务器...");
        // The loading popup is closed in the callback, once the check finishes.
        ModelManager.OnCheckUpdate(() =>
        {
            PopupsManager.CloseLoading();
        });
    }

    private void OnBtnLogoutClick(ViewWidget eventObj)
    {
        ModelManager.OnLogout(() =>
        {

            // Runs after logout completes. The login view opens first, then this view and any home
            // view close, so some view stays on screen during the switch.
            ViewManager.Instance.CreateView(ViewID.ViewID_Login);
            ViewManager.Instance.CloseView(this.ID);
            if (ViewManager.Instance.IsExistViewDic(ViewID.ViewID_Home))
            {
                ViewManager.Instance.CloseView(ViewID.ViewID_Home);
            }
        });
    }
}
