/*
 * Checks, in process, the download queue and its loaders, the texture caches, the file-path and
 * JSON-saving helpers, time and vector parsing, log switching, and the scene-tree helpers for
 * finding children, filling lists, cutting labels and sizing images. One test starts a Player
 * process on the Login scene. Until and AtOnce build the coroutines that queue tests hand to Task.
 * Captured swaps the console writer around an action. OnPlatform changes UNITY_PLATFORM and resets
 * StandIn on entry and exit so that the platform value is read again. The constructor resets
 * StandIn and empties both static queue lists before each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.quavalia.fenmero;
using UnityEngine;
using Xunit;
using static InProcessEngine;

// Rules of the download queue, the texture caches and the file, time and scene-tree helpers, in process.
public class UtilityTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, deleted in Dispose.
    /// </summary>
    readonly string dir = TempFolders.Create("utility-tests-");

    public UtilityTests()
    {
        StandIn.Reset();
        // The queues are static lists that outlive the engine's reset.
        DownloadManager.Instance.WaitingTask.Clear();
        DownloadManager.Instance.ProcessingTask.Clear();
    }

    public void Dispose() { TempFolders.Delete(dir); }

    /// <summary>
    /// Until yields null every frame until the gate is true, which keeps its task running; AtOnce
    /// runs its step and ends without ever yielding.
    /// </summary>
    static IEnumerator Until(Func<bool> gate) { while (!gate()) yield return null; }
    static IEnumerator AtOnce(Action step) { step(); yield break; }

    static GameObject Build(string layout)
    {
        // The clone gets its template's name back, so PathOf and name checks see the names from
        // the layout.
        GameObject template = StandIn.ParseLayout(layout)[0];
        GameObject go = UnityEngine.Object.Instantiate(template);
        go.name = template.name;
        return go;
    }

    /// <summary>
    /// Swaps Console.Out or Console.Error for a StringWriter, puts the old writer back in finally
    /// even if the action throws, then returns what was written.
    /// </summary>
    static string Captured(Action action, bool stderr = false)
    {
        var writer = new StringWriter();
        TextWriter old = stderr ? Console.Error : Console.Out;
        if (stderr) Console.SetError(writer); else Console.SetOut(writer);
        try { action(); }
        finally { if (stderr) Console.SetError(old); else Console.SetOut(old); }
        return writer.ToString();
    }

    /// <summary>
    /// The earlier value is restored afterwards, and a null value clears the variable again.
    /// </summary>
    static void OnPlatform(string platform, Action action)
    {
        string old = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        StandIn.Reset();
        try { action(); }
        finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", old); StandIn.Reset(); }
    }

    // ---- download queue ----

    [Fact]
    public void QueueRunsSixAtOnceHighestPriorityFirstAndAFinishedTaskStartsTheNext()
    {
        bool[] open = new bool[8];
        // Eight tasks with priorities 0 to 7, each held open by its own gate.
        List<Task> tasks = Enumerable.Range(0, 8).Select(i => new Task(Until(() => open[i]), false) { Priority = i }).ToList();
        tasks.ForEach(DownloadManager.Instance.Download);
        Frames(1);
        // After one frame the six highest, priorities 2 to 7, are running, and 0 and 1 are
        // waiting.
        Assert.Equal(new[] { false, false, true, true, true, true, true, true }, tasks.Select(t => t.Running));

        // Opening task 4's gate ends it; the freed place goes to the higher of the waiting tasks,
        // 1, while 0 keeps waiting.
        open[4] = true;
        FramesUntil(() => tasks[1].Running);
        Assert.False(tasks[4].Running);
        Assert.False(tasks[0].Running);
    }

    [Fact]
    public void TasksThatEndAtOnceFreeTheirPlaces()
    {
        // As a queued load does when there is no network: it answers null before its first yield.
        int ran = 0;
        // All eight end on their first step; they can only all run if each finished task frees its
        // place, since there are just six, and no task is left in ProcessingTask afterwards.
        for (int i = 0; i < 8; i++)
            DownloadManager.Instance.Download(new Task(AtOnce(() => ran++), false));
        FramesUntil(() => ran == 8);
        Assert.Empty(DownloadManager.Instance.ProcessingTask);
    }

    [Fact]
    public void NonImmediateLoadsGoThroughTheQueueAndFillTheCache()
    {
        // The cache folder is passed with a trailing slash, as dataDir + "/" is in the scene
        // download test.
        string server = Path.Combine(dir, "server"), cache = Path.Combine(dir, "cache") + "/";
        Directory.CreateDirectory(server);
        Directory.CreateDirectory(cache);
        // A 3x2 PNG, so the loaded texture's size can be checked.
        File.WriteAllBytes(Path.Combine(server, "a.png"), new Texture2D(3, 2, TextureFormat.RGBA32, false).EncodeToPNG());
        File.WriteAllText(Path.Combine(server, "b.txt"), "hello");
        File.WriteAllText(Path.Combine(server, "d.txt"), "data");
        File.WriteAllText(Path.Combine(server, "chair.bundle"), "Chair\n");
        string remote = "file://" + server;

        float progress = 0;
        Texture2D image = null;
        WWW text = null;
        UnityEngine.Object chair = null;
        AssetUtility.Download(cache, remote + "/d.txt", p => progress = p);
        AssetUtility.LoadImage(cache, remote + "/a.png", t => image = t);
        AssetUtility.Load(cache, remote + "/b.txt", w => text = w);
        AssetUtility.LoadAssetBundle(cache, remote, "chair.bundle", "chair", o => chair = o);
        // None of the four non-immediate calls has started; all four are waiting until frames run
        // them.
        Assert.Equal(4, DownloadManager.Instance.WaitingTask.Count);

        FramesUntil(() => progress == 1 && image != null && text != null && chair != null);
        Assert.Equal((3, 2), (image.width, image.height));
        Assert.Equal("hello", text.text);
        Assert.Equal("Chair", chair.name);
        // Each resource is cached under its own file name.
        Assert.Equal(new[] { "a.png", "b.txt", "chair.bundle", "d.txt" }, Directory.GetFiles(cache).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Empty(DownloadManager.Instance.WaitingTask);
    }

    [Fact]
    public void TwoLoadsOfOneUrlAtOnceFetchItOnceAndBothGetIt()
    {
        string server = Path.Combine(dir, "server"), local = Path.Combine(dir, "b.txt");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "b.txt"), "hello");
        int fetched = 0;
        var got = new WWW[2];
        // Both immediate loads are made before any frame runs; the fetch callback fires once, and
        // both callers still get the text.
        AssetUtility.LoadFromCacheOrDownloadImmediate("file://" + server + "/b.txt", local, w => got[0] = w, null, () => fetched++);
        AssetUtility.LoadFromCacheOrDownloadImmediate("file://" + server + "/b.txt", local, w => got[1] = w, null, () => fetched++);
        FramesUntil(() => got[0] != null && got[1] != null);
        Assert.Equal((1, "hello", "hello"), (fetched, got[0].text, got[1].text));
    }

    // An image URL with a width (OSS resizing) is cached as <name>_<width><ext>, whatever the width's digits.
    [Fact]
    public void EachWidthOfAnImageUrlHasItsOwnCacheFile()
    {
        using ServerProcess server = ServerProcess.Start();
        string cache = Path.Combine(dir, "cache") + "/";
        Directory.CreateDirectory(cache);
        var got = new List<Texture2D>();
        // Widths 1000, 1001 and 20 give floor-oak-thumb_1000.png, _1001.png and _20.png; ordinal
        // sorting keeps the expected order fixed.
        foreach (string width in new[] { "1000", "1001", "20" })
            AssetUtility.LoadImageImmediate(cache, server.BaseUrl + "/files/image/texture/floor-oak-thumb.png?imageView2/0/w/" + width, got.Add);
        FramesUntil(() => got.Count == 3);
        Assert.DoesNotContain(null, got);
        Assert.Equal(new[] { "floor-oak-thumb_1000.png", "floor-oak-thumb_1001.png", "floor-oak-thumb_20.png" },
            Directory.GetFiles(cache).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    // ---- texture caches ----

    [Fact]
    public void AFullCacheDropsItsThreeOldestAndKeepsAnExistingKey()
    {
        int mb = SystemInfo.systemMemorySize;
        // The capacity the test expects from system memory: up to 512 MB gives 6, up to 1024 gives
        // 12, up to 2048 gives 24, more gives 36; for example 4096 MB gives 36.
        int cap = mb <= 512 ? 6 : mb <= 1024 ? 12 : mb <= 2048 ? 24 : 36;
        CacheManager cache = CacheManager.Instance;
        var textures = new List<Texture2D>();
        for (int i = 0; i < cap; i++)
        {
            textures.Add(new Texture2D(1, 1, TextureFormat.RGB24, false));
            cache.AddRoomSceneThumbnailToCache("k" + i, textures[i]);
        }
        // Adding an existing key keeps the count at the cap and keeps the first texture.
        cache.AddRoomSceneThumbnailToCache("k1", new Texture2D(1, 1, TextureFormat.RGB24, false));
        Assert.Equal(cap, cache.RoomSceneThumbnailList.Count);
        Assert.Same(textures[1], cache.RoomSceneThumbnailList[1].Value);

        // Adding a new key to a full cache drops k0, k1 and k2 and appends "new"; with a cap of 36
        // this leaves k3 to k35 and then new, 34 entries.
        cache.AddRoomSceneThumbnailToCache("new", null);
        Assert.Equal(Enumerable.Range(3, cap - 3).Select(i => "k" + i).Append("new"), cache.RoomSceneThumbnailList.Select(kvp => kvp.Key));

        // The product caches are sized cap*3 and cap*3/2. Each loop adds one entry more than its
        // cache holds, and that extra entry drops three. With a cap of 36, 109 additions leave 106
        // thumbnails, and 55 leave 52 images.
        for (int i = 0; i <= cap * 3; i++) cache.AddProductThumbnailToCache("p" + i, null);
        for (int i = 0; i <= cap * 3 / 2; i++) cache.AddProductImageToCache("i" + i, null);
        Assert.Equal((cap * 3 - 2, cap * 3 / 2 - 2), (cache.ProductThumbnailList.Count, cache.ProductImageList.Count));

        // Clear empties the lists; one frame later the textures are destroyed, and Unity's ==
        // reports a destroyed object as null.
        cache.Clear();
        Frames(1);
        Assert.Empty(cache.RoomSceneThumbnailList);
        Assert.True(textures[5] == null);
    }

    // ---- files ----

    [Fact]
    public void CacheChecksTagEveryDotWithTheVersionAndWriteToCacheNeverOverwrites()
    {
        // With a version, IsCached inserts "_v3" before every dot, so "a.b.png" with "3" looks for
        // "a_v3.b_v3.png"; without one it looks for "a.b.png", which is absent.
        File.WriteAllText(Path.Combine(dir, "a_v3.b_v3.png"), "");
        Assert.True(FileUtility.IsCached(dir, "a.b.png", "3"));
        Assert.False(FileUtility.IsCached(dir, "a.b.png"));

        string png = Path.Combine(dir, "c.png"), bare = Path.Combine(dir, "c");
        // The second write to the same path leaves the first bytes in place, and a path with no
        // extension gets no file at all.
        FileUtility.WriteToCache(png, new byte[] { 1 });
        FileUtility.WriteToCache(png, new byte[] { 2, 2 });
        FileUtility.WriteToCache(bare, new byte[] { 3 });
        Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(png));
        Assert.False(File.Exists(bare));
        Assert.True(FileUtility.IsCached(FileUtility.AddFileProtocoPrefixTo(png)));
    }

    // A file URL names the same file as its path for writing to and deleting from the cache too.
    [Fact]
    public void WriteToCacheAndDeleteTakeAFileUrl()
    {
        string png = Path.Combine(dir, "d.png");
        // A file URL and a plain path name the same file for both writing and deleting.
        FileUtility.WriteToCache(FileUtility.AddFileProtocoPrefixTo(png), new byte[] { 4 });
        Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(png));
        FileUtility.Delete(FileUtility.AddFileProtocoPrefixTo(png));
        Assert.False(File.Exists(png));
    }

    // An object that cannot be written as JSON leaves the file it would have replaced as it was.
    [Fact]
    public void AnObjectThatCannotBeSavedLeavesTheFileAsItWas()
    {
        string file = Path.Combine(dir, "login.json");
        FileUtility.SaveObjectToJsonFile(file, new Dictionary<string, string> { ["mobile"] = "139" });
        // Saving a Vector3 dictionary throws, and the file still holds the earlier saved object.
        Assert.ThrowsAny<Exception>(() => FileUtility.SaveObjectToJsonFile(file, new Dictionary<string, Vector3> { ["at"] = Vector3.one }));
        Assert.Contains("\"139\"", File.ReadAllText(file));
    }

    [Fact]
    public void TheFilePrefixFollowsThePlatform()
    {
        // The Windows editor prefix ends with four slashes and Android's with three, and each
        // platform strips its own prefix back to "/d/x.png".
        OnPlatform("WindowsEditor", () =>
        {
            Assert.Equal("file:////d/x.png", FileUtility.AddFileProtocoPrefixTo("/d/x.png"));
            Assert.Equal("/d/x.png", FileUtility.DeleteFileProtocoPrefixFrom("file:////d/x.png"));
        });
        OnPlatform("Android", () =>
        {
            Assert.Equal("file:///d/x.png", FileUtility.AddFileProtocoPrefixTo("/d/x.png"));
            Assert.Equal("/d/x.png", FileUtility.DeleteFileProtocoPrefixFrom("file:///d/x.png"));
        });
    }

    [Fact]
    public void AMacReportsItselfAsAPcLikeWindows()
    {
        // Each of the two macOS platforms and the Windows player reports "pc".
        foreach (string platform in new[] { "OSXPlayer", "OSXEditor", "WindowsPlayer" })
            OnPlatform(platform, () => Assert.Equal("pc", SystemInfoUtility.DeviceType));
    }

    // ---- time and text ----

    [Fact]
    public void TimestampsUnder18DigitsAreSecondsAndLongerOnesTicks()
    {
        // Both results carry the same local offset, so their difference holds in any time zone.
        DateTime epoch = DateTimeUtility.ConvertToDateTime("0");
        // Ten digits are read as seconds and eighteen digits as ticks; a seconds value survives
        // the round trip back to a timestamp.
        Assert.Equal(TimeSpan.FromSeconds(1500000000), DateTimeUtility.ConvertToDateTime("1500000000") - epoch);
        Assert.Equal(new TimeSpan(123456789012345678), DateTimeUtility.ConvertToDateTime("123456789012345678") - epoch);
        Assert.Equal(1500000000, DateTimeUtility.ConvertToTimeStamp(DateTimeUtility.ConvertToDateTime("1500000000")));
        // An empty string gives the smallest DateTime, formatted as shown.
        Assert.Equal("0001-01-01 00:00:00", DateTimeUtility.ConvertToUniversalTime(""));
    }

    [Fact]
    public void VectorTextNeedsExactlyItsPartsAndEmptyPartsAreZero()
    {
        // "1,,-2" has three parts with an empty middle, giving (1, 0, -2); "1,2" has only two
        // parts for a Vector3, so it gives zero; ",3" gives (0, 3).
        Assert.Equal(new Vector3(1, 0, -2), TransformUtility._StringToVector3("1,,-2"));
        Assert.Equal(new Vector3(), TransformUtility._StringToVector3("1,2"));
        Assert.Equal(new Vector2(0, 3), TransformUtility._StringToVector2(",3"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE a dot is not the decimal separator, so a passing parse shows that the
        // current culture is ignored.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");    // a comma decimal separator
        try { Assert.Equal(new Vector3(0.5f, 0, -1.25f), TransformUtility._StringToVector3("0.5,,-1.25")); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void DebugLogWritesNothingWhileDisabledNotEvenErrors()
    {
        // Logging is off by default, so even LogError writes nothing; it is turned back off in
        // finally.
        Assert.Equal("", Captured(() => DebugLog.LogError("bad"), true));
        DebugLog.EnableLog = true;
        try { Assert.Contains("bad", Captured(() => DebugLog.LogError("bad"), true)); }
        finally { DebugLog.EnableLog = false; }
    }

    // ---- scene tree helpers ----

    [Fact]
    public void FindChildPrefersADirectChildThenSearchesDepthFirst()
    {
        // X exists under A/Deep with a UILabel and under B with a UIPanel, Y exists under B and as
        // a direct child with a UIPanel.
        GameObject root = Build("Root\n  A\n    Deep\n      X : UILabel\n  B\n    X : UIPanel\n    Y\n  Y : UIPanel\n");
        // There is no direct child X, so the depth-first search reaches A/Deep/X before B/X.
        Assert.Equal("Root/A/Deep/X", PathOf(GameUtility.FindChild(root.transform, "X")));
        // The typed search for X gives null, even though B/X carries a UIPanel.
        Assert.Null(GameUtility.FindChild<UIPanel>(root.transform, "X"));
        // The direct child Root/Y is chosen over B/Y.
        Assert.Equal("Root/Y", PathOf(GameUtility.FindChild(root.transform, "Y")));
        // Only the direct child Y is listed, not B/X, even though both carry a UIPanel.
        Assert.Equal(new[] { "Y" }, GameUtility.GetChildCollection<UIPanel>(root.transform).Select(p => p.name));
    }

    /// <summary>
    /// Builds a slash-joined path by walking up through the parents.
    /// </summary>
    static string PathOf(GameObject go) { return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name; }

    [Fact]
    public void PrefabListsReuseChildrenByIndexAndHideTheSurplus()
    {
        GameObject list = Build("List\n");
        GameObject prefab = StandIn.ParseLayout("Item : UILabel\n")[0];
        var seen = new List<int>();
        // The first call makes three children labelled n0, n1 and n2.
        GameUtility.InstantiatePrefabList(3, list.transform, prefab, (go, i) => go.GetComponent<UILabel>().text = "n" + i);
        GameObject[] first = GameUtility.GetChildCollection(list.transform).Select(t => t.gameObject).ToArray();

        // With a count of 2, the setup callback runs for indices 0 and 1 on the existing children,
        // then the closing callback runs (-1), and the third child is hidden.
        GameUtility.InstantiatePrefabList(2, list.transform, prefab, (go, i) => seen.Add(i), () => seen.Add(-1));
        Assert.Equal(new[] { 0, 1, -1 }, seen);
        Assert.Equal(new[] { true, true, false }, first.Select(g => g.activeSelf));

        // With a count of 4 and no setup, the hidden third child comes back still labelled n2, and
        // a fourth named after the prefab is added.
        GameUtility.InstantiatePrefabList(4, list.transform, prefab, null);
        Assert.Equal(4, list.transform.childCount);
        Assert.True(first[2].activeSelf);
        Assert.Equal(("Item", "n2"), (list.transform.GetChild(3).name, first[2].GetComponent<UILabel>().text));
    }

    [Fact]
    public void LabelWarpCutsTextThatDoesNotFitAndEndsItWithDots()
    {
        // A 32x16 label: "ab" fits, so the label keeps "old" and the callback gets true; "abcd"
        // does not fit, so it is cut to "a..." and the callback gets false.
        UILabel label = Build("L : UILabel {width=32; height=16; text=old}\n").GetComponent<UILabel>();
        var fits = new List<bool>();
        GameUtility.LabelWarp(label, "ab", fits.Add);
        Assert.Equal("old", label.text);
        GameUtility.LabelWarp(label, "abcd", fits.Add);
        Assert.Equal("a...", label.text);
        Assert.Equal(new[] { true, false }, fits);
    }

    [Fact]
    public void AdjustImageSizeFitsTheLongerSideToTheStandard()
    {
        UITexture ui = Build("T : UITexture\n").GetComponent<UITexture>();
        var tall = new Texture2D(300, 400, TextureFormat.RGB24, false);
        // 300x400 is fitted to 200 on its taller side: the height becomes 200 and the width
        // 300*200/400 = 150; the landscape 400x300 gives 200x150.
        GameUtility.AdjustImageSize(200, tall, ui);
        Assert.Equal((150, 200), (ui.width, ui.height));
        Assert.Same(tall, ui.mainTexture);
        GameUtility.AdjustImageSize(200, new Texture2D(400, 300, TextureFormat.RGB24, false), ui);
        Assert.Equal((200, 150), (ui.width, ui.height));
    }

    [Fact]
    public void TheLoginSceneShowsItsPlacedLoginViewAndHidesRegisterAndForgetPwd()
    {
        using ServerProcess server = ServerProcess.Start();
        using PlayerProcess player = PlayerProcess.Start(server, scene: "Login");
        string screen = player.ShowUntil("[ViewLogin]");
        Assert.DoesNotContain("[ViewRegister", screen);
        Assert.DoesNotContain("[ViewForgetPwd", screen);
    }
}
