using com.quavalia.fenmero;
using UnityEngine;
using Xunit;
using static InProcessEngine;

// Rules of the app's own code, called in process on the engine stand-in.
public class RuleTests
{
    public RuleTests() { StandIn.Reset(); }

    [Fact]
    public void WindowedResolutionIsTheDisplayLess120PxHighAtItsAspect()
    {
        ResolutionUtility.SetResolution(false);
        Assert.Equal((1706, 960, false), (Screen.width, Screen.height, Screen.fullScreen));
        ResolutionUtility.SetResolution(true);
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
    }

    // An alert opened after a toast closed early keeps its text and stays open through the toast's time and
    // progress reports (each still ends with its onDone); only its button closes it.
    [Fact]
    public void AnOpenAlertIsLeftAsItIsByAnEarlierToastsTimerAndByProgressBars()
    {
        CreateUiRoot();
        PopupsManager.ShowToastShortTime("已保存");
        PopupsManager.Close();
        PopupsManager.ShowAlert("提示", "网络错误", "知道了");
        int done = 0;
        PopupsManager.ShowProgerssBar("下载", "50%", 0.5f);
        PopupsManager.ShowProgerssBar("下载", "100%", 1f, () => done++);
        PopupsManager.ShowProgerssBarWithoutText(1f, () => done++);
        Frames(150);
        Transform alert = Global.PopUpWindowRoot.Find("Alert");
        Assert.True(alert != null, "the alert is open");
        Assert.Equal(("提示", "网络错误", 2), (alert.Find("Title").GetComponent<UILabel>().text, alert.Find("Content").GetComponent<UILabel>().text, done));
    }
}
