/*
 * Boot object for the UI. On Start it survives scene loads, publishes its transform as the UI
 * root, and either auto-logs in from the saved login info or opens the login view, then warms up
 * shaders. Auto-login chooses an account login or a visitor try-login by the stored user type and
 * opens home on success.
 */
using UnityEngine;
using com.quavalia.fenmero;

public class ViewRoot : MonoBehaviour
{

    private void Start()
    {
        // Kept across scene loads so Global.UIRoot stays valid.
        DontDestroyOnLoad(this);
        Global.UIRoot = transform;

        if (LoginInfo.CanAutoLogin())
        {
            Global.AutoLogin = true;
            AutoLogin();
        }
        else
        {
            GotoLogin();
        }
        LoadShaderAB();
    }

    private void AutoLogin()
    {
        LoginInfo info = LoginInfo.Read();
        // The stored user type is compared with the enum name in lower case; any other value takes
        // the try-login path.
        if (info.CurUserType == UserType.USER.ToString().ToLower())
        {
            ModelManager.OnLogin(info.Account, info.Password, info.KeepPassword, tokenKV =>
            {
                if (tokenKV.Key)
                {
                    ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_Home);
                }
                else
                {
                    // On a failed login the saved login file is there (CanAutoLogin read it), so
                    // the alert shows and the login view opens.
                    if (LoginInfo.ExsitLoginFile())
                    {
                        DebugLog.Log("没有企业信息");
                        PopupsManager.ShowAlert("没有企业信息", "知道了", () =>
                        {
                            GotoLogin();
                        });
                    }

                }
            });
        }
        else
        {
            ModelManager.OnTryLogin(model =>
            {
                if (model != null)
                {
                    ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_Home);
                }
                else
                {
                    // If no login file exists, this callback opens neither an alert nor the login
                    // view.
                    if (LoginInfo.ExsitLoginFile())
                    {
                        DebugLog.Log("没有企业信息");
                        PopupsManager.ShowAlert("没有企业信息", "知道了", () =>
                        {
                            GotoLogin();
                        });
                    }

                }
            });
        }
    }

    private void GotoLogin()
    {
        // Global state is cleared before the login view opens.
        Global.Reset();
        ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_Login);
        DebugLog.Log("GotoLogin");
    }

    private void LoadShaderAB()
    {
        // Loaded from a Resources folder. WarmUp prepares the listed shader variants now instead
        // of on first use; a missing asset is only logged.
        ShaderVariantCollection svc = Resources.Load<ShaderVariantCollection>("ACShaderVariants");
        if (svc)
        {
            svc.WarmUp();//预热shader
            DebugLog.Log("LoadShaderAB 加载成功");
        }
        else
        {
            DebugLog.Log("LoadShaderAB 加载失败");
        }
    }
}
