/*
 * Drives the fixed login screen: Start binds click handlers to the named widgets, and each handler
 * either opens another account view or sends credentials or a trial request to ModelManager. Both
 * login paths first show a loading popup and close it in the callback before looking at the
 * result. On success they open the Home view and then close this view through ViewManager using
 * its own ID; on failure they only show a toast. Instance is assigned in InitViewOnAwake so other
 * scripts, such as the login root, can reach this view.
 */
using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;

public class ViewLogin : BaseView
{
    /// <summary>
    /// Set in InitViewOnAwake, so it refers to the most recently awakened login view.
    /// </summary>
    public static ViewLogin Instance;

    ViewWidget mUserInput;

    ViewWidget mPwdInput;

    ViewWidget mLoginBtn;

    ViewWidget mRegUser;

    ViewWidget mForgetPwd;

    ViewWidget mTryLogin;

    /// <summary>
    /// ViewManager identifies this view by ViewID_Login, and CloseView(this.ID) in the handlers
    /// relies on this value.
    /// </summary>
    protected override void SetViewID()
    {
        ID = ViewID.ViewID_Login;
        Type = ViewType.Fixed;
    }

    protected override void InitViewOnAwake()
    {
        base.InitViewOnAwake();

        Instance = this;
    }

    // Use this for initialization
	void Start () {
        InitializeViews();
	}

    /// <summary>
    /// Each button is null-checked before its handler is bound, so a missing widget leaves that
    /// button inert instead of throwing; the two input widgets are only read later, on login.
    /// </summary>
    public void InitializeViews()
    {
        mUserInput = GetWidget("UserInput");

        mPwdInput = GetWidget("PwdInput");

        mLoginBtn = GetWidget("LoginBtn");
        if(mLoginBtn != null)
        {
            mLoginBtn.OnMouseClick = OnLoginBtnClick;
        }       

        mRegUser = GetWidget("RegUser");
        if (mRegUser != null)
        {
            mRegUser.OnMouseClick = OnRegBtnClick;
        }

        mForgetPwd = GetWidget("ForgetPwd");
        if (mForgetPwd != null)
        {
            mForgetPwd.OnMouseClick = OnForgetPwdBtnClick;
        }

        mTryLogin = GetWidget("TryBtn");
        if(mTryLogin != null)
        {
            mTryLogin.OnMouseClick = OnTryLoginClick;
        }
    }

    public void OnRegBtnClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Reg);
    }

    public void OnTryLoginClick(ViewWidget eventObj)
    {
        PopupsManager.ShowLoading("努力加载中...");
        // A null result means the trial login failed; the loading popup is closed in both
        // branches.
        ModelManager.OnTryLogin((userItemInfo) =>
        {
            PopupsManager.CloseLoading();

            if (userItemInfo != null)
            {
                PopupsManager.ShowToastShortTime("试用用户登录成功!");
                Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Home);
                // Home is created before this view closes itself, so some view is always present.
                Singleton<ViewManager>.Instance.CloseView(this.ID);
            }
            else
            {
                PopupsManager.ShowToastShortTime("试用用户登录失败!");
            }
        });
    }

    public void OnForgetPwdBtnClick(ViewWidget eventObj)
    {
        Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_ForgetPwd);
    }

    public void OnLoginBtnClick(ViewWidget eventObj)
    {    
        // Requires both input widgets to have been found in InitializeViews, since they are
        // dereferenced here without a check.
        UIInput userInput = mUserInput.gameObject.GetComponent<UIInput>();
        UIInput pwdInput = mPwdInput.gameObject.GetComponent<UIInput>();
        string user = userInput.value;
        // An empty phone number stops the flow at once, so the password is not checked until a
        // phone number is entered. The alert's button only closes the popup.
        if (string.IsNullOrEmpty(user))
        {
            PopupsManager.ShowAlert("请输入手机号码，", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }

        string pwd = pwdInput.value;
        if (string.IsNullOrEmpty(pwd))
        {
            PopupsManager.ShowAlert("请输入密码，", "知道了", () =>
            {
                PopupsManager.Close();       
            });
            return;
        }        

        PopupsManager.ShowLoading("努力加载中...");

        // Only the Key of the returned pair is inspected, as the success flag.
        ModelManager.OnLogin(user, pwd, true, (tokenKV) =>
        {   
            PopupsManager.CloseLoading();
          
            if (tokenKV.Key)
            {
                PopupsManager.ShowToastShortTime("登录成功!");    
                Singleton<ViewManager>.Instance.CreateView(ViewID.ViewID_Home);    
                Singleton<ViewManager>.Instance.CloseView(this.ID);                                         
            }
            else
            {
                PopupsManager.ShowToastShortTime("登录失败!");
            }
        });
    }
}
