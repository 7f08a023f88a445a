/*
 * Holds static state for the app's UI: the splash screen object, the UI root and its three window
 * roots, a default thumbnail, and a few flags. The window roots and the thumbnail are looked up on
 * first read and then cached. UIRoot must be assigned before any window root is read, because each
 * lookup searches UIRoot's children. Reset clears the splash reference and the flags but keeps the
 * cached roots.
 */
using com.quavalia.fenmero;
using UnityEngine;

public class Global
{
    /// <summary>
    /// 启动屏
    /// </summary>
    public static GameObject Splash;

    /// <summary>
    /// 根界面
    /// </summary>
    public static Transform UIRoot;

    /// <summary>
    /// 自动登陆
    /// </summary>
    public static bool AutoLogin = false;

    #region UIRoot子节点
    /// <summary>
    /// 固定窗口节点
    /// </summary>
    private static Transform _fixedWindowRoot;
    public static Transform FixedWindowRoot
    {
        get
        {
            // Unity's == null is also true for a destroyed Transform, so a root destroyed with its
            // scene is searched for again under UIRoot rather than returned stale.
            if (_fixedWindowRoot == null)
            {
                _fixedWindowRoot = GameUtility.FindChild(UIRoot, "FixedWindowRoot").transform;
            }
            return _fixedWindowRoot;
        }
    }

    /// <summary>
    /// 标准窗口节点
    /// </summary>
    private static Transform _normalWindowRoot;
    public static Transform NormalWindowRoot
    {
        get
        {
            if (_normalWindowRoot == null)
            {
                _normalWindowRoot = GameUtility.FindChild(UIRoot, "NormalWindowRoot").transform;
            }
            return _normalWindowRoot;
        }
    }

    /// <summary>
    /// 弹出窗口节点
    /// </summary>
    private static Transform _popUpWindowRoot;
    public static Transform PopUpWindowRoot
    {
        get
        {
            if (_popUpWindowRoot == null)
            {
                _popUpWindowRoot = GameUtility.FindChild(UIRoot, "PopUpWindowRoot").transform;
            }
            return _popUpWindowRoot;
        }

    }
    #endregion

    /// <summary>
    /// 默认缩略图
    /// </summary>
    private static Texture2D _thumbnail;
    public static Texture2D Thumbnail
    {
        get
        {
            if (_thumbnail == null)
            {
                // Resources.Load gives null when the asset is missing, so in that case every read
                // tries the load again.
                _thumbnail = Resources.Load<Texture2D>("Default/DefaultThumbnail");
            }
            return _thumbnail;
        }
    }

    private static float light_intensity;

    /// <summary>
    /// 销毁启动屏
    /// </summary>
    public static void DestorySplash()
    {
        GameUtility.SaveDestory(Splash);
        // Clearing the field stops later code from reaching the destroyed splash object through
        // it.
        Splash = null;
    }
    /// <summary>
    /// 重置
    /// </summary>
    public static void Reset()
    {
        // The cached window roots and thumbnail are left as they are; only the splash reference
        // and the two flags go back to their start values.
        Splash = null;
        AutoLogin = false;
        IsShowTutorial = true;
    }

    /// <summary>
    /// 是否加载游客页面信息,默认为true
    /// </summary>
    public static bool IsShowTutorial = true;
}
