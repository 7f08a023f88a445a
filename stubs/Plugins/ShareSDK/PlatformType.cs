// Stand-in for ShareSDK's PlatformType and ResponseState (plug-in not available here).
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat,
        WeChatMoments,
        QQ,
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel,
    }
}
