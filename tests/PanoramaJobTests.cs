/*
 * Drives a Player process against a local server process through the whole panorama flow: naming,
 * capture, upload, the share buttons, a failed check and a second panorama of the same room. xUnit
 * makes a new instance for each test, so each test gets its own server with one account created in
 * the constructor. InLivingRoom starts a Player that is already logged in and records it in runs,
 * so that Dispose stops every Player before the server. The assertions read the Player's screen
 * dump (Show, ShowUntil), its output and error streams, and the files that the server and the app
 * write under their data folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavalia.fenmero;
using LitJson;
using UnityEngine;
using Xunit;

// Panoramas (issue 7): made in the room from the Player, uploaded to the replacement server and shared.
public class PanoramaJobTests : IDisposable
{
    /// <summary>
    /// The account's number is used both by the server account and by the login saved into each
    /// Player. Room is the folder under the server's data directory where the living room's images
    /// are expected, and the share test also builds the thumbnail URL from it.
    /// </summary>
    const string Mobile = "13900000070";
    const string Room = "files/panorama/1/101";
    readonly ServerProcess server = ServerProcess.Start();
    /// <summary>
    /// Every Player started by InLivingRoom, kept here so Dispose can stop each one.
    /// </summary>
    readonly List<IDisposable> runs = new List<IDisposable>();

    /// <summary>
    /// The account must exist before any Player starts, so the login saved by InLivingRoom is
    /// accepted.
    /// </summary>
    public PanoramaJobTests() { server.CreateAccount(Mobile, "abc1234"); }

    public void Dispose()
    {
        // The Players are stopped first, then the server they talk to.
        foreach (IDisposable run in runs) run.Dispose();
        server.Dispose();
    }

    // The Player of a user who kept the password, with the living room (scene 101) opened from home.
    PlayerProcess InLivingRoom(string platform = null)
    {
        // UNITY_PLATFORM is set only when a platform is asked for; otherwise the Player runs with
        // its default. The prepare step writes the mobile and password into the Player's data
        // folder before it starts, so the app comes up logged in.
        PlayerProcess player = PlayerProcess.Start(server, env: platform == null ? null : new Dictionary<string, string> { ["UNITY_PLATFORM"] = platform },
            prepare: dir => PlayerProcess.SaveUserLogin(dir, Mobile, "abc1234"));
        // The Player is recorded before the room is opened, so it is still disposed if
        // OpenLivingRoom fails.
        runs.Add(player);
        return player.OpenLivingRoom();
    }

    // BtnShare, then the name dialog once the check answered.
    static string OpenShare(PlayerProcess player)
    {
        player.Do("click BtnShare");
        // Returns whichever screen comes first: the name dialog when the check passes, or the
        // confirm when the check fails or the room already has a panorama.
        return player.ShowUntil(s => s.Contains("CreatePanoramaContainer") || s.Contains("[ConfirmWithoutTitle]"), "the name dialog or the confirm");
    }

    static Texture2D Jpg(string file)
    {
        // The 2x2 size is only a starting size, since LoadImage resizes the texture to the decoded
        // image. The assert fails with the file's path when the bytes do not decode.
        var tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        Assert.True(tex.LoadImage(File.ReadAllBytes(file)), file);
        return tex;
    }

    /// <summary>
    /// The thumbnail and the six cube faces; these names are the file names both on the server and
    /// in the app's cache.
    /// </summary>
    static readonly string[] Images = { "thumbnail", "front", "back", "left", "right", "up", "down" };

    [Fact]
    public void APanoramaIsNamedMadeFromTheRoomsCameraUploadedAndOffersTheShareButtons()
    {
        PlayerProcess player = InLivingRoom();
        // The TV cabinet replaced by the long one (furniture 1002) first: its id goes with the panorama.
        player.Do("click BtnDecoration");
        player.ShowUntil("PrefabFurnitureTypeItem");
        player.Do("click PrefabFurnitureTypeItem");
        player.ShowUntil("DownloadLabel");
        // The first click on the second furniture item starts its download. After the label is
        // gone, the second click picks it and the commit puts it in the room.
        player.Do("click PrefabFurnitureItem#2");
        player.ShowUntilGone("DownloadLabel", 20);
        player.Do("click PrefabFurnitureItem#2", "wait 0.5", "click ViewWholeFurnitureSelect(Clone)/ViewContainer/BtnCommit", "wait 1");
        player.Do("click BtnShare");
        // The loading toast is read immediately after the click, while the check is still running.
        Assert.Contains("Content: label \"加载数据，请稍后...\"", player.Show());
        string screen = player.ShowUntil("CreatePanoramaContainer");
        // Only the end of the default name is fixed; any prefix is accepted.
        Assert.Matches("Name_Input: input \".+全景分享: 现代简约现代客厅\"", screen);
        Assert.DoesNotContain("[Loading]", screen);

        // Typing nothing empties the input. Sure then gives the empty-name toast, and the dialog
        // stays open.
        player.Do("type Name_Input", "click Sure_Button");
        screen = player.Show();
        Assert.Contains("Content: label \"全景名称为空!\"", screen);
        Assert.Contains("CreatePanoramaContainer", screen);

        player.Do("wait 2.5", "type Name_Input 客厅全景", "click Sure_Button");
        screen = player.Show();
        // The capture has the size of the windowed screen (1706x960, the windowed resolution
        // checked in RuleTests).
        Assert.Contains("Capture_Texture: texture 1706x960", screen);
        // The progress slider is read mid-way and then again. The second value must be larger, so
        // the bar advances rather than jumping straight to the end.
        float first = float.Parse(Regex.Match(screen, @"PanoramaProgress: slider ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        Assert.InRange(first, 0.1f, 0.9f);
        screen = player.Show();
        Assert.True(float.Parse(Regex.Match(screen, @"PanoramaProgress: slider ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) > first, screen);
        screen = player.ShowUntil("QQ_Button", 20);
        // The share view's first children must be the close button and a grid starting with the
        // two buttons named here. The save container must not be present.
        Assert.Contains("ShareContainer\n    ShareClose_Button: button\n    Buttons_Grid\n      WeChat_Button: button\n      WeChatMoment_Button: button", screen);
        Assert.DoesNotContain("SaveContainer", screen);

        // The server keeps the seven JPGs (faces 1024 square, thumbnail 512 wide) and the name; the app caches them too.
        foreach (string image in Images)
        {
            Texture2D jpg = Jpg(Path.Combine(server.DataDir, Room, image + ".jpg"));
            // A thumbnail 512 wide at the capture's aspect is 512 × 960 / 1706 ≈ 288 high.
            Assert.Equal(image == "thumbnail" ? (512, 288) : (1024, 1024), (jpg.width, jpg.height));
        }
        string stored = File.ReadAllText(Path.Combine(server.DataDir, "panoramas.json"));
        Assert.Contains("\"name\": \"客厅全景\"", stored);
        // The product ids carry furniture 1002, chosen in the decoration steps above.
        Assert.Contains("\"product_ids\": \"1002\"", stored);
        // The app writes its cache after the upload, so the test polls for the folder and all
        // seven files instead of checking once.
        Wait.Until(() => Directory.Exists(Path.Combine(player.DataDir, "Panorama/101")) && Images.All(i => File.Exists(Path.Combine(player.DataDir, "Panorama/101", i + ".jpg"))), "the seven cached images");
    }

    [Fact]
    public void TheShareButtonsSendTheLinkWithTitleAndThumbnailToWeChatMomentsAndQQ()
    {
        // On the Android platform each share button writes a "share to <platform>:" line with its
        // JSON to the Player's output, and a share result to its error stream.
        PlayerProcess player = InLivingRoom("Android");
        OpenShare(player);
        // Sure with the default name untouched.
        player.Do("click Sure_Button");
        player.ShowUntil("QQ_Button", 20);
        // Lines that were already printed are skipped when waiting for the share lines.
        int from = player.LineCount;
        player.Do("click WeChat_Button", "click WeChatMoment_Button", "click QQ_Button");
        // The thumbnail is expected as a JSON fragment with the server's URL. The link is the
        // server's share page for this panorama.
        string thumbnail = "\"imageUrl\":\"" + server.BaseUrl + "/" + Room + "/thumbnail.jpg\"", link = server.BaseUrl + "/share/1/101";
        foreach (string platform in new[] { "WeChat", "WeChatMoments", "QQ" })
        {
            player.WaitForLine(l => l.StartsWith("ShareSDK share to " + platform + ": "), from);
            string line = Regex.Match(player.Output, "^ShareSDK share to " + platform + ": .*$", RegexOptions.Multiline).Value;
            Assert.Contains(thumbnail, line);
            Assert.Matches("\"text\":\".+全景分享: 现代简约现代客厅\"", line);
            // Only the QQ share has a fixed title; the other two only need a non-empty one.
            Assert.Matches("\"title\":\"" + (platform == "QQ" ? "VR全景" : "[^\"]+") + "\"", line);
            // The QQ share carries the link under titleUrl, and the two others under url.
            Assert.Contains((platform == "QQ" ? "\"titleUrl\":\"" : "\"url\":\"") + link + "\"", line);
        }
        // One share result per button.
        Wait.Until(() => Regex.Matches(player.Errors, "share result :").Count == 3, "three share results");
    }

    // Once the saved password changed elsewhere, the check and the upload fail as they do on any failure: the
    // confirm, then the failure toast that ends the share view.
    [Fact]
    public void SharingOnceThePasswordChangedElsewhereEndsInTheFailureToast()
    {
        PlayerProcess player = InLivingRoom();
        // Resets the password through the forget flow with the code the server sent. The password
        // saved in the Player no longer matches.
        server.Call("get_identifying_code", ("mobile", Mobile), ("type", "forget"));
        server.Call("edit_user_password", ("mobile", Mobile), ("password", "elsewhere1"), ("vcode", server.SmsCode(Mobile, "forget")));
        string screen = OpenShare(player);
        // The failed check shows the confirm instead of the name dialog, and the loading toast is
        // gone.
        Assert.Contains("[ConfirmWithoutTitle]", screen);
        Assert.DoesNotContain("[Loading]", screen);
        // Yes goes on to the name dialog anyway. The upload then fails, and the failure toast must
        // come without any share view.
        player.Do("click Yes");
        player.ShowUntil("CreatePanoramaContainer");
        player.Do("click Sure_Button");
        Assert.DoesNotContain("[ViewShare", player.ShowUntil("Content: label \"全景创建失败！\"", 20));
    }

    [Fact]
    public void AnotherPanoramaOfTheSameRoomIsConfirmedFirstAndReplacesTheFirst()
    {
        PlayerProcess player = InLivingRoom();
        OpenShare(player);
        player.Do("click Sure_Button");
        player.ShowUntil("QQ_Button", 20);
        // Closing the share view must not leave a share view behind.
        player.Do("click ShareClose_Button");
        Assert.DoesNotContain("[ViewShare", player.ShowUntilGone("ShareContainer"));

        string screen = OpenShare(player);
        // The second share finds the room's panorama already on the server and asks first, with
        // Yes and Cancel buttons.
        Assert.Contains("Content: label \"当前设备已经创建过全景，需要重新生成全景。\"", screen);
        Assert.Contains("Yes: label \"是\", button\n  No: label \"取消\", button", screen);
        // Cancel closes the confirm and opens nothing else.
        player.Do("click No");
        Assert.DoesNotContain("[ViewShare", player.ShowUntilGone("[ConfirmWithoutTitle]"));

        OpenShare(player);
        player.Do("click Yes");
        // After Yes, the name dialog comes with the confirm already closed.
        screen = player.ShowUntil("CreatePanoramaContainer");
        Assert.DoesNotContain("[ConfirmWithoutTitle]", screen);
        player.Do("type Name_Input 客厅新全景", "click Sure_Button");
        player.ShowUntil("QQ_Button", 20);

        string stored = File.ReadAllText(Path.Combine(server.DataDir, "panoramas.json"));
        Assert.Contains("\"name\": \"客厅新全景\"", stored);
        // Exactly one scene_id in the store: the second panorama replaced the first and was not
        // added beside it.
        Assert.Single(Regex.Matches(stored, "\"scene_id\""));
        // The app reads the new panorama back and keeps it per scene.
        string saved = Path.Combine(player.DataDir, "Data/Server/Panorama/PanoramaResponseModel_101.json");
        // The file may exist with the first panorama for a while, so the test polls until it
        // parses with the second name.
        Wait.Until(() => File.Exists(saved) && JsonMapper.ToObject<PanoramaResponseModel>(File.ReadAllText(saved)).body.name == "客厅新全景", "the read-back of the second panorama");
    }
}
