using UnityEngine;

/// <summary>
/// The fields are static rather than const, apart from kYes and kNo, so they can be changed at
/// runtime.
/// </summary>
public class Constants
{
    public const int kYes = 1;
    public const int kNo = 0;
    /// <summary>
    /// 摄像机贴图目录
    /// </summary>
    public static string sCameraTarget = "Camera.Target/Skybox";
    /// <summary>
    /// 天空盒目录
    /// </summary>
    public static string sSkybox = "Skybox";

    /// <summary>
    /// This is put in front of base64 JPEG data to form a data URI.
    /// </summary>
    public static string sBase64Prefix = "data:image/jpg;base64,";
    /// <summary>
    /// 默认铺贴方式
    /// </summary>
    public static string sDefaultPaveMethodCode = "QD000";
    /// <summary>
    /// 默认的素材平铺值
    /// </summary>
    public static float sDefaultTilingSize = 800f;
    /// <summary>
    /// 应用场景
    /// </summary>
    public static class AddUse
    {
        /// <summary>
        /// The numbers are not in declaration order (scene 0, pave 1, product 2). Compare by value.
        /// </summary>
        public static int sAddUseScene = 0;
        public static int sAddUseProduct = 2;
        public static int sAddUsePave = 1;
    }
    /// <summary>
    /// 皮肤主题
    /// </summary>
    public static class Theme
    {
        /// <summary>
        /// default
        /// </summary>
        public static string sDefault = "default";
        /// <summary>
        /// 黑色皮肤
        /// </summary>
        public static string sBlack = "black";
        /// <summary>
        /// 蓝色皮肤
        /// </summary>
        public static string sNavy = "navy";
    }
}
