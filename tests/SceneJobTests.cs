/*
 * Runs the Player as a separate process against a local server process, drives it with text
 * commands, and checks its screen and scene dumps for the home screen, scene downloads, visitor
 * prompts, the room view and moving between rooms. A second class checks download progress,
 * downloaded-file rules, room opening and hotspot placement in process. A module initializer
 * points the app's settings at a free loopback port before anything reads them. xUnit builds one
 * SceneJobTests instance per test, so each test gets its own server and account. Every Player
 * started is kept so that Dispose stops it before the server. SceneRuleTests gives each test its
 * own persistent data folder, resets StandIn on both sides, and empties the singleton lists it
 * fills.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using com.quavalia.fenmero;
using UnityEngine;
using Xunit;
using static InProcessEngine;

// The home screen and room jobs (issue 4), each run from the Player against the replacement server.
public class SceneJobTests : IDisposable
{
    /// <summary>
    /// The account made in the constructor; Home saves the same number and password into each
    /// Player's login, so the two must match.
    /// </summary>
    const string Mobile = "13900000040";
    /// <summary>
    /// Field initializers run before the constructor body, so the server is already running when
    /// CreateAccount is called.
    /// </summary>
    readonly ServerProcess server = ServerProcess.Start();
    /// <summary>
    /// Every Player that Home starts is added here, so Dispose stops it even when an assertion
    /// fails partway through a test.
    /// </summary>
    readonly List<PlayerProcess> players = new List<PlayerProcess>();

    public SceneJobTests() { server.CreateAccount(Mobile, "abc1234"); }

    public void Dispose()
    {
        // The Players are stopped first, then the server they were pointed at.
        foreach (PlayerProcess player in players) player.Dispose();
        server.Dispose();
    }

    // The Player started with a saved login (a user's, or a visitor's), on the home screen with its pictures loaded.
    PlayerProcess Home(bool visitor = false)
    {
        // prepare runs against the Player's data folder before the app starts, so a saved login is
        // already there when the app looks for one.
        PlayerProcess player = PlayerProcess.Start(server, prepare: dir =>
        {
            if (visitor) PlayerProcess.SaveVisitorLogin(dir, "scene-tests");
            else PlayerProcess.SaveUserLogin(dir, Mobile, "abc1234");
        });
        players.Add(player);
        // Home counts as ready only when the dump holds exactly four "texture 4x4" lines, one for
        // each picture; 20 is the wait limit passed to ShowUntil.
        player.ShowUntil(s => Regex.Matches(s, "texture 4x4").Count == 4, "home with its four pictures", 20);
        return player;
    }

    /// <summary>
    /// Downloaded scene bundles land under Asset/Room in the Player's own data folder.
    /// </summary>
    static string RoomFile(PlayerProcess player, string name) { return Path.Combine(player.DataDir, "Asset/Room", name); }

    // The living room (the last scene item) downloaded and opened from home.
    PlayerProcess InLivingRoom() { return Home().OpenLivingRoom(); }

    /// <summary>
    /// Reads the integer x from a dump line such as "hotspot NAME at (-35, ...", which gives -35.
    /// The name goes into the pattern unescaped. When nothing matches, the group is empty and
    /// float.Parse throws.
    /// </summary>
    static float HotspotX(string scene, string name)
    {
        return float.Parse(Regex.Match(scene, "hotspot " + name + @" at \((-?\d+),").Groups[1].Value);
    }

    [Fact]
    public void HomeListsTheStylesAndScenesAndAStyleClickShowsOnlyItsScenes()
    {
        string styles = File.ReadAllText(Path.Combine(server.DataDir, "catalogue/scene_style_List.json"));
        // Adds a catalogue style with visible 0 just before the closing bracket. The Replace only
        // works when the file ends its array with a newline and then "]". The test then checks
        // that the hidden style's name never reaches the screen.
        server.WriteData("catalogue/scene_style_List.json", styles.Replace("\n]", ",\n  {\"id\": \"3\", \"scene_style_name\": \"北欧\", \"visible\": 0, \"order\": \"3\", \"thumbnail_url\": \"\"}\n]"));
        PlayerProcess player = Home();
        string screen = player.Show();
        foreach (string name in new[] { "现代简约", "新中式", "中式卧室", "现代客厅" }) Assert.Contains("Name: label \"" + name + "\"", screen);
        Assert.DoesNotContain("北欧", screen);
        // At first no style toggle is on, so scenes of every style are listed.
        Assert.DoesNotContain("toggle on", screen);
        // Clicking the style item turns its toggle on, and the list keeps only that style's scene,
        // so the other scene label disappears.
        player.Do("click PrefabHouseTypeItem");
        screen = player.ShowUntil("toggle on");
        Assert.Contains("Name: label \"中式卧室\"", screen);
        Assert.DoesNotContain("现代客厅", screen);
    }

    [Fact]
    public void AClickDownloadsASceneAndTheNextOpensItInPlaceOfHome()
    {
        PlayerProcess player = Home();
        string file = RoomFile(player, "kt01.bundle");
        // The bundle must be absent beforehand, because the first click has to download it rather
        // than open it.
        Assert.False(File.Exists(file));
        player.Do("click PrefabSenceItem");
        // A percentage label appears while the download is still running.
        Assert.Matches("Name: label \"\\d+%\"", player.Show());
        player.UntilOnDisk(file);
        player.ShowUntil("Name: label \"现代客厅\"");

        // The same item is now on disk, so this click opens it: a loading message over a black
        // background comes first, then the main view replaces home.
        player.Do("click PrefabSenceItem");
        string screen = player.Show();
        Assert.Contains("Content: label \"加载场景,请耐心等候...\"", screen);
        Assert.Contains("  BlackBg", screen);
        screen = player.ShowUntil("[ViewMain(Clone)]", 20);
        Assert.DoesNotContain("[ViewHome", screen);
        Assert.DoesNotContain("[Loading]", screen);
        string scene = player.Scene();
        // The dump begins with the instantiated root and its child of the same name; the lines
        // after it check the shaders, colours and camera set up when the scene opened.
        Assert.StartsWith("[scene]\nKT01(Clone)\n  KT01\n", scene);
        Assert.Contains("Ceiling: material kt01-ceiling (AC/Diffuse), texture none, colour (1.00, 1.00, 1.00, 1.00)", scene);
        Assert.Contains("DDZ-01: material kt01-floor (AC/AR)", scene);
        Assert.Contains("GDSG-01-A: material gdsg-01-body (AC/Lightmapped/Diffuse)", scene);
        Assert.Contains("Main Camera: camera fov 60, rotation (0.0, 0.0, 0.0)", scene);
    }

    // A scene file missing on the server is asked for once; the failure reaches the user as a toast.
    [Fact]
    public void AMissingSceneFileIsAskedForOnceAndTheUserIsTold()
    {
        PlayerProcess player = Home();
        // The bundle is deleted on the server after home has loaded, so the click's request gets a
        // 404.
        File.Delete(Path.Combine(server.DataDir, "files/scene_asset/kt01.bundle"));
        player.Do("click PrefabSenceItem");
        player.ShowUntil("Content: label \"下载失败，找不到资源文件\"");
        // The extra second and second dump give any repeat request time to reach the server, so
        // Assert.Single on the server log shows there was exactly one request.
        player.Do("wait 1");
        player.Show();
        Assert.Single(Regex.Matches(server.Output, "kt01.bundle -> 404"));
    }

    [Fact]
    public void AVisitorClickingASceneIsAskedToRegister()
    {
        PlayerProcess player = Home(visitor: true);
        player.Do("click PrefabSenceItem");
        string screen = player.ShowUntil("[ConfirmWithoutTitle]");
        Assert.Contains("Yes: label \"前往注册\"", screen);
        player.Do("click Yes");
        Assert.DoesNotContain("[ConfirmWithoutTitle]", player.ShowUntil("[ViewRegister(Clone)]"));
        // Nothing was downloaded: the room folder is either missing or empty.
        Assert.False(Directory.Exists(Path.Combine(player.DataDir, "Asset/Room")) && Directory.GetFiles(Path.Combine(player.DataDir, "Asset/Room")).Length > 0);
    }

    [Fact]
    public void TheRoomViewPlacesHotspotsThatFollowTheCameraAndItsButtonsSwitchTheLayoutAndGoHome()
    {
        PlayerProcess player = InLivingRoom();
        string screen = player.Show();
        // On entry the left panel and the hotspots are absent, and the function container is
        // present but fully transparent.
        Assert.DoesNotContain("LeftContainer", screen);
        Assert.DoesNotContain("电视柜", screen);
        Assert.Contains("FunctionContainer: alpha 0.00", screen);

        player.Do("click BtnDecoration");
        // BtnDecoration adds the hotspots under HotParent; the furniture hotspot shows both a
        // title and a draggable item label.
        screen = player.ShowUntil("HotParent\n");
        Assert.Contains("Title: label \"电视柜\"", screen);
        Assert.Contains("PrefabFurnitureDragItem: button\n      Label: label \"电视柜\"", screen);
        string before = player.Scene();
        // Before the camera turns, the navigation hotspot lies left of the furniture hotspot; the
        // scene dump is passed as the message so a failure shows it.
        Assert.True(HotspotX(before, "去卧室") < HotspotX(before, "电视柜"), before);

        // Auto-rotation turns the camera 3 degrees a second once 3 s have passed without a drag.
        player.Do("click BtnFunction", "wait 5");
        // With 5 s waited and 3 s of that idle, rotation has run about 2 s, or about 6 degrees,
        // and each hotspot must have moved more than 30 to the left.
        screen = player.Show();
        // After BtnFunction the two left containers are listed at alpha 0, and the function
        // container no longer has an alpha line.
        Assert.Contains("LeftContainer: alpha 0.00", screen);
        Assert.Contains("LeftBottomContainer: alpha 0.00", screen);
        Assert.DoesNotContain("FunctionContainer: alpha", screen);
        string after = player.Scene();
        Assert.True(HotspotX(after, "电视柜") < HotspotX(before, "电视柜") - 30, after);
        Assert.True(HotspotX(after, "去卧室") < HotspotX(before, "去卧室") - 30, after);

        // BtnAllFunction swaps the containers back after half a second.
        player.Do("click BtnAllFunction", "wait 0.5");
        screen = player.Show();
        Assert.Contains("FunctionContainer: alpha 0.00", screen);
        Assert.DoesNotContain("LeftContainer: alpha", screen);
        // A second BtnDecoration click removes the hotspots; the wait lasts until LeftContainer
        // leaves the dump.
        player.Do("click BtnDecoration");
        Assert.DoesNotContain("  HotParent", player.ShowUntilGone("LeftContainer"));

        // BtnHome goes back to home and unloads the room, leaving an empty scene dump.
        player.Do("click BtnHome");
        screen = player.ShowUntil("[ViewHome(Clone)]");
        Assert.DoesNotContain("[ViewMain", screen);
        Assert.Equal("[scene]", player.Scene());
    }

    [Fact]
    public void ANavigationHotspotOpensTheOtherRoomThroughTheTransition()
    {
        PlayerProcess player = InLivingRoom();
        // The hotspot click shows the transition view at once, holding a captured screen texture
        // and the name of the scene it leads to.
        player.Do("click PrefabNavDragItem");
        string screen = player.Show();
        Assert.Matches(@"\[ViewHotspotOver\(Clone\)\]\n  Capture: texture \d+x\d+\n  SceneName: label ""中式卧室""", screen);
        // The other room counts as open once its own navigation label appears; by then the
        // transition view and the first room's label are gone.
        screen = player.ShowUntil("Label: label \"去客厅\"", 20);
        Assert.DoesNotContain("[ViewHotspotOver", screen);
        Assert.DoesNotContain("去卧室", screen);
        Assert.True(File.Exists(RoomFile(player, "ws01.bundle")));
        string scene = player.Scene();
        Assert.StartsWith("[scene]\nWS01(Clone)\n", scene);
        Assert.DoesNotContain("KT01", scene);
    }
}

// The same settings the Player gets, for the in-process tests: set before the app's start (AppConfig's static
// constructor) reads them, so the app never calls its coded hosts; the port is a free one taken here.
static class SceneTestSettings
{
    /// <summary>
    /// ModuleInitializer runs once when the test assembly loads, before any test reaches AppConfig.
    /// </summary>
    [ModuleInitializer]
    internal static void PointTheAppAtALocalServer()
    {
        // Port 0 lets the system choose a free loopback port; its number is read and the listener
        // is stopped, so the port is free again for the server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port + "/app/simple/api/v1/vrinterfaces/getInterfacesList";
        // The normal and the test interface URLs both point at the same local endpoint.
        Environment.SetEnvironmentVariable("APP_INTERFACE_URL", url);
        Environment.SetEnvironmentVariable("APP_INTERFACE_URL_TEST", url);
        Environment.SetEnvironmentVariable("APP_MASTER_SERVER_IP", "127.0.0.1");
    }
}

// Rules the room jobs rest on, in process on the engine stand-in.
public class SceneRuleTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, which Dispose deletes.
    /// </summary>
    readonly string dataDir = TempFolders.Create("showroom-scene-rules-");

    public SceneRuleTests()
    {
        // Set before anything in the test reads the persistent data path, so room assets go into
        // this test's folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        StandIn.Reset();
        // CurrentRoomSceneInstance is static and outlives each test, so it is cleared before the
        // next one starts.
        AppConfig.CurrentRoomSceneInstance = null;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        StandIn.Reset();
        TempFolders.Delete(dataDir);
    }

    /// <summary>
    /// Parses the text layout and returns a clone of its first root object.
    /// </summary>
    static GameObject Build(string layout) { return UnityEngine.Object.Instantiate(StandIn.ParseLayout(layout)[0]); }

    // The progress of a download is the fraction of the file received: it never passes 1 (the client reports
    // the bytes received so far at each step).
    [Fact]
    public void DownloadProgressIsTheFractionOfTheFileReceived()
    {
        // 3 << 20 is 3 MiB of bytes, made with the fixed seed 4 so every run downloads the same
        // data.
        byte[] data = new byte[3 << 20];
        new System.Random(4).NextBytes(data);
        using ServerProcess server = ServerProcess.Start(prepare: dir =>
        {
            Directory.CreateDirectory(Path.Combine(dir, "files/scene_asset"));
            File.WriteAllBytes(Path.Combine(dir, "files/scene_asset/big.bundle"), data);
        });
        var progress = new ConcurrentQueue<float>();
        bool finished = false;
        AssetUtility.DownloadDataAsync(dataDir + "/", server.BaseUrl + "/files/scene_asset/big.bundle", progress.Enqueue, () => finished = true);
        Wait.Until(() => finished, "the download finished", 20);
        // The callback must fire several times, and its largest value must be exactly 1.
        Assert.True(progress.Count > 2);
        Assert.Equal(1f, progress.Max());
        // The saved file takes the URL's last segment as its name in dataDir and has the full
        // length.
        Assert.Equal(data.Length, new FileInfo(Path.Combine(dataDir, "big.bundle")).Length);
    }

    [Fact]
    public void AnEmptyFileLeftByADownloadIsNotADownloadedScene()
    {
        var model = new RoomSceneItemModel { asset_name = "r1.bundle" };
        string file = AppConfig.RoomAssetDirectory + "r1.bundle";
        // An empty file does not count as downloaded, and IsDownloaded deletes it; once the file
        // has content it counts.
        File.WriteAllBytes(file, new byte[0]);
        Assert.False(model.IsDownloaded());
        Assert.False(File.Exists(file));
        File.WriteAllText(file, "R1");
        Assert.True(model.IsDownloaded());
    }

    // Opening fixes the room's cameras, drops its audio listeners, gives meshes colliders and lists the areas of
    // whole furniture but those the room hides.
    [Fact]
    public void OpeningARoomSetsItsCamerasAndListsTheAreasItDoesNotHide()
    {
        // FurnitureTypeList is a singleton list shared across tests, so it is emptied first and
        // only this room's areas end up in it.
        Singleton<PavingManager>.Instance.FurnitureTypeList.Clear();
        // HideAreaTypeList names GYG, so of the two furniture areas only GDSG should be listed.
        GameObject room = Build(@"
R1 : HideWholeFurnitureScheme {HideAreaTypeList=[GYG]}
  R1
    GDSG
      GDSG-01 : MeshFilter {m_Mesh=(1,1,1)} Renderer {sharedMaterial=a}
    GYG
      GYG-01 : MeshFilter {m_Mesh=(1,1,1)} Renderer {sharedMaterial=b}
  Camera.Target
    Skybox
  Main Camera : Camera {depth=3; clearFlags=Skybox} AudioListener
  360 Camera : Camera");
        Assert.True(new RoomSceneItemModel { code = "R1", scene_name = "R" }.InitScene(room));
        // One frame passes before the checks.
        Frames(1);
        Assert.Equal(new[] { "GDSG" }, Singleton<PavingManager>.Instance.FurnitureTypeList);
        Assert.Same(AppConfig.RoomRoot, room.transform.parent);
        Camera main = room.transform.Find("Main Camera").GetComponent<Camera>(), sky = room.transform.Find("360 Camera").GetComponent<Camera>();
        // The main camera becomes MainCamera at depth -1, drawing layer 0 only (mask 1) with a
        // solid colour, even though the layout gave it depth 3 and Skybox; the 360 camera draws
        // layer 8 only (mask 1 << 8) at depth 0.
        Assert.Equal(("MainCamera", -1f, 1, CameraClearFlags.SolidColor), (main.tag, main.depth, main.cullingMask, main.clearFlags));
        Assert.Equal(("360Camera", 0f, 1 << 8), (sky.tag, sky.depth, sky.cullingMask));
        // The room's AudioListener is removed, and meshes under furniture areas get a
        // MeshCollider.
        Assert.Null(main.GetComponent<AudioListener>());
        Assert.NotNull(room.transform.Find("R1/GDSG/GDSG-01").GetComponent<MeshCollider>());
        // The shared singleton collections are emptied so the next test starts clean.
        Singleton<PavingManager>.Instance.FurnitureTypeList.Clear();
        Singleton<PavingManager>.Instance.FurnitureModeDic.Clear();
    }

    // A part of a group whose material is missing is left as it is, as a part outside a group is, and a room with no
    // skybox has no reflection areas: the room opens.
    [Fact]
    public void AGroupPartWithoutAMaterialDoesNotStopTheOpening()
    {
        // GDSG-02-A has a Renderer with no material, inside a group, and the layout has no Skybox
        // under Camera.Target.
        GameObject room = Build(@"
R2
  R2
    GDSG
      GDSG-02 : FurnitureRecordScheme {IsGroup=true}
        GDSG-02-A : MeshFilter {m_Mesh=(1,1,1)} Renderer
        GDSG-02-B : MeshFilter {m_Mesh=(1,1,1)} Renderer {sharedMaterial=b}
  Camera.Target
  Main Camera : Camera");
        Assert.True(new RoomSceneItemModel { code = "R2", scene_name = "R" }.InitScene(room));
        // B still gets the lightmapped shader, and A is still recorded in FurnitureModeDic.
        Assert.Equal("AC/Lightmapped/Diffuse", room.transform.Find("R2/GDSG/GDSG-02/GDSG-02-B").GetComponent<Renderer>().sharedMaterial.shader.name);
        Assert.True(Singleton<PavingManager>.Instance.FurnitureModeDic.ContainsKey("GDSG-02-A"));
        Singleton<PavingManager>.Instance.FurnitureTypeList.Clear();
        Singleton<PavingManager>.Instance.FurnitureModeDic.Clear();
    }

    // A hotspot's marker sits over its point on screen, and is hidden once the point is more than the field of
    // view away from where the room camera looks.
    [Fact]
    public void AHotspotMarkerSitsOverItsPointAndHidesOutsideTheView()
    {
        // An orthographic size of half the screen height makes the UI camera span Screen.height
        // world units, so one unit equals one pixel.
        var ui = new GameObject("UI Camera");
        Camera uiCamera = ui.AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = Screen.height / 2f;
        ui.AddComponent<UICamera>();
        var main = new GameObject("Main Camera") { tag = "MainCamera" };
        main.AddComponent<Camera>();
        HotspotManager hotspots = Singleton<HotspotManager>.Instance;
        // One frame runs with both cameras present, before any hotspot is added.
        Frames(1);
        Transform ahead = new GameObject("ahead").transform, aside = new GameObject("aside").transform;
        // With the main camera facing +z at a default fov of 60, "ahead" at (0, 1, 4) is about 14
        // degrees off its view line and "aside" at (4, 0, 1) is about 76 degrees off.
        hotspots.AddToDict(new HotspotItemModel { world_position_x = "0", world_position_y = "1", world_position_z = "4" }, ahead);
        hotspots.AddToDict(new HotspotItemModel { world_position_x = "4", world_position_y = "0", world_position_z = "1" }, aside);
        Frames(1);
        // The marker's screen position through the UI camera must equal the point's screen
        // position through the main camera to two decimals.
        Vector3 screen = uiCamera.WorldToScreenPoint(ahead.position);
        Vector3 expected = main.GetComponent<Camera>().WorldToScreenPoint(new Vector3(0, 1, 4));
        Assert.Equal(expected.x, screen.x, 2);
        Assert.Equal(expected.y, screen.y, 2);
        Assert.True(ahead.gameObject.activeSelf);
        Assert.False(aside.gameObject.activeSelf);
        // Turned 90 degrees about y, the camera faces +x: "aside" is now about 14 degrees off and
        // "ahead" is 90 degrees off, so the two swap visibility.
        main.transform.rotation = Quaternion.Euler(0, 90, 0);
        Frames(1);
        Assert.False(ahead.gameObject.activeSelf);
        Assert.True(aside.gameObject.activeSelf);
        // The singleton keeps its hotspots between tests, so they are cleared here.
        hotspots.Clear();
    }
}
