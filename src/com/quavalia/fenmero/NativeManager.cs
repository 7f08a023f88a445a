/*
 * Sends device actions (opening a link, dialing or calling a phone number, saving an image to the
 * photo gallery) to the Android or iOS helper picked by Application.platform. Desktop players and
 * editors open links through Unity's own Application.OpenURL. The methods are static and share no
 * state.
 */
using UnityEngine;

namespace com.quavalia.fenmero {
    public sealed class NativeManager {
        public static void OpenURL(string url) {
            // Only these four desktop and editor platforms use Application.OpenURL; any platform
            // that is not listed here or below opens nothing.
            if ((Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.OSXPlayer) || (Application.platform == RuntimePlatform.WindowsPlayer)) {
                Application.OpenURL(url);
            } else if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.OpenURL(url);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IOSUtility.OpenURL(url);
            }
        }
        public static void DialPhone(string phoneNumber) {
            // Dialing happens only on Android; on every other platform the call does nothing.
            if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.DialPhone(phoneNumber);
            }
        }
        public static void CallPhone(string phoneNumber) {
            if (Application.platform == RuntimePlatform.Android) {
                // The call is placed only inside the confirm callback, so the user must accept the
                // popup first.
                PopupsManager.ShowConfirm(phoneNumber, "呼叫", "取消", () => { AndroidUtility.CallPhone(phoneNumber); }, null);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                PopupsManager.ShowConfirm(phoneNumber, "呼叫", "取消", () => { IOSUtility.CallPhone(phoneNumber); }, null); 
            } else {
                // Platforms that cannot place calls show the number in an alert instead.
                PopupsManager.ShowAlert("咨询电话", phoneNumber, "知道了", null);
            }
           
        }
        public static void SaveToGallery(Texture2D tex2D) {
            if (Application.platform == RuntimePlatform.Android) {
                AndroidUtility.SaveToGallery(tex2D);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IOSUtility.SaveToGallery(tex2D, "MaiZhuanBao");
            }
            // This toast appears on every platform, even when neither save branch ran.
            PopupsManager.ShowToastShortTime("图片已保存到相册");
        }
    }
}
