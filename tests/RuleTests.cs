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

    public class PlacedSingleton : Singleton<PlacedSingleton> { }

    [Fact]
    public void ASingletonPlacedInTheSceneIsFoundAndAfterItIsDestroyedMadeAgain()
    {
        PlacedSingleton placed = new GameObject("Placed").AddComponent<PlacedSingleton>();
        Assert.Same(placed, PlacedSingleton.Instance);
        Object.Destroy(placed.gameObject);
        StandIn.RunFrame(1 / 60f);
        Assert.NotNull(PlacedSingleton.Instance);
    }

    [Fact]
    public void TheFixedFurniturePopupShowsTheNameAndSizeOfTheFurnitureItIsGiven()
    {
        GameObject popup = Object.Instantiate(StandIn.ParseLayout("ViewFixedFurnitureSelect : ViewFixedFurnitureSelect\n"
            + "  LabelCabinet : ViewWidget UILabel\n  LabelSize : ViewWidget UILabel\n")[0]);
        StandIn.RunFrame(1 / 60f);
        popup.GetComponent<ViewFixedFurnitureSelect>().Furniture = new FurnitureItemModel { model_name = "现代电视柜", depth = "400", width = "1800", height = "600" };
        Assert.Equal("现代电视柜", popup.transform.Find("LabelCabinet").GetComponent<UILabel>().text);
        Assert.Equal("尺寸: 深 400mm x 宽 1800mm x 高 600mm ", popup.transform.Find("LabelSize").GetComponent<UILabel>().text);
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
