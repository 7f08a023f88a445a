using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavalia.fenmero;
using UnityEngine;
using Xunit;

// The cabinet jobs (issue 6) on the living room's TV cabinet (units A, B, C; A and B with doors), each run from the
// Player against the replacement server: unit parts, door panels, compose order and unit visibility.
public class CabinetJobTests : IDisposable
{
    const string Mobile = "13900000060";
    const string Settings = "ViewFurnitureSettingSelect(Clone)/ViewContainer/";
    const string Doors = "ViewGMBSettingSelect(Clone)/ViewContainer/";
    const string Compose = "ViewFurntureComposeSettings(Clone)/ViewContainer/";
    readonly ServerProcess server = ServerProcess.Start();
    PlayerProcess player;

    public CabinetJobTests() { server.CreateAccount(Mobile, "abc1234"); }

    public void Dispose()
    {
        player?.Dispose();
        server.Dispose();
    }

    // A logged-in user downloads and opens the living room, shows the hotspots and clicks the TV cabinet's.
    PlayerProcess AtTheCabinet()
    {
        player = PlayerProcess.Start(server, prepare: dir => PlayerProcess.SaveUserLogin(dir, Mobile, "abc1234")).OpenLivingRoom();
        player.Do("click BtnDecoration", "click PrefabFurnitureDragItem");
        player.ShowUntil(Shown("ViewFurnitureSettingSelect"), "the cabinet settings");
        return player;
    }

    // Whether the view's container is faded in (a hidden view shows "ViewContainer: alpha 0.00").
    static Func<string, bool> Shown(string view, bool shown = true)
    {
        return screen => Regex.IsMatch(screen, @"\[" + view + @"\(Clone\)\]\n  ViewContainer\n") == shown;
    }

    static string Unit(string scene, string code) { return Regex.Match(scene, "\n      " + Regex.Escape(code) + ": [^\n]*").Value.Trim(); }

    // The texts of the labels named `label` in the part of the screen from `from` to the next `to`, in order.
    static string Labels(string screen, string from, string to, string label = "Name")
    {
        int start = screen.IndexOf(from, StringComparison.Ordinal);
        string part = screen.Substring(start, screen.IndexOf(to, start, StringComparison.Ordinal) - start);
        return string.Join(", ", Regex.Matches(part, " " + label + ": label \"([^\"]*)\"").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void AUnitAndTheHandlesAreSwappedAndTexturedOnCommitAndCancelCloses()
    {
        AtTheCabinet().Do("click " + Settings + "BtnCancel");
        player.ShowUntil(Shown("ViewFurnitureSettingSelect", false), "the settings closed");
        player.Do("click PrefabFurnitureDragItem");
        string screen = player.ShowUntil(s => Shown("ViewFurnitureSettingSelect")(s) && s.Contains("铜拉手"), "the handles");
        Assert.Equal("拉手, 单元柜", Labels(screen, "[ViewFurnitureSettingSelect", "CabinetContainer", "Label"));

        // The handles' tab comes first: brass for them. Then the drawer unit in place of unit A, downloaded at the first click.
        player.Do("click 0/TextureContainer/PrefabTextureItem#1", "click PrefabTabUnit#2").ClickShown("1/UnitCabinetContainer/PrefabFurnitureItem#3");
        player.UntilOnDisk("Asset/Furniture/gdsg-01-a-2.bundle");
        player.ShowUntilGone("%\"");
        player.Do("click 1/UnitCabinetContainer/PrefabFurnitureItem#3").ClickShown("1/TextureContainer/PrefabTextureItem#2", Settings + "BtnCommit");
        player.ShowUntil(Shown("ViewFurnitureSettingSelect", false), "the settings closed");

        // The settings close once the first tab's parts report back: the room once the new unit and both handles are textured.
        string scene = player.SceneUntil(s => Regex.Matches(s, @"(GDSG-01-A|HandleKnob-01)\(2\): [^\n]*texture 4x4").Count == 3, "the new unit and handles textured");
        Assert.Equal("", Unit(scene, "GDSG-01-A"));
        Assert.Equal("GDSG-01-A(2): material gdsg-01-a(2) (AC/Lightmapped/Diffuse), texture 4x4, colour (1.00, 1.00, 1.00, 1.00), at (-0.60, 0.30, 2.80)", Unit(scene, "GDSG-01-A(2)"));
        Assert.Matches(@"\n      gdsg\n        gdsg-01-a\(2\)\n", scene);
        Assert.Equal(2, Regex.Matches(scene, @"HandleKnob-01\(2\): material handleknob-01\(2\) \(AC/Lightmapped/Diffuse\), texture 4x4").Count);
    }

    [Fact]
    public void AnotherVariantOfAUnitTakesThePlaceOfTheLastOneInTheRoomAndInItsSkybox()
    {
        // A third unit A, GDSG-01-A(3), made as the drawer unit A(2) is.
        string list = File.ReadAllText(Path.Combine(server.DataDir, "catalogue/get_new_model_list.json"));
        string a2 = Regex.Match(list, "\n  \\{\"id\": \"1005\".*").Value;
        server.WriteData("catalogue/get_new_model_list.json", list.Replace(a2, a2 + a2.Replace("1005", "1099").Replace("A(2)", "A(3)").Replace("a-2.bundle", "a-3.bundle").Replace("抽屉", "玻璃")));
        server.WriteData("files/model_asset/gdsg-01-a-3.bundle", File.ReadAllText(Path.Combine(server.DataDir, "files/model_asset/gdsg-01-a-2.bundle")).Replace("(2)", "(3)"));
        foreach (var (name, file) in new[] { ("抽屉单元柜", "gdsg-01-a-2"), ("玻璃单元柜", "gdsg-01-a-3") })
        {
            if (player == null) AtTheCabinet(); else player.ClickShown("PrefabFurnitureDragItem").ShowUntil(Shown("ViewFurnitureSettingSelect"), "the cabinet settings");
            string screen = player.Do("click PrefabTabUnit#2").ShowUntil("\"" + name + "\"");
            string unit = "1/UnitCabinetContainer/PrefabFurnitureItem#" + (Labels(screen, "UnitCabinetContainer", "TextureContainer").Split(", ").ToList().IndexOf(name) + 1);
            player.Do("click " + unit);
            player.UntilOnDisk("Asset/Furniture/" + file + ".bundle");
            player.ShowUntilGone("%\"");
            player.Do("click " + unit).ClickShown(Settings + "BtnCommit");
            player.ShowUntil(Shown("ViewFurnitureSettingSelect", false), "the settings closed");
        }
        string scene = player.SceneUntil(s => s.Contains("GDSG-01-A(3): "), "unit A(3) in the room");
        Assert.DoesNotContain("gdsg-01-a(2)", scene.ToLower());
        Assert.Contains("\n      gdsg\n        gdsg-01-a(3)\n", scene);
    }

    [Fact]
    public void TheDoorPanelsOfEachUnitAreReplacedOrTexturedAndTheSettingsComeBack()
    {
        AtTheCabinet().Do("click " + Settings + "BtnGM");
        string screen = player.ShowUntil("LabelCabinet: label \"现代电视柜 的柜门设置\"");
        Assert.Equal("A 柜门, B 柜门", Labels(screen, "[ViewGMBSettingSelect", "CabinetContainer", "Label"));
        Assert.Equal("原装柜门, 格栅柜门", Labels(screen, "[ViewGMBSettingSelect", "GMTextureContainer"));

        // Unit A gets the grille door (downloaded at the first click) with an oak panel; unit B's own door a walnut panel.
        player.Do("click 0/GMContainer/PrefabGMFurnitureItem#2");
        player.UntilOnDisk("Asset/Furniture/gm-01-2.bundle");
        player.ShowUntilGone("%\"");
        // The grille door's swatches replace the others once its material group is read.
        player.Do("click 0/GMContainer/PrefabGMFurnitureItem#2").ClickShown("0/GMTextureContainer/GMBTextureContainer/PrefabGMTextureItem#1",
            Doors + "TabContanier/PrefabTabUnit#2", "1/GMTextureContainer/GMBTextureContainer/PrefabGMTextureItem#2", Doors + "BtnCommit");
        player.ShowUntil(s => Shown("ViewGMBSettingSelect", false)(s) && Shown("ViewFurnitureSettingSelect")(s), "back to the settings");

        // The door settings close once the first unit's doors report back: the room once both units' panels are textured.
        string scene = player.SceneUntil(s => Regex.Matches(s, @"GMB-01(\(2\)|-B): [^\n]*texture 4x4").Count == 2, "both units' door panels textured");
        Assert.DoesNotContain("GMB-01:", scene);
        Assert.DoesNotContain("GMK-01:", scene);
        Assert.Contains("GMB-01(2): material gmb-01(2) (AC/Lightmapped/Diffuse), texture 4x4", scene);
        Assert.Contains("GMK-01(2): material gmk-01(2) (AC/Lightmapped/Diffuse), texture none", scene);
        Assert.Contains("GMB-01-B: material gdsg-01-door-b (AC/Lightmapped/Diffuse), texture 4x4", scene);
    }

    [Fact]
    public void ComposeLaysTheNumberedUnitsOutInOrderAndHidesTheRestButAsksForAsManyAsThePieceHolds()
    {
        // Both tabs opened: each reports back, and the panel is filled anew each time.
        AtTheCabinet().Do("click PrefabTabUnit#2", "click " + Settings + "BtnCompose");
        string screen = player.ShowUntil(s => Shown("ViewFurntureComposeSettings")(s) && s.Contains("单元柜 C"), "the compose panel");
        Assert.Equal("单元柜 A, 单元柜 B, 单元柜 C", Labels(screen, "CheckedFurnitureContainer", "BtnCommit"));
        Assert.DoesNotContain("Exception", player.Errors);

        // C and A let go of their numbers: one unit left where the TV cabinet holds two.
        player.Do("click PrefabUnitFurnitureItem#3", "click PrefabUnitFurnitureItem#1", "click " + Compose + "BtnCommit");
        Assert.Contains("Content: label \"请再选择 1个 家具柜,谢谢！\"", player.ShowUntil("[ToastWithoutImage]"));

        // B is numbered again first, then A: B goes left of A.
        player.Do("click PrefabUnitFurnitureItem#2", "click PrefabUnitFurnitureItem#2", "click PrefabUnitFurnitureItem#1", "wait 0.1");
        Assert.Equal("单元柜 B, 单元柜 A", Labels(player.Show(), "CheckedFurnitureContainer", "BtnCommit"));
        player.Do("click " + Compose + "BtnCommit");
        player.ShowUntil(s => Shown("ViewFurntureComposeSettings", false)(s) && Shown("ViewFurnitureSettingSelect")(s), "back to the settings");

        string scene = player.Scene();
        Assert.EndsWith("at (-0.60, 0.30, 2.80)", Unit(scene, "GDSG-01-B"));
        Assert.EndsWith("at (0.00, 0.30, 2.80)", Unit(scene, "GDSG-01-A"));
        Assert.Equal("", Unit(scene, "GDSG-01-C"));

        // With no unit list from the server (none cached, none served) the panel opens empty, with no error.
        File.Delete(Path.Combine(player.DataDir, "Data/Server/FurnitureModelResponseModel.json"));
        File.Delete(Path.Combine(server.DataDir, "catalogue/get_new_model_list.json"));
        player.Do("click " + Settings + "BtnCompose");
        server.WaitForLine(l => l.Contains("/get_new_model_list -> 404"));
        Assert.DoesNotContain("PrefabUnitFurnitureItem", player.ShowUntil(Shown("ViewFurntureComposeSettings"), "the compose panel"));
        Assert.DoesNotContain("NullReferenceException", player.Errors);
    }

    [Fact]
    public void UntickingAUnitHidesItInTheRoomAtOnceAndComposeLeavesItOut()
    {
        AtTheCabinet().Do("click " + Settings + "BtnVisiable");
        string screen = player.ShowUntil("FurnitureName: label \"单元柜 C\"");
        Assert.Equal("单元柜 A, 单元柜 B, 单元柜 C", Labels(screen, "[ViewFurntureVisiable", "BtnCommit", "FurnitureName"));
        Assert.NotEqual("", Unit(player.Scene(), "GDSG-01-C"));

        player.Do("click PrefabVisibleFurnitureItem#3");
        string scene = player.Scene();
        Assert.Equal("", Unit(scene, "GDSG-01-C"));
        Assert.NotEqual("", Unit(scene, "GDSG-01-B"));
        Assert.Contains("PrefabVisibleFurnitureItem: toggle off", player.Show());

        // Back in the settings, the compose panel numbers only the units still shown.
        player.Do("click ViewFurntureVisiable(Clone)/ViewContainer/BtnCommit", "wait 0.5", "click " + Settings + "BtnCompose");
        screen = player.ShowUntil(s => Shown("ViewFurntureComposeSettings")(s) && s.Contains("单元柜 B"), "the compose panel");
        Assert.Equal("单元柜 A, 单元柜 B", Labels(screen, "CheckedFurnitureContainer", "BtnCommit"));

        // With no unit list from the server (none cached, none served) the panel lists no unit, with no error.
        File.Delete(Path.Combine(player.DataDir, "Data/Server/FurnitureModelResponseModel.json"));
        File.Delete(Path.Combine(server.DataDir, "catalogue/get_new_model_list.json"));
        player.Do("click ViewFurntureComposeSettings(Clone)/ViewContainer/BtnCancel", "wait 0.5", "click " + Settings + "BtnVisiable");
        server.WaitForLine(l => l.Contains("/get_new_model_list -> 404"));
        Assert.DoesNotContain("PrefabVisibleFurnitureItem", player.ShowUntil(Shown("ViewFurntureVisiable"), "the visibility panel"));
        Assert.DoesNotContain("NullReferenceException", player.Errors);
    }
}

// Rules the cabinet jobs rest on, in process on the engine stand-in: each unit or door scheme reports back once,
// after its work, without a model load (a scene default) or with a load that gives nothing (no asset).
public class CabinetRuleTests : IDisposable
{
    readonly List<bool> reports = new List<bool>();
    readonly Transform cabinet;

    public CabinetRuleTests()
    {
        StandIn.Reset();
        GameObject room = UnityEngine.Object.Instantiate(StandIn.ParseLayout("Room\n  GDSG\n"
            + "    GDSG-01-A : MeshFilter Renderer {sharedMaterial=body} FurnitureRecordScheme {FurnitureType=UNIT; code=GDSG-01-A}\n"
            + "      GMB-01 : MeshFilter Renderer {sharedMaterial=door}\n      GMK-01 : MeshFilter Renderer {sharedMaterial=frame}\n"
            + "  Skybox\n    gdsg\n      gdsg-01-a\n")[0]);
        cabinet = room.transform.Find("GDSG");
        AppConfig.SkyboxRoot = room.transform.Find("Skybox");
        foreach (string code in new[] { "GDSG-01-A", "GMB-01", "GMK-01" })
            PavingManager.Instance.FurnitureModeDic[code] = GameUtility.FindChild(cabinet, code).transform;
    }

    public void Dispose() { StandIn.Reset(); }

    static FurnitureOperateScheme Part(string code, int sceneDefault = 1, string type = "local")
    {
        return new FurnitureOperateScheme(new FurnitureTypeItemModel { type = type }, new FurnitureItemModel { code = code, is_scene_default = sceneDefault }, null, null, false);
    }

    static GMFurnitureOperateScheme Door(int sceneDefault, FurnitureOperateScheme panel, FurnitureOperateScheme frame)
    {
        return new GMFurnitureOperateScheme { GMFurnitureItemModel = new FurnitureItemModel { code = "GM-01", is_scene_default = sceneDefault },
            GMBFurnitureOperateScheme = panel, GMKFurnitureOperateScheme = frame };
    }

    [Fact]
    public void AUnitSchemeReportsOnceWhetherItRestoresTheDefaultOrItsModelGivesNothing()
    {
        PavingManager.Instance.OnPavingFurnitureList(cabinet, new List<FurnitureOperateScheme> { Part("GDSG-01-A", 1, "unit") }, reports.Add);
        Assert.Equal(new[] { true }, reports);
        reports.Clear();
        PavingManager.Instance.OnPavingFurnitureList(cabinet, new List<FurnitureOperateScheme> { Part("GDSG-01-A(2)", 0, "unit") }, reports.Add);
        Assert.Equal(new[] { true }, reports);
        Assert.True(cabinet.Find("GDSG-01-A").gameObject.activeSelf);
    }

    [Fact]
    public void ADoorSchemeReportsOnceForPanelAndFrameAndFalseOnceForALostPartOrAModelThatGivesNothing()
    {
        var doors = new List<GMFurnitureOperateScheme> { Door(1, Part("GMB-01"), Part("GMK-01")), Door(1, Part("GMB-01"), null) };
        PavingManager.Instance.OnPavingGMFurnitureList(cabinet, doors, reports.Add);
        Assert.Equal(new[] { true, true }, reports);
        reports.Clear();
        PavingManager.Instance.OnPavingGMFurnitureList(cabinet, new List<GMFurnitureOperateScheme> { Door(0, Part("GMB-01(2)"), null) }, reports.Add);
        Assert.Equal(new[] { false }, reports);
        reports.Clear();
        UnityEngine.Object.Destroy(cabinet.Find("GDSG-01-A/GMK-01").gameObject);
        StandIn.RunFrame(0.02f);
        PavingManager.Instance.OnPavingGMFurnitureList(cabinet, new List<GMFurnitureOperateScheme> { Door(1, null, Part("GMK-01")) }, reports.Add);
        UnityEngine.Object.Destroy(cabinet.Find("GDSG-01-A/GMB-01").gameObject);
        StandIn.RunFrame(0.02f);
        PavingManager.Instance.OnPavingGMFurnitureList(cabinet, new List<GMFurnitureOperateScheme> { Door(1, Part("GMB-01"), null) }, reports.Add);
        Assert.Equal(new[] { false, false }, reports);
    }

    [Fact]
    public void ComposeWithNoUnitsChosenOrNoneShownReportsOnceAndHidesNothing()
    {
        int done = 0;
        var piece = new FurnitureItemModel { code = "GDSG-01", move_position = "X" };
        PavingManager.Instance.SortFurniture(piece, cabinet, new List<FurnitureItemModel>(), () => done++);
        Assert.True(cabinet.Find("GDSG-01-A").gameObject.activeSelf);
        cabinet.Find("GDSG-01-A").gameObject.SetActive(false);
        PavingManager.Instance.SortFurniture(piece, cabinet, new List<FurnitureItemModel> { new FurnitureItemModel { code = "GDSG-01-A" } }, () => done++);
        Assert.Equal(2, done);
    }
}
