/*
 * Registration screen for a mobile account. It binds its buttons and inputs in Start, requests an
 * SMS verification code for the entered number, and submits the number, password, code and, for a
 * visitor, the device ID to ModelManager.OnRegister. The code request and the submit both check
 * the number against the same pattern before any network call. A successful code request starts a
 * 60-second coroutine that disables and greys the get-code button while counting down on its
 * label. After registration, or from the login button, the view drops the home view, logs a
 * visitor out first, and replaces itself with the login view.
 */
using com.quavalia.fenmero;
using UnityEngine;
using ViewFrame;
using System.Text.RegularExpressions;
using System.Collections;

public class ViewRegister : BaseView
{
    /// <summary>
    /// Set in InitViewOnAwake so other code can reach the live view; the last instance to wake
    /// overwrites it.
    /// </summary>
    public static ViewRegister Instance;
    private ViewWidget mBtnComeback;
    private ViewWidget mBtnLogin;
    private UIInput mMobileInput;
    private UIInput mVCodeInput;
    private UIInput mPasswordInput;
    private UIInput mComfirmPasswordInput;
    private ViewWidget mBtnReg;
    private ViewWidget mBtnGetVCode;
    private ViewWidget mUserAgreement;
    private UILabel mVcodeLabel;
    /// <summary>
    /// Seconds elapsed in the current countdown. It is reset to 0 when the count reaches zero, so
    /// the next run starts again from SECOND.
    /// </summary>
    private int mCurrentSecond;
    /// <summary>
    /// Keeps the loop in StartVCodeTime running; it is cleared when the count reaches zero.
    /// </summary>
    private bool mVcodeStatus;
    /// <summary>
    /// Countdown length in seconds, and the first value shown on the get-code label.
    /// </summary>
    private int SECOND = 60;

    protected override void SetViewID()
    {
        ID = ViewID.ViewID_Reg;
        Type = ViewType.Fixed;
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
        mBtnComeback = GetWidget("BtnComeback");
        if (mBtnComeback != null)
        {
            mBtnComeback.OnMouseClick += OnComebackClick;
        }

        mBtnLogin = GetWidget("BtnLogin");
        if (mBtnLogin != null)
        {
            mBtnLogin.OnMouseClick += OnLoginClick;
        }

        // The login shortcut is shown only to a visitor, which matches OnLoginClick: that handler
        // switches views only for a visitor.
        if (LoginInfo.VisitorStatus())
        {
            mBtnLogin.gameObject.SetActive(true);
        }
        else
        {
            mBtnLogin.gameObject.SetActive(false);
        }

        //Find UIInput
        mComfirmPasswordInput = GameUtility.FindChild<UIInput>(transform, "ComfirmPasswordInput");
        mPasswordInput = GameUtility.FindChild<UIInput>(transform, "PasswordInput");
        mVCodeInput = GameUtility.FindChild<UIInput>(transform, "VCodeInput");
        mMobileInput = GameUtility.FindChild<UIInput>(transform, "MobileInput");


        //Get Vcode
        mBtnGetVCode = GetWidget("BtnGetVCode");
        if (mBtnGetVCode != null)
        {
            mVcodeLabel = mBtnGetVCode.GetComponentInChildren<UILabel>();
        }
        if (mBtnGetVCode != null)
        {
            mBtnGetVCode.OnMouseClick = OnGetVCode;
        }

        // Reg
        mBtnReg = GetWidget("BtnReg");
        if (mBtnReg != null)
        {
            mBtnReg.OnMouseClick = OnRegClick;
        }

        mUserAgreement = GetWidget("UserAgreement");
        if (mUserAgreement != null)
        {
            mUserAgreement.OnMouseClick = OnUserAgreement;
        }


    }

    public void OnGetVCode(ViewWidget eventObj)
    {
        string mobileStr = mMobileInput.value;
        // The number must be 11 digits: a three-digit prefix matched by the alternatives, then
        // eight digits. For example 13812345678 matches as 138 followed by 12345678, while
        // 15412345678 fails because 154 is outside the allowed 15 prefixes.
        Regex mobileRegex = new Regex(@"^((13[0-9])|(14[5|7])|(15([0-3]|[5-9]))|(18[0,5-9]))\d{8}$");
        if (!mobileRegex.IsMatch(mobileStr) || mobileStr.Length != 11)
        {
            PopupsManager.ShowAlert("手机号码有误，请重新输入", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }
        PopupsManager.ShowLoading("努力加载中...");
        // The code type is the enum name in lower case. A null model means the request failed and
        // no countdown starts.
        ModelManager.GetIdentifyingCode(mobileStr, IdentifyingCodeType.REGISTER.ToString().ToLower(), delegate(IdentifyingCodeItemModel itemModel)
        {
            PopupsManager.CloseLoading();
            if (itemModel != null)
            {
                PopupsManager.ShowToastShortTime("获取成功，系统正在发送验证码，请稍后!");
                // The countdown starts only on success, so the button stays usable after a failed
                // request.
                CoroutineManager.Excute(StartVCodeTime());
            }
            else
            {
                PopupsManager.ShowToastShortTime("获取失败！");
            }
        });
    }

    /// <summary>
    /// 使用协议
    /// </summary>
    /// <param name="eventObj"></param>
    public void OnUserAgreement(ViewWidget eventObj)
    {
        NativeManager.OpenURL(AppConfig.kUserAgreementUrl);
    }

    public void OnRegClick(ViewWidget eventObj)
    {
        string comfirmPwd = mComfirmPasswordInput.value;
        string pwd = mPasswordInput.value;
        string mobile = mMobileInput.value;
        string vcode = mVCodeInput.value;

        // Same pattern as OnGetVCode, checked again so that a number edited after requesting the
        // code is still validated.
        Regex mobileRegex = new Regex(@"^((13[0-9])|(14[5|7])|(15([0-3]|[5-9]))|(18[0,5-9]))\d{8}$");
        if (!mobileRegex.IsMatch(mobile) || mobile.Length != 11)
        {
            PopupsManager.ShowAlert("手机号码有误，请重新输入", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }

        Regex pwdRegex = new Regex("^[A-Za-z0-9]+$");
        // The password must be letters and digits only and 7 to 15 characters long, because
        // lengths of 6 or less and 16 or more are rejected. For example abc1234 (7 characters)
        // passes and abc123 (6) fails.
        if (!pwdRegex.IsMatch(pwd) || pwd.Length <= 6 || pwd.Length >= 16)
        {
            PopupsManager.ShowAlert("密码有误,请重新输入", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }

        // The checks run in a fixed order and stop at the first failure, so only one alert shows
        // at a time; the network test comes after all local input checks except the code.
        if (!pwd.Equals(comfirmPwd))
        {
            PopupsManager.ShowAlert("密码不一致,请重新输入", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }
        if (!NetworkUtility.HasNetworkConnection)
        {
            PopupsManager.ShowAlert("需要联网使用，请先连接网络！", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }

        if (string.IsNullOrEmpty(vcode))
        {
            PopupsManager.ShowAlert("请输入验证码", "知道了", () =>
            {
                PopupsManager.Close();
            });
            return;
        }


        PopupsManager.ShowLoading("努力加载中...");
        // Only a visitor sends the device ID as preUUID; otherwise an empty string is sent.
        string preUUID = string.Empty;
        if (LoginInfo.VisitorStatus())
        {
            preUUID = SystemInfoUtility.DeviceID;
        }

        ModelManager.OnRegister(mobile, pwd, vcode, preUUID, delegate(UserItemModel userItem)
        {
            PopupsManager.CloseLoading();
            // On a null result only the loading popup closes. Navigation waits until the user
            // confirms the success alert.
            if (userItem != null)
            {
                PopupsManager.ShowAlert("注册成功", "前往登录", () =>
                {
                    PopupsManager.Close();
                    OnRegSuccess();
                });
            }
        });

    }

    /// <summary>
    /// Home is closed first. A visitor session is logged out before the switch, and the view change
    /// runs inside the logout callback so it happens only after logout completes.
    /// </summary>
    private void OnRegSuccess()
    {
        if (ViewManager.Instance.IsExistViewDic(ViewID.ViewID_Home))
        {
            ViewManager.Instance.CloseView(ViewID.ViewID_Home);
        }
        if (LoginInfo.VisitorStatus())
        {
            ModelManager.OnLogout(delegate()
            {
                ViewManager.Instance.CloseView(this.ID);
                ViewManager.Instance.CreateView(ViewID.ViewID_Login);
            });
        }
        else
        {
            ViewManager.Instance.CloseView(this.ID);
            ViewManager.Instance.CreateView(ViewID.ViewID_Login);
        }
    }

    public void OnComebackClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CloseView(this.ID);
    }

    /// <summary>
    /// Same switch as OnRegSuccess, but for a non-visitor only the home view is closed and this
    /// view stays open.
    /// </summary>
    public void OnLoginClick(ViewWidget eventObj)
    {
        if (ViewManager.Instance.IsExistViewDic(ViewID.ViewID_Home))
        {
            ViewManager.Instance.CloseView(ViewID.ViewID_Home);
        }
        if (LoginInfo.VisitorStatus())
        {
            ModelManager.OnLogout(delegate()
            {
                ViewManager.Instance.CloseView(this.ID);
                ViewManager.Instance.CreateView(ViewID.ViewID_Login);
            });
        }
    }

    private void Update()
    {
      
    }

    /// <summary>
    /// Disables the button's collider to block taps and greys the button, then ticks once a second.
    /// With SECOND at 60 the label reads 60, 59, … 0. At 0 it re-enables the collider, restores the
    /// yellow colour and puts back the get-code caption.
    /// </summary>
    IEnumerator StartVCodeTime()
    {
        mVcodeLabel.text = SECOND + " 秒";
        mBtnGetVCode.GetComponent<BoxCollider>().enabled = false;
        mBtnGetVCode.GetComponent<UIButton>().defaultColor = new Color32(204, 204, 204, 255);
        mVcodeStatus = true;
        while (mVcodeStatus)
        {
            yield return new WaitForSeconds(1f);
            mCurrentSecond++;
            int current = SECOND - mCurrentSecond;
            mVcodeLabel.text = current + " 秒";
            if (current <= 0)
            {
                mVcodeStatus = false;
                mCurrentSecond = 0;
                mBtnGetVCode.GetComponent<BoxCollider>().enabled = true;
                mBtnGetVCode.GetComponent<UIButton>().defaultColor = new Color32(254, 209, 1, 255);
                mVcodeLabel.text = "获取验证码";
            }
        }
    }
}
