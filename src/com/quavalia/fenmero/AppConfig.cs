/*
 * Holds static configuration and runs start-up. The static constructor runs once per process, on
 * the first use of any AppConfig member. It reads server addresses from environment variables with
 * coded defaults, turns off vsync and targets 60 FPS, and creates the touch input object. It also
 * brings the app's managers into being, sets the resolution and starts crash reporting; when a
 * network is present, it requests the interface list and an update check. The directory properties
 * build a cache tree under Application.persistentDataPath and create each folder when it is read;
 * the other properties are shared flags and references that any code can read or set.
 */
using Lean;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.quavalia.fenmero
{
    /// <summary>
    /// Holds only static members, so nothing in it needs an instance.
    /// </summary>
    public sealed class AppConfig
    {
        /// <summary>
        /// A static readonly field can only be set by an initializer or the static constructor, and
        /// neither sets this one, so it holds false and DebugLog.EnableLog below is switched off.
        /// </summary>
        public static readonly bool kIsEnableTest;
        /// <summary>
        /// Set once in the static constructor from APP_MASTER_SERVER_IP or its coded default; being
        /// readonly, it cannot change afterwards.
        /// </summary>
        public static readonly string MASTER_SERVER_IP;
        //应用程序和内部程序交流的接口
        public static readonly string kInterfaceURL;
        /// <summary>
        /// Has its own variable, APP_INTERFACE_URL_TEST, so the test and live addresses can be
        /// pointed apart even though their coded defaults are the same string.
        /// </summary>
        public static readonly string kInterfaceURLTest;
        public static readonly string kUserAgreementUrl;
        /// <summary>
        /// The build codes get fixed values in the static constructor and, unlike the addresses,
        /// cannot be overridden from the environment.
        /// </summary>
        public static readonly int kAndroidBuildCode;
        public static readonly int kiOSBuildCode;

        /// <summary>
        /// bugly的AppID for ios
        /// </summary>
        private const string BuglyAppIDForiOS = "BUGLY_APP_ID_IOS";
        /// <summary>
        /// bugly的AppID for android
        /// </summary>
        private const string BuglyAppIDForAndroid = "BUGLY_APP_ID_ANDROID";


        #region Static Properties
        /// <summary>
        /// 上层配置目录  
        /// </summary>
        public static string SaveDirectory
        {
            get
            {
                // Every read goes to the file system: the path is rebuilt, checked and created if
                // missing, so each read costs at least a Directory.Exists call. With a persistent
                // path P the result is P + "/", and each folder below appends its name with a
                // trailing slash, for example P/Data/Server/.
                string directory = Application.persistentDataPath + "/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 最终安装包的保存目录
        /// </summary>
        public static string DownloadDirectory
        {
            get
            {
                // Mobile builds keep installers under persistent data. Desktop builds use the
                // user's Desktop.
                string directory = string.Empty;
                // Application.isMobilePlatform is true on Android and iOS players, so only those
                // use the Install folder.
                if (Application.isMobilePlatform)
                {
                    directory = SaveDirectory + "Install/";
                }
                else
                {
                    // Adds the trailing slash the other properties have, so a file name can be
                    // appended directly.
                    directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)+"/";

                }
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 数据缓存目录
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                // Reading SaveDirectory first runs its getter, so the parent folder is checked
                // before the child; every nested property below chains the same way.
                string directory = SaveDirectory + "Data/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 服务器推送的数据缓存目录
        /// </summary>
        public static string ServerDataDirectory
        {
            get
            {
                string directory = DataDirectory + "Server/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 服务器推送的数据缓存目录
        /// </summary>
        public static string ServerPanoramaDataDirectory
        {
            get
            {
                // Appends two levels at once, giving the same path as ServerDataDirectory +
                // "Panorama/". Directory.CreateDirectory makes any missing intermediate folder, so
                // Server/ need not exist yet.
                string directory = DataDirectory + "Server/Panorama/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 客户端生成的数据缓存目录
        /// </summary>
        public static string ClientDataDirectory
        {
            get
            {
                string directory = DataDirectory + "Client/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 客户端修改布置的场景数据缓存目录
        /// </summary>
        public static string ClientRoomSceneDataDirectory
        {
            get
            {
                // Resolves to ClientDataDirectory + "RoomScene/", that is
                // P/Data/Client/RoomScene/, creating both levels if needed.
                string directory = DataDirectory + "Client/RoomScene/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }


        public static string AssetDirectory
        {
            get
            {
                string directory = SaveDirectory + "Asset/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载缓存的房间模型箱子的目录
        /// </summary>
        public static string RoomAssetDirectory
        {
            get
            {
                string directory = AssetDirectory + "Room/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string FurnitureAssetDirectory
        {
            get
            {
                string directory = AssetDirectory + "Furniture/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载缓存的铺贴模型箱子的目录
        /// </summary>
        public static string PaveAssetDirectory
        {
            get
            {
                string directory = AssetDirectory + "Pave/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 下载缓存的铺贴掩模的目录
        /// </summary>
        public static string PaveMaskAssetDirectory
        {
            get
            {
                // Three getters run in turn (Asset, Pave, Mask), each checking its own level, and
                // the result is P/Asset/Pave/Mask/.
                string directory = PaveAssetDirectory + "Mask/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载服务端图片的目录
        /// </summary>
        public static string ImageDirectory
        {
            get
            {
                string directory = SaveDirectory + "Image/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 产品商品一级目录下载服务端图片的目录
        /// </summary>
        public static string ProductImageDirectory
        {
            get
            {
                string directory = ImageDirectory + "Product/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 家装商品二级目录下载服务端的图片目录
        /// </summary>
        public static string FurnitureImageDirectory
        {
            get
            {
                string directory = ImageDirectory + "Furniture/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        public static string FurnitureThumbnailImageDirectory
        {
            get
            {
                // Resolves four levels deep, to P/Image/Furniture/Thumbnail/; the FurnitureType
                // and Texture folders below sit beside it under the same parent.
                string directory = FurnitureImageDirectory + "Thumbnail/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        public static string FurnitureTypeImageDirectory
        {
            get
            {
                string directory = FurnitureImageDirectory + "FurnitureType/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        public static string FurnitureTextureImageDirectory
        {
            get
            {
                string directory = FurnitureImageDirectory + "Texture/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 家装商品图像背包二级目录下载服务端的图片目录
        /// </summary>
        public static string ProductCaseImageDirectory
        {
            get
            {
                // Same path as ProductImageDirectory + "Case/", written in one step;
                // CreateDirectory makes Product/ too if it is missing.
                string directory = ImageDirectory + "Product/Case/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载服务端铺贴图片的目录
        /// </summary>
        public static string PavingImageDirectory
        {
            get
            {
                string directory = ImageDirectory + "Paving/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        public static string PavingThumbnailImageDirectory
        {
            get
            {
                string directory = PavingImageDirectory + "Thumbnail/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 下载服务端房间图片的目录
        /// </summary>
        public static string RoomImageDirectory
        {
            get
            {
                string directory = ImageDirectory + "Room/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载服务端样板间风格图片的目录
        /// </summary>
        public static string HouseStyleImageDirectory
        {
            get
            {
                string directory = RoomImageDirectory + "HouseStyle/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 下载服务端场景图片的目录
        /// </summary>
        public static string SceneRoomImageDirectory
        {
            get
            {
                string directory = RoomImageDirectory + "SceneRoom/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// 下载服务端房间全景图等大图的目录
        /// </summary>
        public static string RoomLargeImageDirectory
        {
            get
            {
                // Holds panorama-sized images apart from the other room images, at
                // P/Image/Room/Large/.
                string directory = RoomImageDirectory + "Large/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 截图目录
        /// </summary>
        public static string ScreenshotDirectory
        {
            get
            {
                string directory = SaveDirectory + "Screenshot/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }
        /// <summary>
        /// 全景图保存目录
        /// </summary>
        public static string PanoramaDirectory
        {
            get
            {
                string directory = SaveDirectory + "Panorama/";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }
        }

        public static string PopupsResourcesDirectory
        {
            get
            {
                // Returns a fixed relative path and touches nothing on disk, unlike the directory
                // properties above.
                return "Popups/";
            }
        }

        public static Transform RoomRoot
        {
            get
            {
                // Unity's != null is false for a destroyed Transform, so if the root was
                // destroyed, for example with its scene, a new one is made.
                if (sRoomRoot != null) return sRoomRoot;
                // new GameObject puts the root at the origin of the active scene.
                sRoomRoot = new GameObject("Room Root").transform;
                return sRoomRoot;
            }
        }
        /// <summary>
        /// Plain auto-properties with no lazy creation; they stay null until some caller assigns
        /// them.
        /// </summary>
        public static Transform RoomSceneMeshRoot { get; set; }
        public static Transform SkyboxRoot { get; set; }
        public static RoomSceneItemModel CurrentRoomSceneInstance { get; set; }

        #endregion

        private static Transform sRoomRoot;

        /// <summary>用于看房模式下的摄像机自动旋转</summary>
        private static bool sIsAutoRotateCamera;
        /// <summary>
        /// Starts true, because the static constructor sets the backing field; the other flags
        /// below start false.
        /// </summary>
        public static bool IsAutoRotateCamera
        {
            get
            {
                return sIsAutoRotateCamera;
            }
            set
            {
                sIsAutoRotateCamera = value;
            }
        }

        /// <summary>用于布置数据保存过程中的防止占用输入的情况</summary>
        private static bool sIsDecoration;
        /// <summary>
        /// A plain shared flag; setting it has no side effect here, so any code that must wait for
        /// a save has to check it itself.
        /// </summary>
        public static bool IsDecoration
        {
            get
            {
                return sIsDecoration;
            }
            set
            {
                sIsDecoration = value;
            }
        }
        /// <summary>
        /// The four tile flags (offset, scale, rotation, gap) are independent booleans; setting one
        /// never changes another.
        /// </summary>
        private static bool sIsEnableTileOffset;
        public static bool IsEnableTileOffset
        {
            get
            {
                return sIsEnableTileOffset;
            }
            set
            {
                sIsEnableTileOffset = value;
            }
        }
        private static bool sIsEnableTileScale;
        public static bool IsEnableTileScale
        {
            get
            {
                return sIsEnableTileScale;
            }
            set
            {
                sIsEnableTileScale = value;
            }
        }
        private static bool sIsEnableTileRotation;
        public static bool IsEnableTileRotation
        {
            get
            {
                return sIsEnableTileRotation;
            }
            set
            {
                sIsEnableTileRotation = value;
            }
        }
        private static bool sIsEnableTileGap;
        public static bool IsEnableTileGap
        {
            get
            {
                return sIsEnableTileGap;
            }
            set
            {
                sIsEnableTileGap = value;
            }
        }
        /// <summary>用于ui拖动，主要是铺贴移动的判断：拖动时不能进行铺砖移动</summary>
        private static bool sIsDraggingTile;
        /// <summary>
        /// Shared between UI drag handlers and tile-moving code; whoever sets it true must set it
        /// back to false, or tile moves stay blocked.
        /// </summary>
        public static bool IsDraggingTile
        {
            get
            {
                return sIsDraggingTile;
            }
            set
            {
                sIsDraggingTile = value;
            }
        }
        /// <summary>是否允许铺砖移动区域</summary>
        private static bool sIsEnableMoveAreaShow;
        public static bool IsEnableMoveAreaShow
        {
            get
            {
                return sIsEnableMoveAreaShow;
            }
            set
            {
                sIsEnableMoveAreaShow = value;
            }
        }
        private static Transform sCurrentAreaTransform;
        /// <summary>
        /// Holds a plain reference; a destroyed area object still compares equal to null through
        /// Unity's operator, so readers should check it before use.
        /// </summary>
        public static Transform CurrentAreaTransform
        {
            get
            {
                return sCurrentAreaTransform;
            }
            set
            {
                sCurrentAreaTransform = value;
            }
        }
        /// <summary>
        /// 主相机的位置
        /// </summary>
        private static Vector3 sCurrentMainCameraVector;
        /// <summary>
        /// Vector3 is a struct, so the getter returns a copy; to change the stored position, assign
        /// a whole new vector rather than one component.
        /// </summary>
        public static Vector3 CurrentMainCameraVector
        {
            get
            {
                return sCurrentMainCameraVector;
            }
            set
            {
                sCurrentMainCameraVector = value;
            }
        }

        /// <summary>
        /// IsSyncing and OnSyncFinished are shared across callers with no locking.
        /// </summary>
        public static bool IsSyncing { get; set; }

        /// <summary>
        /// Holds a single delegate value, so assigning with = replaces any earlier handler; it is
        /// null until set, so invoking it needs a null check.
        /// </summary>
        public static Action OnSyncFinished { get; set; }

        public static bool ShowShutdownButton
        {
            get
            {
                // True in the Windows editor, or in a Windows player on a touch-capable device;
                // false elsewhere, for example a macOS player or a Windows player without touch.
                return Application.platform == RuntimePlatform.WindowsEditor || (Application.platform == RuntimePlatform.WindowsPlayer && Input.touchSupported);
            }
        }

        /// <summary>
        /// False until some caller sets it; nothing here resets it.
        /// </summary>
        public static bool IsLogined { get; set; }

        // The hosts above can be pointed elsewhere (e.g. at the replacement server) by environment variables.
        static string Setting(string name, string coded)
        {
            // The ?? falls back only when the variable is unset and the call returns null. For
            // example, with APP_MASTER_SERVER_IP unset, MASTER_SERVER_IP takes the coded default.
            return Environment.GetEnvironmentVariable(name) ?? coded;
        }

        static AppConfig()
        {
            // The addresses are assigned first, so they are in place before the network requests
            // further down in this constructor run.
            MASTER_SERVER_IP = Setting("APP_MASTER_SERVER_IP", "203.0.113.10");
            kInterfaceURL = Setting("APP_INTERFACE_URL", "http://vr.example/app/simple/api/v1/vrinterfaces/getInterfacesList");
            kInterfaceURLTest = Setting("APP_INTERFACE_URL_TEST", "http://vr.example/app/simple/api/v1/vrinterfaces/getInterfacesList");
            kUserAgreementUrl = Setting("APP_USER_AGREEMENT_URL", "http://vr.example/app/html/common/agreement");
            // Fixed build codes, the same for Android and iOS.
            kAndroidBuildCode = 112;
            kiOSBuildCode = 112;
            //////////////////////////////////////////////////////////////////////////////////////////

            DebugLog.EnableLog = kIsEnableTest;
            // Sets the backing field directly, so camera auto-rotation is on from start-up.
            sIsAutoRotateCamera = true;

            ////////////////////////////////////////////////////////////////////////////////////////
            //关闭垂直同步
            QualitySettings.vSyncCount = 0;

            //设置目标帧率
            QualitySettingUtility.SetFPS(60);
            //用于启用或禁用控制台日志。 默认情况下该值为 true,但实机上为false。
            if (Application.isEditor)
            {
                // The developer console is shown in the editor and hidden in players.
                Debug.developerConsoleVisible = true;
            }
            else
            {
                Debug.developerConsoleVisible = false;
            }

            // The network is checked once, here; if the app is offline at start-up, this
            // constructor does not request the interface list.
            if (NetworkUtility.HasNetworkConnection)
                ModelInfo.GetInterfaces(null, true);
            //强制生成一个Lean调制器
            var instance = new GameObject(typeof(LeanTouch).Name);
            // Created once per process, because a static constructor runs only once; the object
            // takes the LeanTouch type's name.
            instance.AddComponent<LeanTouch>();
            
            // Each Instance is read only so that the manager exists at start-up; the local
            // variables are not read again.
            AppManager appManager = AppManager.Instance;
            PavingManager pavingManager = PavingManager.Instance;
            ShareManager shareManager = ShareManager.Instance;
            HotspotManager hotspotManager = HotspotManager.Instance;

            //判断当前屏幕适配
            ResolutionUtility.SetResolution(Application.isMobilePlatform);
            // Desktop players end with SetResolution(false); the call before this one already
            // passed false there, since isMobilePlatform is false on Windows and macOS players.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                ResolutionUtility.SetResolution(false);
            }
            else if (Application.isMobilePlatform || Application.isEditor)
            {
                // Inside this branch only Android does anything, hiding its navigation bar; iOS
                // and the editor change nothing here.
                if (Application.platform == RuntimePlatform.Android)
                    AndroidStatusBar.navigationBarState = AndroidStatusBar.States.Hidden;
            }

            // Crash reporting starts after the quality, input and resolution setup and before the
            // update check.
            InitBuglySDK();
            // Like the interface request above, the update check depends on the network state at
            // this one moment, and this constructor does not retry it.
            if(NetworkUtility.HasNetworkConnection)
            ModelManager.OnCheckUpdate(null);
        }

        /// <summary>
        /// 初始化BuglySDK
        /// </summary>
        static void InitBuglySDK()
        {

            //初始化SDK
            BuglyAgent.InitWithAppId(BuglyAppIDForAndroid);
            //开启BuglyES
            BuglyAgent.EnableExceptionHandler();
            // Runs after the agent is initialised with the Android app id and its exception
            // handler is enabled, and logs an info line to confirm start-up.
            BuglyAgent.PrintLog(LogSeverity.LogInfo, "Init the bugly sdk");
        }
    }
}
