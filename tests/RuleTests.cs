using com.quavalia.fenmero;
using UnityEngine;
using Xunit;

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

    [Fact]
    public void ClearingTheHandlersOfAnAlertWithNoCancelButtonClearsItsYesButton()
    {
        GameObject alert = Object.Instantiate(Resources.Load<GameObject>("Popups/AlertWithoutTitle"));
        MessageBox box = alert.GetComponent<MessageBox>();
        box.SureEvent = () => { };
        box.LogoutBtnEven();
        Assert.Null(UIEventListener.Get(alert.transform.Find("Yes").gameObject).onClick);
    }
}
