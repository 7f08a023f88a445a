// Stand-in for ShareSDK's ShareSDK component (plug-in not available here).
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    // No chat apps exist here: the stand-in acts as an installed client for every platform,
    // prints what it is asked to share and answers with Success.
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        private int reqID;

        public bool IsClientValid(PlatformType type)
        {
            return true;
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            reqID++;
            System.Console.WriteLine("ShareSDK share to " + platform + ": " + MiniJSON.jsonEncode(content.shareParams));
            if (shareHandler != null)
                shareHandler(reqID, ResponseState.Success, platform, content.shareParams);
            return reqID;
        }
    }
}
