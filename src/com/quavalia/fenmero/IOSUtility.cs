/*
 * Passes URLs and tel: numbers to Application.OpenURL, and saves a texture as a full-quality JPEG
 * named fileName in AppConfig.ScreenshotDirectory, overwriting any existing file with that name.
 */
namespace com.quavalia.fenmero
{
    using System.IO;
    using UnityEngine;

    public sealed class IOSUtility
    {
        public static void OpenURL(string url)
        { 
            Application.OpenURL(url);
        }

        public static void CallPhone(string phoneNumber)
        {
            Application.OpenURL("tel://" + phoneNumber);
        }

        public static void SaveToGallery(Texture2D tex2D, string fileName = "FENMERO")
        {
            byte[] bytes = tex2D.EncodeToJPG(100);
            string path = AppConfig.ScreenshotDirectory + fileName + ".jpg";

            File.WriteAllBytes(path, bytes);
        }
    }
}
