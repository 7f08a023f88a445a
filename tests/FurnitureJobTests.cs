/*
 * End-to-end jobs start a server with a new account, then a Player that has a saved login, opens
 * the living room and turns on decoration. Each job then sends clicks and waits through the
 * Player's stdin and asserts on the screen or scene trees it prints. Room cuts a scene print at
 * the camera target, so assertions see only the room's meshes. FurnitureRuleTests instead call the
 * paving, texture, area and swatch code in the test process, with StandIn reset around each test.
 * xUnit makes a new instance per test, so each Dispose ends only that test's processes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.quavalia.fenmero;
using UnityEngine;
using Xunit;

// Whole pieces, local parts and the materials list in the living room (issue 5), each run from the Player.
public class FurnitureJobTests : IDisposable
{
    /// <summary>
    /// The account registered on each server; SaveUserLogin writes the same mobile and password, so
    /// the Player logs in by itself.
    /// </summary>
    const string Mobile = "13900000050";
    /// <summary>
    /// Path prefixes for click, so that BtnCancel, BtnSoft and BtnCommit name the button inside one
    /// panel's container rather than any object ending with that name.
    /// </summary>
    const string Whole = "ViewWholeFurnitureSelect(Clone)/ViewContainer/", Local = "ViewLocalFurnitureSettingSelect(Clone)/ViewContainer/";
    /// <summary>
    /// Set only by InLivingRoom; both stay null in tests that never call it or that fail before a
    /// process starts.
    /// </summary>
    ServerProcess server;
    PlayerProcess player;

    public void Dispose()
    {
        // The null checks let Dispose run after InLivingRoom threw partway, or in a test that
        // started nothing.
        player?.Dispose();
        server?.Dispose();
    }

    // Logged in (saved login), the living room downloaded and opened, decoration on (type menu and hotspots).
    void InLivingRoom(Action<string> prepare = null)
    {
        // `prepare` writes into the server's data folder before it starts; two jobs use it to
        // replace a catalogue file or a model bundle.
        server = ServerProcess.Start(prepare: prepare);
        server.CreateAccount(Mobile, "abc1234");
        // The login is saved into the Player's folder before it starts. OpenLivingRoom then waits
        // for home, downloads the room and opens it.
        player = PlayerProcess.Start(server, prepare: dir => PlayerProcess.SaveUserLogin(dir, Mobile, "abc1234")).OpenLivingRoom();
        // Decoration must be on before any job can click a type item or a hotspot.
        player.Do("click BtnDecoration", "wait 0.2");
    }

    // The room (the mesh root's subtree) once it contains `text` (`count` times).
    string RoomUntil(string text, int count = 1)
    {
        // Room is applied inside the predicate too, so the count covers only the room and not the
        // rest of the scene. Regex.Escape is needed because the texts hold parentheses, as in
        // "DDZ-01(2)". The count must match exactly: with count 2, a third match keeps waiting.
        return Room(player.SceneUntil(scene => Regex.Matches(Room(scene), Regex.Escape(text)).Count == count, text + " in the room"));
    }

    /// <summary>
    /// Two leading spaces mark a direct child of the printed root, and the room ends where that
    /// child starts. A print without it makes IndexOf return -1, and Substring then throws.
    /// </summary>
    static string Room(string scene) { return scene.Substring(0, scene.IndexOf("  Camera.Target")); }

    // Turns the camera by a drag until the only hotspot in view is `name`, and clicks it.
    void ClickHotspot(int dragX, string name)
    {
        // The drag turns the camera horizontally by dragX pixels; the one-second wait lets it
        // settle before the scene is printed.
        player.Do("drag " + dragX + " 0", "wait 1");
        string scene = player.Scene();
        // Hotspots whose name starts with 去 (room changes, like the one OpenLivingRoom waits for)
        // are not counted. Exactly one other hotspot is in view, so the next click can reach only
        // it.
        Assert.Single(Regex.Matches(scene, "\nhotspot (?!去)"));
        Assert.Contains("hotspot " + name + " at", scene);
        player.Do("click PrefabFurnitureDragItem");
        // The panel's title label shows the clicked hotspot's name once the panel is open.
        player.ShowUntil("LabelCabinet: label \"" + name + "\"");
    }

    [Fact]
    public void AFurnitureTypeListsItsPiecesAndCommitReplacesTheAreaPieceTexturedButForItsHandles()
    {
        InLivingRoom();
        player.Do("click PrefabFurnitureTypeItem");
        // Three unchecked swatches mean the type's list has been filled from the server.
        string screen = player.ShowUntil(s => Regex.Matches(s, "PrefabTextureItem: toggle off").Count == 3, "three swatches");
        Assert.Contains("LabelCabinet: label \"电视柜\"", screen);
        // The exact indentation ties the long cabinet's item, picture, name and download label to
        // one list entry.
        Assert.Contains("Name: label \"现代电视柜\"\n          PrefabFurnitureItem: toggle off, button\n            Picture: texture 4x4\n"
            + "            Name: label \"现代电视柜（长款）\"\n            DownloadLabel: label \"下载\"", screen);
        player.Do("click " + Whole + "BtnCancel");
        // Cancel fades the panel to alpha 0, and its list entries are removed as well as hidden.
        Assert.DoesNotContain("现代电视柜", player.ShowUntil("[ViewWholeFurnitureSelect(Clone)]\n  ViewContainer: alpha 0.00"));

        player.Do("click PrefabFurnitureTypeItem");
        player.ShowUntil("现代电视柜（长款）");
        // The first click on an undownloaded item downloads its bundle; the second click, once the
        // download label is gone, selects it.
        player.Do("click PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/gdsg-01-2.bundle");
        player.ShowUntilGone("DownloadLabel");
        player.Do("click PrefabFurnitureItem", "wait 0.5", "click PrefabTextureItem", "click " + Whole + "BtnSoft", "click " + Whole + "BtnCommit");
        string room = RoomUntil("GDSG-01-B: material gdsg-01-b (AC/Lightmapped/Diffuse), texture 4x4");
        // The area's original bare GDSG node is no longer in the room.
        Assert.DoesNotMatch("\n    GDSG\n", room);
        Assert.Contains("GDSG-01-A: material gdsg-01-a (AC/Lightmapped/Diffuse), texture 4x4", room);
        // Both handle knobs keep their own material with no texture: the picked swatch lands only
        // on the cabinet parts.
        Assert.Equal(2, Regex.Matches(room, "HandleKnob-01: material handleknob-01 \\(AC/Lightmapped/Diffuse\\), texture none").Count);
        Assert.DoesNotContain("Softoutfit-01", room);
        // The whole scene, not only the room, is checked for that name.
        Assert.DoesNotContain("gdsg-01(2)", player.Scene());
        player.ShowUntil("[ViewWholeFurnitureSelect(Clone)]\n  ViewContainer: alpha 0.00");
    }

    [Fact]
    public void ATexturePickedForOnePieceIsNotLaidOnAPieceOfAnotherMaterialGroup()
    {
        // The long TV cabinet in the handles' material group here.
        InLivingRoom(dir => File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "catalogue")).FullName, "get_new_model_list.json"),
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data/catalogue/get_new_model_list.json"))
                .Replace("\"material_group_id\": \"1\", \"asset_name\": \"gdsg-01-2.bundle\"", "\"material_group_id\": \"2\", \"asset_name\": \"gdsg-01-2.bundle\"")));
        player.Do("click PrefabFurnitureTypeItem");
        player.ShowUntil(s => Regex.Matches(s, "PrefabTextureItem: toggle off").Count == 3, "three swatches");
        // Here the swatch is picked before the piece, which this job moves into another material
        // group.
        player.Do("click PrefabTextureItem", "click PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/gdsg-01-2.bundle");
        player.ShowUntilGone("DownloadLabel");
        player.Do("click PrefabFurnitureItem", "wait 0.5", "click " + Whole + "BtnCommit");
        // Matching up to "(" waits for the part whether or not it is textured; the next line then
        // requires "texture none".
        string room = RoomUntil("GDSG-01-B: material gdsg-01-b (");
        Assert.Contains("GDSG-01-B: material gdsg-01-b (AC/Lightmapped/Diffuse), texture none", room);
    }

    [Fact]
    public void AFloorHotspotSwapsTheFloorAndADoorHotspotTexturesEveryPanelAndSwapsItsHandles()
    {
        InLivingRoom();
        ClickHotspot(-600, "地板");
        string screen = player.ShowUntil("Picture: texture 16x16");
        Assert.Contains("Name: label \"原木地板\"", screen);
        // The floor offers exactly two swatches.
        Assert.Equal(2, Regex.Matches(screen, "PrefabTextureItem").Count);
        player.Do("click PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/ddz-01-2.bundle");
        player.Do("wait 0.5", "click PrefabFurnitureItem", "wait 0.5", "click PrefabTextureItem", "click " + Local + "BtnCommit");
        // The new floor copy sits under DDZ, before QQZ, with the 16x16 swatch and a white tint.
        string room = RoomUntil("    DDZ\n      DDZ-01(2): material ddz-01(2) (AC/Lightmapped/Diffuse), texture 16x16, colour (1.00, 1.00, 1.00, 1.00)\n    QQZ");
        player.ShowUntil("[ViewLocalFurnitureSettingSelect(Clone)]\n  ViewContainer: alpha 0.00");
        // Picked again with no swatch: the new copy takes the place of the earlier one.
        player.Do("click PrefabFurnitureDragItem");
        // The item is already toggled on, because it is the one paved before.
        player.ShowUntil("PrefabFurnitureItem: toggle on, button\n              Picture: texture 4x4\n              Name: label \"原木地板\"");
        player.Do("click PrefabFurnitureItem", "wait 0.5", "click " + Local + "BtnCommit");
        room = RoomUntil("DDZ-01(2): material ddz-01(2) (AC/Lightmapped/Diffuse), texture none");
        // Only one DDZ-01 remains in the room, so the second pick replaced the first copy rather
        // than adding one.
        Assert.Single(Regex.Matches(room, "DDZ-01"));

        // From the floor view, turned by -600, a drag of 1200 leaves a net turn of +600, which is
        // where the door hotspot is alone in view.
        ClickHotspot(1200, "推拉门");
        // The door panel has groups named 0 and 1; the leading "1/" picks the item in group 1's
        // cabinet table.
        const string Handles = "1/CabinetContainer/CabinetTable/PrefabFurnitureItem";
        player.Do("click " + Handles);
        player.UntilOnDisk("Asset/Furniture/handleknob-01-2.bundle");
        player.Do("wait 0.5", "click " + Handles, "wait 0.5", "click 1/TextureContainer/TextureTable/PrefabTextureItem",
            "click 0/TextureContainer/TextureTable/PrefabTextureItem", "click " + Local + "BtnCommit");
        // Two new handle copies must appear, one for each door panel.
        room = RoomUntil("HandleKnob-01(2): material handleknob-01(2) (AC/Lightmapped/Diffuse), texture 4x4", 2);
        // From the door's LMZ node to the end of the room print.
        string door = room.Substring(room.IndexOf("\n    LMZ\n"));
        // Each of LMZ-01 and LMZ-02 carries the 16x16 door texture and has the new handle copy
        // printed directly beneath it as its child.
        Assert.Equal(2, Regex.Matches(door, "LMZ-0[12]: material kt01-door \\(AC/Lightmapped/Diffuse\\), texture 16x16\\b.*\n          HandleKnob-01\\(2\\): ").Count);
        Assert.DoesNotContain("HandleKnob-01:", door);
    }

    [Fact]
    public void AHandleWhoseBundleLacksItsCodedChildLeavesTheDoorHandlesAsTheyWere()
    {
        InLivingRoom(dir =>
        {
            Directory.CreateDirectory(Path.Combine(dir, "files/model_asset"));
            // The bundle in the server's data folder holds only HandleKnob-02, not the coded
            // HandleKnob-01 child the scheme looks for.
            File.WriteAllText(Path.Combine(dir, "files/model_asset/handleknob-01-2.bundle"), "handleknob-01(2)\n  HandleKnob-02 : MeshFilter {m_Mesh=(0.02,0.1,0.02)} Renderer {sharedMaterial=handleknob-02}\n");
        });
        ClickHotspot(600, "推拉门");
        player.Do("click 1/CabinetContainer/CabinetTable/PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/handleknob-01-2.bundle");
        player.Do("wait 0.5", "click 1/CabinetContainer/CabinetTable/PrefabFurnitureItem", "wait 0.5",
            "click 0/TextureContainer/TextureTable/PrefabTextureItem", "click " + Local + "BtnCommit", "wait 0.5", "click BtnMaterials");
        // The handle scheme is recorded (its card listed) once every handle has reported back.
        player.ShowUntil("Name: label \"铜拉手\"");
        // Both door panels must show their 16x16 texture, so the panels are painted even though
        // the handles are not replaced.
        string door = RoomUntil("texture 16x16", 2);
        door = door.Substring(door.IndexOf("\n    LMZ\n"));
        Assert.Equal(2, Regex.Matches(door, "HandleKnob-01: material kt01-door-handle \\(AC/Lightmapped/Diffuse\\), texture none").Count);
        // Once the two original handles are removed from the text, no other handle name is left in
        // the door.
        Assert.DoesNotContain("HandleKnob-0", door.Replace("HandleKnob-01: material kt01-door-handle", ""));
    }

    [Fact]
    public void AFloorWhoseBundleLacksItsCodedChildLeavesTheFloorAsItWasAndThePanelCloses()
    {
        InLivingRoom(dir =>
        {
            Directory.CreateDirectory(Path.Combine(dir, "files/model_asset"));
            // As with the handles, the floor bundle holds DDZ-02 instead of the coded DDZ-01.
            File.WriteAllText(Path.Combine(dir, "files/model_asset/ddz-01-2.bundle"), "ddz-01(2)\n  DDZ-02 : MeshFilter {m_Mesh=(0,0,0,6,0.02,6)} Renderer {sharedMaterial=ddz-02}\n");
        });
        ClickHotspot(-600, "地板");
        player.Do("click PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/ddz-01-2.bundle");
        player.Do("wait 0.5", "click PrefabFurnitureItem", "wait 0.5", "click PrefabTextureItem", "click " + Local + "BtnCommit");
        player.ShowUntil("[ViewLocalFurnitureSettingSelect(Clone)]\n  ViewContainer: alpha 0.00");
        // The panel has closed, and the floor keeps its original kt01-floor material with no
        // texture.
        Assert.Contains("    DDZ\n      DDZ-01: material kt01-floor (AC/AR), texture none, colour (1.00, 1.00, 1.00, 1.00)\n    QQZ", Room(player.Scene()));
    }

    [Fact]
    public void TheMaterialsListShowsACardPerPavedPartAndItsBackgroundAndButtonCloseIt()
    {
        InLivingRoom();
        player.Do("click BtnMaterials");
        string screen = player.ShowUntil("[ViewMaterialsList(Clone)]");
        // Before anything is paved, the list opens with no cards.
        Assert.DoesNotContain("PrefabMaterialItem", screen);
        player.Do("click ViewMaterialsList(Clone)/BlackBg");
        player.ShowUntilGone("[ViewMaterialsList");

        ClickHotspot(-600, "地板");
        player.Do("click PrefabFurnitureItem");
        player.UntilOnDisk("Asset/Furniture/ddz-01-2.bundle");
        player.Do("wait 0.5", "click PrefabFurnitureItem", "wait 0.5", "click PrefabTextureItem", "click " + Local + "BtnCommit");
        RoomUntil("DDZ-01(2): material ddz-01(2) (AC/Lightmapped/Diffuse), texture 16x16");
        player.Do("click BtnMaterials");
        screen = player.ShowUntil("TextureMaterial: texture 16x16");
        // The card gives the piece's picture, name, code, size, an empty price, the part label and
        // the swatch with its name.
        Assert.Contains("  MaterialsListContainer\n    MaterialsTable\n      PrefabMaterialItem\n        FurnitureTexture: texture 4x4\n          Name: label \"橡木地板\"\n"
            + "        FurnitureCode: label \"DDZ-01(2)\"\n        FurnitureSize: label \"长 400mm x 宽 800mm x 高 800mm \"\n        PriceLabel: label \"\"\n"
            + "        UnitSprit\n          Label: label \"部件\"\n        TextureMaterial: texture 16x16\n          Label: label \"深胡桃\"\n  BtnCommit", screen);
        player.Do("click ViewMaterialsList(Clone)/BtnCommit");
        player.ShowUntilGone("[ViewMaterialsList");
    }
}

// Rules the furniture jobs rest on, in process on the engine stand-in.
public class FurnitureRuleTests : IDisposable
{
    /// <summary>
    /// Resetting StandIn in both the constructor and Dispose keeps objects, materials and settings
    /// from leaking between tests.
    /// </summary>
    public FurnitureRuleTests() { StandIn.Reset(); }

    public void Dispose() { StandIn.Reset(); }

    [Fact]
    public void ASingleTextureSetsTheMainTextureTilingFromTheSizeAndTheTintUnlessItIsBlack()
    {
        Material mat = new Material(Shader.Find("AC/Lightmapped/Diffuse"));
        Texture2D oak = new Texture2D(4, 4, TextureFormat.RGB24, false);
        // The expected tilings fit 800 divided by each size: 800/400 = 2 and 800/1600 = 0.5. The
        // second call, 800 by 800, gives 1 and 1.
        PavingFactory.ChangedSingleTexutre(mat, new TextureInfo(oak, Color.white, 400, 1600));
        Assert.Same(oak, mat.mainTexture);
        Assert.Equal(new Vector2(2, 0.5f), mat.GetTextureScale("_MainTex"));
        Assert.Equal(Color.white, mat.color);

        // No texture material: black, no image; the texture and tint stay, only the tiling follows the size.
        mat.color = Color.gray;
        PavingFactory.ChangedSingleTexutre(mat, new TextureInfo(null, Color.black, 800, 800));
        Assert.Same(oak, mat.mainTexture);
        Assert.Equal(Vector2.one, mat.GetTextureScale("_MainTex"));
        Assert.Equal(Color.gray, mat.color);
    }

    [Fact]
    public void ATurnedTextureBlendsItsTilingByThePartOfAQuarterTurnPastTheLastInAnyCulture()
    {
        Material mat = new Material(Shader.Find("AC/Lightmapped/Diffuse"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE writes decimals with a comma, so the result must not depend on how the current
            // culture formats or parses numbers.
            foreach (string name in new[] { "en-US", "de-DE" })
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                // Tiling (2, 4): 99 degrees is 1.1 quarter turns, 135 is 1.5 and 202.5 is 2.25.
                foreach (var (rotation, x) in new[] { (99f, 2.2f), (135f, 3f), (202.5f, 2.5f) })
                {
                    PavingFactory.ChangedSingleTexutre(mat, new TextureInfo(null, Color.black, 400, 200) { Rotation = rotation });
                    Assert.Equal(x, mat.GetTextureScale("_MainTex").x, 4);
                    // x moves from the width tiling 2 toward the height tiling 4 by the fraction
                    // of the turn, and y makes the sum 6. For example, 99 degrees gives a fraction
                    // of 0.1, so x = 2 + 0.1 × 2 = 2.2 and y = 3.8, compared to 4 decimals.
                    Assert.Equal(6 - x, mat.GetTextureScale("_MainTex").y, 4);
                }
            }
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AWholePieceWhoseModelGivesNothingAndIsNotInTheRoomStillReportsAndIsRecorded()
    {
        Transform area = new GameObject("GDSG").transform;
        // The area has no children and the scheme has no model to give, yet paving still has to
        // answer.
        var scheme = new FurnitureOperateScheme(new FurnitureTypeItemModel { type = "whole", code = "GDSG" }, new FurnitureItemModel { id = "9001", code = "GDSG-09" }, null, null, false);
        var reports = new List<bool>();
        PavingManager.Instance.OnPavingFurnitureList(area, new List<FurnitureOperateScheme> { scheme }, reports.Add);
        // The callback is called once, with true, for the single scheme.
        Assert.Equal(new[] { true }, reports);
        Assert.Contains(scheme, RoomSceneInfo.Read().List);
    }

    [Fact]
    public void TheAreasOfATypeWithAnUnderscoreAreListed()
    {
        // The layout has two areas, each with its own paving-area type and one child.
        GameObject room = UnityEngine.Object.Instantiate(StandIn.ParseLayout("KT01\n  HandleKnob : FurnitureRecordTypeScheme {PavingAreaType=HANDLE_KNOB}\n"
            + "    HandleKnob-01\n  GDSG : FurnitureRecordTypeScheme {PavingAreaType=GDSG}\n    GDSG-01\n")[0]);
        AppConfig.RoomSceneMeshRoot = room.transform;
        List<SceneAreaItemModel> areas = null;
        // The list comes through the callback; HANDLE_KNOB has to match only the area marked
        // HANDLE_KNOB, not GDSG.
        PavingAreaUtility.GetSceneAreaList(PavingAreaType.HANDLE_KNOB, list => areas = list);
        Assert.Equal(new[] { "HandleKnob" }, areas.Select(a => a.AreaName));
    }

    [Fact]
    public void AColourSwatchShowsItsHexColourAndItsClickReportsTheMaterial()
    {
        GameObject item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Items/PrefabColorItem"));
        FurnitureColorItemToggle toggle = item.GetComponent<FurnitureColorItemToggle>();
        // The hex colour has four byte pairs; the last, FF, is alpha.
        MaterialItemModel coffee = new MaterialItemModel { type = "2", color = "#8B5A2BFF", pic_name = "咖啡色" };
        var clicked = new List<MaterialItemModel>();
        toggle.OnMouseClick = m => clicked.Add(m);
        toggle.Material = coffee;
        // The hex pairs 8B, 5A, 2B and FF set the swatch sprite's colour.
        Assert.Equal((Color)new Color32(0x8B, 0x5A, 0x2B, 255), item.transform.Find("Color").GetComponent<UISprite>().color);
        Assert.True(item.transform.Find("Border").gameObject.activeSelf);
        // A click notified on the item calls OnMouseClick once with the model that was set.
        UICamera.Notify(item, "OnClick", null);
        Assert.Equal(new[] { coffee }, clicked);
    }
}
