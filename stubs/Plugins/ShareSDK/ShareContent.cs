// Stand-in for ShareSDK's ShareContent (plug-in not available here).
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        // What was set, by name (the stand-in ShareSDK prints it).
        internal Hashtable shareParams = new Hashtable();

        public void SetTitle(string title) { shareParams["title"] = title; }
        public void SetText(string text) { shareParams["text"] = text; }
        public void SetUrl(string url) { shareParams["url"] = url; }
        public void SetTitleUrl(string titleUrl) { shareParams["titleUrl"] = titleUrl; }
        public void SetImagePath(string imagePath) { shareParams["imagePath"] = imagePath; }
        public void SetImageUrl(string imageUrl) { shareParams["imageUrl"] = imageUrl; }
        public void SetThumbImageUrl(string thumbImageUrl) { shareParams["thumbImageUrl"] = thumbImageUrl; }
        public void SetShareType(int shareType) { shareParams["type"] = shareType; }
    }
}
