/*
 * Runs the app's camera, touch, tile-paving, reflection and platform code inside the test process.
 * StandIn supplies frames, Input, Screen and the platform. Each test builds scene objects from a
 * text layout, feeds fingers, mouse, wheel or keys frame by frame, and checks transforms, material
 * values, popup labels and printed output. The static constructor starts the app once for the
 * class. Each instance gets its own persistent-data folder and captured console, resets StandIn
 * and the AppConfig switches the tests flip, and Dispose undoes all of it. PlatformJobTests checks
 * the camera and the back key in a real Player against a server process, reading the Player's
 * scene dump.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.quavalia.fenmero;
using Lean;
using UnityEngine;
using Xunit;
using static InProcessEngine;

// Camera, touch, tile gestures, paving methods, reflections and platform helpers (issue 8), in process on the
// engine stand-in; the fingers are given to the engine's Input as the Player's drag and pinch give them.
public class PlatformTests : IDisposable
{
    /// <summary>
    /// One frame at 60 fps. Frames(seconds) runs round(seconds / Dt) frames: 0.1 s gives 6 frames,
    /// 4 s gives 240, and 25 * Dt gives 25.
    /// </summary>
    const float Dt = 1f / 60f;
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// The console is saved so Dispose can restore it. printed captures everything the app writes
    /// to Console, which the native-call test compares line by line.
    /// </summary>
    readonly StringWriter printed = new StringWriter();
    readonly string dataDir = TempFolders.Create("showroom-platform-");

    // The app's start (AppConfig's static constructor) runs offline here, so it calls no host.
    static PlatformTests() { StartTheAppOffline(); }

    public PlatformTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        StandIn.Reset();
        Console.SetOut(printed);
        // All four switches off and no area, so no camera turn, tile gesture or flash is left over
        // from another test.
        AppConfig.IsAutoRotateCamera = AppConfig.IsEnableTileOffset = AppConfig.IsEnableTileRotation = AppConfig.IsEnableMoveAreaShow = false;
        AppConfig.CurrentAreaTransform = null;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        StandIn.Reset();
        TempFolders.Delete(dataDir);
    }

    /// <summary>
    /// The count is worked out once per test as round(seconds / Dt), so a duration that is not a
    /// whole number of frames is rounded, not cut.
    /// </summary>
    static void Frames(float seconds) { for (int i = 0; i < Math.Round(seconds / Dt); i++) StandIn.RunFrame(Dt); }

    // Each top-level object of the layout into the scene, plus the Lean Touch object AppConfig makes at start.
    static Transform Build(string layout)
    {
        new GameObject("LeanTouch").AddComponent<LeanTouch>();
        Transform first = null;
        foreach (GameObject t in StandIn.ParseLayout(layout))
        {
            // Instantiate appends "(Clone)" to the name. Restoring the layout's name lets tests
            // Find the objects by their plain names.
            GameObject go = UnityEngine.Object.Instantiate(t);
            go.name = t.name;
            // Only the first top-level object is returned; the later ones still go into the scene.
            first = first ?? go.transform;
        }
        return first;
    }

    // As the Player's drag and pinch: down, moved, lifted, one frame each (the mouse follows one finger).
    static void Fingers(TouchPhase phase, bool mouse, params Vector2[] at)
    {
        // Each finger's id is its index, and all fingers share the one phase given.
        StandIn.SetTouches(at.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }).ToArray());
        StandIn.SetMousePosition(at[0]);
        // The mouse button is held from Began until Ended. Pinch passes false, so only the mouse
        // position follows the first finger and no click is made.
        if (mouse) StandIn.SetMouseButton(0, phase != TouchPhase.Ended);
        StandIn.RunFrame(Dt);
    }
    static void Drag(float dx, float dy)
    {
        // A three-frame drag from the screen's centre to centre + (dx, dy). The empty SetTouches
        // afterwards lifts every finger, so later frames see no touch.
        Vector2 a = new Vector2(Screen.width / 2f, Screen.height / 2f), b = a + new Vector2(dx, dy);
        Fingers(TouchPhase.Began, true, a); Fingers(TouchPhase.Moved, true, b); Fingers(TouchPhase.Ended, true, b);
        StandIn.SetTouches();
    }
    static void Pinch(float scale)
    {
        // The two fingers start 200 px apart around the centre and end 200 × scale apart: Pinch(4)
        // ends 800 px apart, Pinch(0.1) 20 px apart.
        Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f), h = new Vector2(100, 0), m = h * scale;
        Fingers(TouchPhase.Began, false, c - h, c + h); Fingers(TouchPhase.Moved, false, c - m, c + m); Fingers(TouchPhase.Ended, false, c - m, c + m);
        StandIn.SetTouches();
    }

    static float Yaw(Transform t) { return t.rotation.eulerAngles.y; }
    /// <summary>
    /// The smaller angle between two headings, from 0 to 180. For example Apart(350, 10): 350 - 10
    /// + 540 = 880, 880 % 360 = 160, |160 - 180| = 20.
    /// </summary>
    static float Apart(float a, float b) { return Math.Abs((a - b + 540f) % 360f - 180f); }

    /// <summary>
    /// Both cameras carry PanoramaCameraController. The area lies at (10, 0, 0) from the origin,
    /// which is a yaw of 90 degrees from where the cameras start.
    /// </summary>
    const string Cameras = "Room\n  Main Camera : {tag=MainCamera} Camera PanoramaCameraController\n"
        + "  360 Camera : {tag=360Camera} Camera PanoramaCameraController\n  Area : Transform {localPosition=(10,0,0)}\n";

    [Fact]
    public void PitchStaysWithin90DegreesAndTheFieldOfViewWithin35To90()
    {
        Transform main = Build(Cameras).Find("Main Camera");
        Camera camera = main.GetComponent<Camera>();
        // A few frames let the controllers start before any input.
        Frames(0.1f);
        Drag(0, 5000);
        Frames(4);
        // A 5000 px downward drag would pass the pole, but the pitch stops at 90.
        Assert.InRange(main.rotation.eulerAngles.x, 89f, 90.01f);
        Pinch(4);
        // Fingers moving four times apart zoom in only to the lowest field of view, 35. Four
        // pinches to a tenth zoom out only to 90.
        Assert.Equal(35f, camera.fieldOfView, 3);
        for (int i = 0; i < 4; i++) Pinch(0.1f);
        Assert.Equal(90f, camera.fieldOfView, 3);
    }

    [Fact]
    public void ASelectedAreaTurnsTheMainCameraAndThe360CameraTakesItsDirection()
    {
        Transform room = Build(Cameras);
        Frames(0.1f);
        // Selecting the area turns the main camera toward (10, 0, 0), that is to a yaw of 90, and
        // the 360 camera must end on the same yaw.
        AppConfig.CurrentAreaTransform = room.Find("Area");
        AppConfig.IsEnableMoveAreaShow = true;
        Frames(8);
        Assert.InRange(Yaw(room.Find("Main Camera")), 88f, 92f);
        Assert.InRange(Yaw(room.Find("360 Camera")), 88f, 92f);
    }

    [Fact]
    public void ALongSlowDragTurnsByEveryStep()
    {
        Transform main = Build(Cameras).Find("Main Camera");
        Frames(0.1f);
        Vector2 a = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Fingers(TouchPhase.Began, true, a);
        // Twenty thousand frames, each moving the finger 1 px. The expected yaw below counts every
        // one of these small steps.
        for (int i = 1; i <= 20000; i++) Fingers(TouchPhase.Moved, true, a + new Vector2(i, 0));
        Fingers(TouchPhase.Ended, true, a + new Vector2(20000, 0));
        StandIn.SetTouches();
        Frames(4);
        // 1 px a frame to the right turns the yaw by -0.2 degrees a frame: -4000 degrees in all, i.e. 320.
        Assert.InRange(Apart(Yaw(main), 320f), 0f, 1f);
    }

    [Fact]
    public void AfterTurningToAnAreaBelowOrAboveADragKeepsThePitch()
    {
        foreach (float y in new[] { -10f, 10f })
        {
            // An area at (10, -10, 0) is 45 degrees below the cameras, which is a pitch of +45. An
            // area at (10, 10, 0) is 45 degrees above, a pitch of -45 (315).
            Transform room = Build(Cameras.Replace("(10,0,0)", "(10," + y + ",0)")), main = room.Find("Main Camera");
            Frames(0.1f);
            AppConfig.CurrentAreaTransform = room.Find("Area");
            AppConfig.IsEnableMoveAreaShow = true;
            Frames(8);
            AppConfig.IsEnableMoveAreaShow = false;
            float pitch = main.rotation.eulerAngles.x;
            Assert.InRange(Apart(pitch, -Math.Sign(y) * 45f), 0f, 2f);
            // With the area turn switched off, a 10 px sideways drag must leave that pitch within
            // 1 degree.
            Drag(10, 0);
            Frames(4);
            Assert.InRange(Apart(main.rotation.eulerAngles.x, pitch), 0f, 1f);
            // Each of the two heights builds its room on a freshly reset engine.
            StandIn.Reset();
        }
    }

    [Fact]
    public void TouchManagerReadsOneFingerTwoFingersTheWheelAndTheUiLayer()
    {
        // The box sits in front of the main camera. The UI root's camera draws only layer 5, the
        // UI layer (mask 32 = 1 << 5), and its button lies under the same screen point.
        Transform room = Build("Room\n  Main Camera : {tag=MainCamera} Camera\n  Box : Transform {localPosition=(0,0,5)} BoxCollider\n"
            + "UI : {layer=UI} Transform {localPosition=(0,0,-100)}\n  Camera : {layer=UI} Camera {cullingMask=32} UICamera\n"
            + "  Button : {layer=UI} Transform {localPosition=(0,0,5)} BoxCollider\n");
        StandIn.SetMousePosition(new Vector2(960, 540));
        StandIn.SetMouseButton(0, true);    // input given for the next frame is read during it
        // The button is reported as the touched UI object, while a raycast through Camera.main
        // passes it and hits the box.
        Assert.True(TouchManager.IsSingleTouchBegan && TouchManager.IsOverUI);
        Assert.Equal("Button", TouchManager.TouchedUIObject.name);
        Assert.Equal("Box", TouchManager.GetRaycastHit(Camera.main).Value.transform.name);
        StandIn.RunFrame(Dt);
        StandIn.SetMousePosition(new Vector2(1010, 540));
        StandIn.RunFrame(Dt);
        Assert.True(TouchManager.IsSingleTouchMoved);
        // A 50 px mouse move reads as a drag delta of (5, 0).
        Assert.Equal(new Vector2(5, 0), TouchManager.SoloDragDelta);
        StandIn.SetMouseButton(0, false);
        // Releasing the button is read as Ended; one pointer gives no scale.
        Assert.True(TouchManager.IsSingleTouchEnded && !TouchManager.HasScale);
        room.Find("Box").gameObject.SetActive(false);
        // An inactive box is no longer hit, and the result is null rather than a default hit.
        Assert.Null(TouchManager.GetRaycastHit(Camera.main));
        StandIn.SetTouches(new Touch { fingerId = 0, position = new Vector2(860, 540) }, new Touch { fingerId = 1, position = new Vector2(1060, 540) });
        StandIn.RunFrame(Dt);
        StandIn.SetTouches(new Touch { fingerId = 0, position = new Vector2(810, 540), phase = TouchPhase.Moved }, new Touch { fingerId = 1, position = new Vector2(1110, 540), phase = TouchPhase.Moved });
        StandIn.RunFrame(Dt);
        Assert.True(TouchManager.HasScale);
        // The fingers go from 200 px to 300 px apart, and the pinch scale is the relative change:
        // (300 - 200) / 200 = 0.5.
        Assert.Equal(0.5f, TouchManager.PinchScale, 4);
        StandIn.SetAxis("Mouse ScrollWheel", -0.2f);
        // With no fingers down, the wheel's value is returned as the pinch scale unchanged.
        Assert.Equal(-0.2f, TouchManager.PinchScale, 4);
    }

    // A room the server hands out, opened as the app opens a downloaded one: the bundle file in the app's room folder,
    // the asset named by the room's code loaded from it and cloned, then set up; gives the room's mesh root.
    static Transform OpenRoom(string file, string code)
    {
        new GameObject("LeanTouch").AddComponent<LeanTouch>();
        string served = Path.Combine(AppContext.BaseDirectory, "data", "files", "scene_asset");
        // The bundle is copied from the test output's served files into the app's room folder,
        // where the app looks for a downloaded room.
        File.Copy(Path.Combine(served, file), AppConfig.RoomAssetDirectory + file);
        GameObject room = null;
        // The callback receives the asset named by code and clones it. The frames that follow are
        // needed because the callback may come later.
        AssetUtility.LoadAssetBundleImmediate(AppConfig.RoomAssetDirectory, served, file, code, o => room = UnityEngine.Object.Instantiate(o) as GameObject);
        FramesUntil(() => room != null);
        // InitScene must accept the room. It is what sets AppConfig.RoomSceneMeshRoot, which is
        // returned.
        Assert.True(new RoomSceneItemModel { code = code }.InitScene(room));
        return AppConfig.RoomSceneMeshRoot;
    }

    [Fact]
    public void OnASupportedAreaDragMovesPinchScalesAndTapTurnsTheTilesAndResetRestoresThem()
    {
        Transform floor = OpenRoom("kt01.bundle", "KT01").Find("DDZ/DDZ-01");
        // The values live on the shared material, so it is read again at each check.
        Material Mat() { return floor.GetComponent<Renderer>().sharedMaterial; }
        Frames(0.1f);
        Drag(0, 5000);                      // the camera turned down to the floor
        Frames(4);
        AppConfig.IsEnableTileOffset = true;
        Drag(100, 0);                       // the pattern follows the finger: offset = last uv - this uv
        Vector2 offset = ShaderUtility.GetGlobalOffset(Mat());
        // A 100 px sideways drag moves the offset between -0.03 and -0.025 in x only, and the red
        // layer gets the same offset.
        Assert.InRange(offset.x, -0.03f, -0.025f);
        Assert.Equal(0, offset.y, 5);
        Assert.Equal(offset, ShaderUtility.GetRedOffset(Mat()));
        Pinch(1.5f);                        // pinch scale 0.5 -> tiling 1 - 0.05, offset moved by the same part (in uv)
        Assert.Equal(0.95f, ShaderUtility.GetGlobalScaleWithoutLerp(Mat()), 4);
        // For example, an offset of -0.028 becomes -0.028 - 0.05 × -0.028 × 0.95 ≈ -0.0267.
        Assert.Equal(offset.x - 0.05f * offset.x * 0.95f, ShaderUtility.GetGlobalOffset(Mat()).x, 4);
        AppConfig.IsEnableTileOffset = false;
        // With offsets off and rotation on, a zero-length drag counts as a tap.
        AppConfig.IsEnableTileRotation = true;
        Drag(0, 0);                         // a tap turns every layer by 45 degrees
        Assert.Equal(45f, ShaderUtility.GetGlobalRotation(Mat()));
        // The red layer keeps the sine of its angle: sin 45° ≈ 0.7071.
        Assert.Equal(Mathf.Sin(Mathf.PI / 4), Mat().GetFloat("_RedRotationSin"), 4);
        PavingAreaUtility.Reset();
        // Reset brings the offset and the rotation back to zero.
        Assert.Equal(Vector2.zero, ShaderUtility.GetGlobalOffset(Mat()));
        Assert.Equal(0f, ShaderUtility.GetGlobalRotation(Mat()));
    }

    [Fact]
    public void AnAreaWithoutSupportIgnoresGesturesAndTheSelectedAreaFlashesFourTimes()
    {
        Transform wall = OpenRoom("ws01.bundle", "WS01").Find("QQZ/QQZ-01");    // its tiles scale and turn, but do not move
        Material mat = wall.GetComponent<Renderer>().sharedMaterial;
        Frames(0.1f);
        AppConfig.IsEnableTileOffset = true;
        Drag(100, 0);
        // The wall's offset stays at zero after the drag, while the same pinch as on the floor
        // still scales it to 0.95.
        Assert.Equal(Vector2.zero, ShaderUtility.GetGlobalOffset(mat));
        Pinch(1.5f);
        Assert.Equal(0.95f, ShaderUtility.GetGlobalScaleWithoutLerp(mat), 4);
        AppConfig.CurrentAreaTransform = wall;
        AppConfig.IsEnableMoveAreaShow = true;
        StandIn.RunFrame(Dt);
        // One frame after the wall is selected, its highlight shows the flash colour.
        Assert.Equal((Color)new Color32(237, 61, 67, 255), ShaderUtility.GetHighlightColor(mat));
        Frames(25 * Dt);
        // After 25 more frames the highlight is white again. After another 110 frames the flash
        // has ended: the show switch is off, the area is cleared and the colour stays white.
        Assert.Equal(Color.white, ShaderUtility.GetHighlightColor(mat));
        Frames(110 * Dt);
        Assert.False(AppConfig.IsEnableMoveAreaShow);
        Assert.Null(AppConfig.CurrentAreaTransform);
        Assert.Equal(Color.white, ShaderUtility.GetHighlightColor(mat));
    }

    [Fact]
    public void ASkyboxAreaWithoutATextureGivesNoAlphaAndTheOthersTheirs()
    {
        Transform sky = Build("Skybox\n  wall\n    wall-01\n  floor\n    floor-01 : UITexture {color=(1,1,1,0.5)}\n");
        var alphas = new List<float>();
        SkyBoxAreaUtility.GetReflectionAreaColorAlpha(sky.Find("wall"), alphas.Add);
        SkyBoxAreaUtility.GetReflectionAreaColorAlpha(sky.Find("floor"), alphas.Add);
        // The wall's child has no UITexture and gives no call; only the floor's child reports its
        // 0.5 alpha.
        Assert.Equal(new[] { 0.5f }, alphas);
    }

    /// <summary>
    /// A blank RGBA image of the given size, without mipmaps.
    /// </summary>
    static Texture2D Image(int w, int h) { return new Texture2D(w, h, TextureFormat.RGBA32, false); }

    static string Label(string path) { return Global.PopUpWindowRoot.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void EscapeTogglesFullScreenOnWindows()
    {
        // AppManager is made by the app's start. It is the object expected to handle Escape.
        Assert.NotNull(AppManager.Instance);
        StandIn.SetKeyDown(KeyCode.Escape);
        StandIn.RunFrame(Dt);
        // The first Escape goes to 1920x1080 full screen, and the second back to the 1706x960
        // window.
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        StandIn.SetKeyDown(KeyCode.Escape);
        StandIn.RunFrame(Dt);
        Assert.Equal((1706, 960, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    // Application.platform is the engine's UNITY_PLATFORM setting, read again by StandIn.Reset.
    void Platform(string name)
    {
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", name);
        StandIn.Reset();
        CreateUiRoot();
        // The print buffer is cleared so each platform's assertion sees only its own lines.
        printed.GetStringBuilder().Clear();
    }

    [Fact]
    public void NativeCallsGoToEachPlatformsSide()
    {
        Platform("WindowsPlayer");
        NativeManager.OpenURL("http://127.0.0.1/a");
        NativeManager.DialPhone("400");
        NativeManager.CallPhone("400");
        // On Windows, CallPhone shows an alert with a fixed title and the number. DialPhone and
        // the alert's Yes print nothing; only OpenURL does.
        Assert.Equal(("咨询电话", "400"), (Label("Alert/Title"), Label("Alert/Content")));
        // Notify delivers OnClick to the button as a click would.
        UICamera.Notify(Global.PopUpWindowRoot.Find("Alert/Yes").gameObject, "OnClick", null);
        NativeManager.SaveToGallery(Image(4, 2));
        Assert.Equal("图片已保存到相册", Label("ToastWithoutImage/Content"));
        Assert.Equal("OpenURL http://127.0.0.1/a\n", printed.ToString().Replace("\r", ""));

        Platform("Android");
        NativeManager.OpenURL("http://127.0.0.1/a");
        NativeManager.DialPhone("400");
        NativeManager.CallPhone("401");
        // On Android, CallPhone first asks with the number, and the native CallPhone is made only
        // after Yes. Each native call prints the method on the current activity, in call order.
        Assert.Equal("401", Label("ConfirmWithoutTitle/Content"));
        UICamera.Notify(Global.PopUpWindowRoot.Find("ConfirmWithoutTitle/Yes").gameObject, "OnClick", null);
        NativeManager.SaveToGallery(Image(4, 2));
        string activity = "Android: com.unity3d.player.UnityPlayer.currentActivity.";
        // SaveToGallery writes exactly one JPG into the screenshot folder and passes its path to
        // the activity.
        string gallery = Directory.GetFiles(AppConfig.ScreenshotDirectory, "*.jpg").Single();
        Assert.Equal(activity + "OpenURL(http://127.0.0.1/a)\n" + activity + "DialPhone(400)\n" + activity + "CallPhone(401)\n" + activity + "SaveToGallery(" + gallery + ")\n",
            printed.ToString().Replace("\r", ""));
        // Deleting this file leaves the folder empty, so the iPhone part's Single finds only its
        // own image.
        File.Delete(gallery);

        Platform("IPhonePlayer");
        NativeManager.OpenURL("http://127.0.0.1/a");
        NativeManager.CallPhone("402");
        UICamera.Notify(Global.PopUpWindowRoot.Find("ConfirmWithoutTitle/Yes").gameObject, "OnClick", null);
        NativeManager.SaveToGallery(Image(4, 2));
        Assert.Equal("OpenURL http://127.0.0.1/a\nOpenURL tel://402\n", printed.ToString().Replace("\r", ""));
        Texture2D saved = Image(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(Directory.GetFiles(AppConfig.ScreenshotDirectory, "*.jpg").Single())));
        Assert.Equal((4, 2), (saved.width, saved.height));
    }

    [Fact]
    public void TheFpsViewShowsTheFrameRateAndTheLoadingSpinnerTurns()
    {
        CreateUiRoot();
        ViewFrame.ViewManager.Instance.CreateView(ViewFrame.ViewID.ViewID_FPS);
        PopupsManager.ShowLoading();
        Frames(0.5f);
        string fps = Global.NormalWindowRoot.Find("ViewFPS(Clone)/FPS").GetComponent<UILabel>().text;
        Assert.StartsWith("FPS: ", fps);
        Assert.InRange(float.Parse(fps.Substring(5), System.Globalization.CultureInfo.InvariantCulture), 59f, 61f);
        // Half a second at 400 degrees a second is 200 degrees clockwise, which leaves z at 360 -
        // 200 = 160.
        Assert.InRange(Global.PopUpWindowRoot.Find("Loading/Spinner").localEulerAngles.z, 159f, 161f);   // 400 degrees a second, clockwise
    }
}

// The camera and the back key run from the Player against the replacement server, as a user runs them.
public class PlatformJobTests : IDisposable
{
    readonly ServerProcess server = ServerProcess.Start();
    PlayerProcess player;

    public void Dispose()
    {
        // The Player is made inside the test and may not exist when Dispose runs.
        player?.Dispose();
        server.Dispose();
    }

    // The `scene` command's camera lines, once they satisfy the condition.
    string Cameras(Func<string, bool> match)
    {
        // Polls the scene dump until the camera lines satisfy match, then returns those lines.
        return CameraLines(player.SceneUntil(scene => match(CameraLines(scene)), "the cameras as expected"));
    }

    /// <summary>
    /// Keeps only the lines of cameras, trimmed and joined with newlines, so whole-string
    /// comparisons ignore indentation and other objects.
    /// </summary>
    static string CameraLines(string scene) { return string.Join("\n", scene.Split('\n').Where(l => l.Contains("camera fov")).Select(l => l.Trim())); }

    [Fact]
    public void InTheOpenRoomDragTurnsPinchZoomsTheFunctionModeTurnsByItselfAndBothCamerasAgree()
    {
        server.CreateAccount("13900000081", "abc1234");
        player = PlayerProcess.Start(server);
        // This test logs in through the login form instead of a saved login.
        player.Do("type UserInput 13900000081", "type PwdInput abc1234", "click LoginBtn");
        player.OpenLivingRoom();
        Cameras(c => c.Contains("Main Camera: camera fov 60, rotation (0.0, 0.0, 0.0)"));
        player.Do("drag 100 0", "pinch 1.5", "wait 2");
        // The 100 px drag right turns both cameras to a yaw of 340: 100 × -0.2 = -20 degrees, the
        // same rate as the in-process long drag. The pinch takes the field of view from 60 to 45.
        Assert.Equal("Main Camera: camera fov 45, rotation (0.0, 340.0, 0.0)\n360 Camera: camera fov 45, rotation (0.0, 340.0, 0.0)",
            Cameras(c => c.Contains("fov 45")));
        player.Do("click BtnFunction", "wait 5");
        string turned = Cameras(c => !c.Contains("340.0"));
        // The backreference \1 makes the 360 camera's yaw equal the main camera's. The turn goes
        // on from 340, so after 5 seconds it lies between 341 and 359.
        var yaw = System.Text.RegularExpressions.Regex.Match(turned, @"^Main Camera: camera fov 45, rotation \(0\.0, (\d+\.\d), 0\.0\)\n360 Camera: camera fov 45, rotation \(0\.0, \1, 0\.0\)$");
        Assert.True(yaw.Success, turned);
        Assert.InRange(float.Parse(yaw.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 341f, 359f);   // about 3 degrees a second
    }

    [Fact]
    public void OnAndroidTheUserAgreementLinkAndTheBackKeyGoToTheDevicesSide()
    {
        player = PlayerProcess.Start(server, env: new Dictionary<string, string> { ["UNITY_PLATFORM"] = "Android" });
        player.ShowUntil("[ViewLogin(Clone)]");
        player.Do("click RegUser", "click UserAgreement");
        // The agreement link goes to the server's /agreement page through the activity's OpenURL.
        player.WaitForLine(l => l == "Android: com.unity3d.player.UnityPlayer.currentActivity.OpenURL(" + server.BaseUrl + "/agreement)");
        player.Do("key Escape");
        // Escape on Android calls the activity's OnBackHome.
        player.WaitForLine(l => l == "Android: com.unity3d.player.UnityPlayer.currentActivity.OnBackHome()");
    }
}
