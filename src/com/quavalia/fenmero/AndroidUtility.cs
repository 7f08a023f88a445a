namespace com.quavalia.fenmero
{
    using System;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Requests to the Android side of the app: each calls a method of the player's activity
    /// (com.unity3d.player.UnityPlayer.currentActivity) of the same name.
    /// </summary>
    public sealed class AndroidUtility
    {
        public static void OnBackHome()
        {
            _CallActivity("OnBackHome");
        }

        public static void OpenURL(string url)
        {
            _CallActivity("OpenURL", url);
        }

        public static void DialPhone(string phoneNumber)
        {
            _CallActivity("DialPhone", phoneNumber);
        }

        public static void CallPhone(string phoneNumber)
        {
            _CallActivity("CallPhone", phoneNumber);
        }

        /// <summary>
        /// Writes a quality-100 JPEG under ScreenshotDirectory, named by the time stamp, and hands
        /// its path to the Android side, which puts it into the gallery.
        /// </summary>
        public static void SaveToGallery(Texture2D tex2D)
        {
            byte[] bytes = tex2D.EncodeToJPG(100);
            string path = AppConfig.ScreenshotDirectory + DateTimeUtility.ConvertToTimeStamp(DateTime.Now) + ".jpg";

            File.WriteAllBytes(path, bytes);
            _CallActivity("SaveToGallery", path);
        }

        private static void _CallActivity(string methodName, params object[] args)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call(methodName, args);
            }
        }
    }
}
