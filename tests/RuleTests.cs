/*
 * Calls single pieces of the app directly in the test process, after a StandIn.Reset in each
 * constructor: the windowed resolution, popups, the singleton base, the fixed-furniture popup and
 * an alert's handlers. DataRuleTests checks ModelManager and the room models against JSON files
 * written into a per-test server data folder. Its constructor writes an endpoint list whose URLs
 * all go to port 1 on the local host, so any fetch that reaches the network fails and the failure
 * paths are exercised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        // The window is 1080 - 120 = 960 high at 16:9, so it is 960 × 1920 / 1080 ≈ 1706.7 wide,
        // and 1706 is the width expected.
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
        // The toast is closed before its own time is up, so its timer is still running when the
        // alert opens.
        PopupsManager.Close();
        PopupsManager.ShowAlert("提示", "网络错误", "知道了");
        int done = 0;
        PopupsManager.ShowProgerssBar("下载", "50%", 0.5f);
        PopupsManager.ShowProgerssBar("下载", "100%", 1f, () => done++);
        PopupsManager.ShowProgerssBarWithoutText(1f, () => done++);
        Frames(150);
        Transform alert = Global.PopUpWindowRoot.Find("Alert");
        Assert.True(alert != null, "the alert is open");
        // Both progress bars that were given an onDone called it once, so done is 2, and the alert
        // kept its title and text.
        Assert.Equal(("提示", "网络错误", 2), (alert.Find("Title").GetComponent<UILabel>().text, alert.Find("Content").GetComponent<UILabel>().text, done));
    }

    /// <summary>
    /// An empty subclass, so the Singleton base can be tested with a component placed in the scene
    /// by hand.
    /// </summary>
    public class PlacedSingleton : Singleton<PlacedSingleton> { }

    [Fact]
    public void ASingletonPlacedInTheSceneIsFoundAndAfterItIsDestroyedMadeAgain()
    {
        PlacedSingleton placed = new GameObject("Placed").AddComponent<PlacedSingleton>();
        // Instance returns the placed component rather than making another.
        Assert.Same(placed, PlacedSingleton.Instance);
        UnityEngine.Object.Destroy(placed.gameObject);
        // Destroy takes effect at the end of the frame, so one frame must run first. Instance then
        // makes a new one.
        StandIn.RunFrame(1 / 60f);
        Assert.NotNull(PlacedSingleton.Instance);
    }

    [Fact]
    public void TheFixedFurniturePopupShowsTheNameAndSizeOfTheFurnitureItIsGiven()
    {
        GameObject popup = UnityEngine.Object.Instantiate(StandIn.ParseLayout("ViewFixedFurnitureSelect : ViewFixedFurnitureSelect\n"
            + "  LabelCabinet : ViewWidget UILabel\n  LabelSize : ViewWidget UILabel\n")[0]);
        // One frame lets the popup start before its furniture is set.
        StandIn.RunFrame(1 / 60f);
        popup.GetComponent<ViewFixedFurnitureSelect>().Furniture = new FurnitureItemModel { model_name = "现代电视柜", depth = "400", width = "1800", height = "600" };
        Assert.Equal("现代电视柜", popup.transform.Find("LabelCabinet").GetComponent<UILabel>().text);
        // Depth, width and height in millimetres, in that order, with a trailing space.
        Assert.Equal("尺寸: 深 400mm x 宽 1800mm x 高 600mm ", popup.transform.Find("LabelSize").GetComponent<UILabel>().text);
    }

    [Fact]
    public void ClearingTheHandlersOfAnAlertWithNoCancelButtonClearsItsYesButton()
    {
        GameObject alert = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Popups/AlertWithoutTitle"));
        MessageBox box = alert.GetComponent<MessageBox>();
        box.SureEvent = () => { };
        // On this alert, which has no cancel button, clearing the handlers must also remove the
        // Yes button's click handler.
        box.LogoutBtnEven();
        Assert.Null(UIEventListener.Get(alert.transform.Find("Yes").gameObject).onClick);
    }
}

// Rules of the data calls (ModelManager, ModelInfo), in process: the endpoint list and the lists come from the files
// a fetch leaves in the app's server data folder; a call with no such file goes to a port where nothing listens.
public class DataRuleTests : IDisposable
{
    readonly string dataDir = TempFolders.Create("showroom-data-rules-");

    static DataRuleTests() { InProcessEngine.StartTheAppOffline(); }

    public DataRuleTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        StandIn.Reset();
        // Drops any lists another test left in ModelInfo, so each test reads only its own files.
        ModelInfo.Clear();
        Save("InterfacesResponseModel", "{\"body\":{" + string.Join(",", new[] { "scene_space_list", "scene_list", "get_model_group", "get_material_group" }
            .Select(name => "\"" + name + "\":\"http://127.0.0.1:1/api/" + name + "\"")) + "}}");
    }

    public void Dispose()
    {
        ModelInfo.Clear();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        StandIn.Reset();
        TempFolders.Delete(dataDir);
    }

    /// <summary>
    /// AppConfig.ServerDataDirectory is used as a prefix, so it must end with a separator.
    /// </summary>
    static void Save(string model, string json) { File.WriteAllText(AppConfig.ServerDataDirectory + model + ".json", json); }

    /// <summary>
    /// The update time is 1 for every scene, so only the order differs between them.
    /// </summary>
    static string Scene(string id, string style, int order) { return "{\"id\":\"" + id + "\",\"scene_style_id\":\"" + style + "\",\"order\":" + order + ",\"update_time\":1}"; }

    [Fact]
    public void RoomTypesMarkedNotVisibleAreLeftOut()
    {
        Save("RoomTypeResponseModel", "{\"body\":[{\"id\":\"1\",\"scene_space_name\":\"客厅\",\"visible\":1,\"order\":\"1\"},"
            + "{\"id\":\"2\",\"scene_space_name\":\"阳台\",\"visible\":0,\"order\":\"2\"}]}");
        string shown = null, hidden = "";
        new RoomSceneItemModel { scene_space_id = "1" }.GetRoomType(name => shown = name);
        new RoomSceneItemModel { scene_space_id = "2" }.GetRoomType(name => hidden = name);
        // The hidden type still calls back, but with null; hidden starts as "" so that a missing
        // call can be told apart from that null.
        Assert.Equal(("客厅", null), (shown, hidden));
    }

    // Two scenes of equal order and update time keep one order, in the whole list and in their style's.
    [Fact]
    public void ScenesOfEqualOrderKeepOneOrderInTheWholeListAndInTheirStyle()
    {
        Save("RoomSceneResponseModel", "{\"body\":[" + Scene("A", "1", 1) + "," + Scene("B", "1", 1) + "," + Scene("C", "2", 2) + "," + Scene("D", "2", 3) + "]}");
        List<string> all = null, style = null;
        ModelManager.GetRoomScenes(list => all = list.Select(s => s.id).ToList(), "-1");
        ModelManager.GetRoomScenes(list => style = list.Select(s => s.id).ToList(), "1");
        // A and B share order 1 in style 1. Whatever order the whole list ("-1") gives them, the
        // style-1 list must give the same order.
        Assert.Equal(all.Where(id => id == "A" || id == "B"), style);
    }

    [Fact]
    public void AFailedModelOrMaterialGroupFetchCallsBackNull()
    {
        // The variables start as "" so that null proves the callback ran; both fetches go to port
        // 1 and fail.
        object model = "", materials = "";
        ModelManager.GetModelGroupModelById("1", m => model = m);
        ModelManager.GetMaterialItemModelListByGroupId("1", list => materials = list);
        // An empty id with no callback must return without an exception.
        ModelManager.GetMaterialItemModelListByGroupId("", null);
        InProcessEngine.FramesUntil(() => model == null && materials == null, "both called back with null");
    }

    [Fact]
    public void SyncWithNoSavedAccountCallsBackAndEndsTheSync()
    {
        int calls = 0;
        ModelManager.OnSync(() => calls++);
        // With no saved account, the callback still comes and IsSyncing is left false.
        InProcessEngine.FramesUntil(() => calls > 0, "called back", 5);
        Assert.False(AppConfig.IsSyncing);
    }
}
