// Runs the replacement server and the Player as processes, as their users run them (see README), and the engine
// stand-in in the tests' own process; the waits, temp folders and saved logins the tests share.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using com.quavalia.fenmero;

/// <summary>Folders of a test's own under the temp folder.</summary>
public static class TempFolders
{
    /// <summary>A new folder under the temp folder.</summary>
    public static string Create(string prefix)
    {
        string dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Removes the folder and all in it (nothing for null; what cannot be removed stays).</summary>
    public static void Delete(string dir)
    {
        if (dir != null) try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}

/// <summary>Waits on the test's thread for work done elsewhere (a process, a download thread).</summary>
public static class Wait
{
    /// <summary>Checks `done` every 25 ms until it holds or `seconds` have passed; then asserts it (failing with `what`).</summary>
    public static void Until(Func<bool> done, string what, double seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end) Thread.Sleep(25);
        Assert.True(done(), what);
    }
}

/// <summary>A process whose standard output lines are collected as they come.</summary>
public abstract class ProcessRun : IDisposable
{
    protected readonly Process process;
    readonly List<string> lines = new List<string>();
    readonly StringBuilder errors = new StringBuilder();

    /// <summary>Server.dll and Player.dll are copied beside the tests (Tests.csproj references both projects).</summary>
    protected ProcessRun(string dll, IEnumerable<string> args, IDictionary<string, string> env)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
        foreach (string a in args) info.ArgumentList.Add(a);
        foreach (var e in env) info.Environment[e.Key] = e.Value;
        process = new Process { StartInfo = info };
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); } };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
        process.Start();
        process.StandardInput.AutoFlush = true;
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>Every stdout line so far.</summary>
    public string Output { get { lock (lines) return string.Join("\n", lines); } }
    /// <summary>Everything printed on stderr so far (Debug.Log of the engine stand-in).</summary>
    public string Errors { get { lock (errors) return errors.ToString(); } }
    public int LineCount { get { lock (lines) return lines.Count; } }

    /// <summary>Waits until a line from index `from` on matches; returns its index (throws on timeout).</summary>
    public int WaitForLine(Func<string, bool> match, int from = 0, double seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        lock (lines)
        {
            while (true)
            {
                for (int i = from; i < lines.Count; i++) if (match(lines[i])) return i;
                TimeSpan left = end - DateTime.UtcNow;
                bool exited = process.HasExited;
                if (left <= TimeSpan.Zero || exited && !Monitor.Wait(lines, 500))
                    throw new TimeoutException("no such line" + (exited ? " (the process ended)" : "") + "; output:\n" + string.Join("\n", lines) + "\nstderr:\n" + Errors);
                if (!exited) Monitor.Wait(lines, left < TimeSpan.FromMilliseconds(500) ? left : TimeSpan.FromMilliseconds(500));
            }
        }
    }

    protected string Lines(int from, int to) { lock (lines) return string.Join("\n", lines.Skip(from).Take(to - from)); }

    public virtual void Dispose()
    {
        try { if (!process.HasExited) { process.Kill(true); process.WaitForExit(5000); } } catch (InvalidOperationException) { }
        process.Dispose();
    }
}

/// <summary>The replacement server on a free loopback port with its own data folder (a temp one).</summary>
public sealed class ServerProcess : ProcessRun
{
    public string DataDir { get; }
    public string BaseUrl { get; }
    public string InterfacesUrl { get { return BaseUrl + "/app/simple/api/v1/vrinterfaces/getInterfacesList"; } }

    ServerProcess(string dataDir) : base("Server.dll", new[] { "--port", "0", "--data", dataDir }, new Dictionary<string, string>())
    {
        DataDir = dataDir;
        int line = WaitForLine(l => l.StartsWith("Server listening on "));
        BaseUrl = Regex.Match(Output.Split('\n')[line], @"http://127\.0\.0\.1:\d+").Value;
    }

    /// <summary>Starts the server. `prepare` may write files into the data folder first (they are kept over the shipped seed).</summary>
    public static ServerProcess Start(Action<string> prepare = null)
    {
        string dir = TempFolders.Create("showroom-server-");
        prepare?.Invoke(dir);
        return new ServerProcess(dir);
    }

    /// <summary>Writes a file of the data folder (read by the server at each call, e.g. update_client.json).</summary>
    public void WriteData(string relative, string text) { File.WriteAllText(Path.Combine(DataDir, relative), text); }

    /// <summary>Posts a form to one of the server's calls (/api/NAME) and returns the JSON answer (any status).</summary>
    public string Call(string name, params (string key, string value)[] form)
    {
        using var http = new HttpClient();
        var content = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.key, f.value)));
        return http.PostAsync(BaseUrl + "/api/" + name, content).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Registers an account straight through the server's calls (SMS code included), for jobs that need one.</summary>
    public void CreateAccount(string mobile, string password)
    {
        Call("get_identifying_code", ("mobile", mobile), ("type", "register"));
        string answer = Call("register", ("mobile", mobile), ("password", password), ("vcode", SmsCode(mobile, "register")));
        if (!answer.Contains("\"code\":0")) throw new InvalidOperationException("register failed: " + answer);
    }

    /// <summary>The last SMS code printed for this mobile and type ("register" or "forget"), waiting for it.</summary>
    public string SmsCode(string mobile, string type, double seconds = 10)
    {
        string prefix = "SMS code for " + mobile + " (" + type + "): ";
        WaitForLine(l => l.StartsWith(prefix), 0, seconds);
        string last = Output.Split('\n').Last(l => l.StartsWith(prefix));
        return last.Substring(prefix.Length).Trim();
    }

    public override void Dispose()
    {
        base.Dispose();
        TempFolders.Delete(DataDir);
    }
}

/// <summary>
/// The Player pointed at a server (the app settings of README), with its own persistent data folder (a temp one by
/// default; pass another Player's DataDir to start again on the same saved state). Commands go to its stdin.
/// </summary>
public sealed class PlayerProcess : ProcessRun
{
    public string DataDir { get; }

    PlayerProcess(string dataDir, IEnumerable<string> args, IDictionary<string, string> env) : base("Player.dll", args, env) { DataDir = dataDir; }

    /// <summary>Starts the Player. `prepare` may write files into the data folder first (e.g. SaveUserLogin).</summary>
    public static PlayerProcess Start(ServerProcess server, string dataDir = null, string scene = null, IDictionary<string, string> env = null,
        Action<string> prepare = null)
    {
        string dir = dataDir ?? TempFolders.Create("showroom-app-");
        Directory.CreateDirectory(dir);
        prepare?.Invoke(dir);
        var all = new Dictionary<string, string>
        {
            ["APP_INTERFACE_URL"] = server.InterfacesUrl,
            ["APP_INTERFACE_URL_TEST"] = server.InterfacesUrl,
            ["APP_MASTER_SERVER_IP"] = "127.0.0.1",
            ["APP_USER_AGREEMENT_URL"] = server.BaseUrl + "/agreement",
            ["UNITY_PERSISTENT_DATA_PATH"] = dir,
        };
        if (env != null) foreach (var e in env) all[e.Key] = e.Value;
        var player = new PlayerProcess(dir, scene == null ? new string[0] : new[] { "--scene", scene }, all) { ownedDir = dataDir == null ? dir : null };
        // A view created in a frame starts (hooks up its widgets) in the next one: let the first view start, as a user would.
        return player.Do("wait 0.1");
    }

    string ownedDir;

    /// <summary>
    /// Saves the login the app keeps when a user keeps the password (the server's first account, id 1) into a Player
    /// data folder: a Player started on it logs in by itself and opens home.
    /// </summary>
    public static void SaveUserLogin(string dataDir, string mobile, string password)
    {
        SaveLogin(dataDir, new LoginInfo("1", mobile, password, true, UserType.USER));
    }

    /// <summary>Likewise the login the app saves for a visitor (a trial login) with its sign.</summary>
    public static void SaveVisitorLogin(string dataDir, string sign)
    {
        SaveLogin(dataDir, new LoginInfo(null, sign, UserType.VISITOR));
    }

    // LoginInfo.Save in process, with the engine's data folder pointed at the Player's for that call.
    static void SaveLogin(string dataDir, LoginInfo login)
    {
        InProcessEngine.StartTheAppOffline();
        string before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        UnityEngine.StandIn.Reset();
        LoginInfo.Save(login);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", before);
        UnityEngine.StandIn.Reset();
    }

    /// <summary>
    /// From home: downloads the living room (the last scene item) at a first click, opens it at a second one once the
    /// bundle is on disk (a click opens a downloaded room whatever its label shows) and waits for the room view (its
    /// hotspot to the bedroom shown).
    /// </summary>
    public PlayerProcess OpenLivingRoom()
    {
        ShowUntil("Name: label \"现代客厅\"", 20);
        Do("click PrefabSenceItem");
        UntilOnDisk("Asset/Room/kt01.bundle");
        Do("click PrefabSenceItem");
        ShowUntil("Label: label \"去卧室\"", 20);
        return this;
    }

    /// <summary>Waits until a file (a path in the data folder, or a whole path) is written, e.g. at a download's end; asserts it.</summary>
    public void UntilOnDisk(string file, double seconds = 10)
    {
        string path = Path.Combine(DataDir, file);
        Wait.Until(() => File.Exists(path) && new FileInfo(path).Length > 0, path, seconds);
    }

    /// <summary>Sends commands (click, type, wait, key, ...); they run in order, each after the previous one's wait.</summary>
    public PlayerProcess Do(params string[] commands)
    {
        foreach (string c in commands) process.StandardInput.WriteLine(c);
        return this;
    }

    /// <summary>Clicks each target (a name or path as `click` takes it, NAME#N the N-th) once the screen shows it: a list that
    /// a server answer fills comes some frames after the click that asked for it.</summary>
    public PlayerProcess ClickShown(params string[] targets)
    {
        foreach (string target in targets)
        {
            ShowUntil(screen => Shows(screen, target), target + " shown");
            Do("click " + target);
        }
        return this;
    }

    // Whether the screen's tree holds at least N objects whose path ends with the target.
    static bool Shows(string screen, string target)
    {
        int hash = target.LastIndexOf('#'), n;
        if (hash > 0 && int.TryParse(target.Substring(hash + 1), out n)) target = target.Substring(0, hash);
        else n = 1;
        var path = new List<string>();
        int found = 0;
        foreach (string line in screen.Split('\n'))
        {
            int depth = line.StartsWith("[") ? 0 : (line.Length - line.TrimStart(' ').Length) / 2;
            path.RemoveRange(depth, path.Count - depth);
            path.Add(line.Trim().Trim('[', ']').Split(':')[0]);
            if (("/" + string.Join("/", path)).EndsWith("/" + target)) found++;
        }
        return found >= n;
    }

    /// <summary>Runs `show` after the commands sent so far and returns the screen it printed (up to "[end]").</summary>
    public string Show(double seconds = 10) { return Printed("show", "[end]", seconds); }

    /// <summary>Runs `scene` after the commands sent so far and returns the room it printed (up to "[scene end]").</summary>
    public string Scene(double seconds = 10) { return Printed("scene", "[scene end]", seconds); }

    string Printed(string command, string endLine, double seconds)
    {
        int from = LineCount;
        process.StandardInput.WriteLine(command);
        int start = WaitForLine(l => l == "> " + command, from, seconds);
        int end = WaitForLine(l => l == endLine, start, seconds);
        return Lines(start + 1, end);
    }

    /// <summary>Shows the screen every 0.1 s of game time until it contains `text`; returns that screen (throws on timeout).</summary>
    public string ShowUntil(string text, double seconds = 10) { return ShowUntil(s => s.Contains(text), "\"" + text + "\" shown", seconds); }

    /// <summary>Likewise until the screen no longer contains `text` (e.g. a toast closed).</summary>
    public string ShowUntilGone(string text, double seconds = 10) { return ShowUntil(s => !s.Contains(text), "\"" + text + "\" gone", seconds); }

    public string ShowUntil(Func<string, bool> match, string what, double seconds = 10) { return PrintedUntil(() => Show(seconds), "screen", match, what, seconds); }

    /// <summary>Likewise with the room the `scene` command prints.</summary>
    public string SceneUntil(Func<string, bool> match, string what, double seconds = 20) { return PrintedUntil(() => Scene(seconds), "scene", match, what, seconds); }

    string PrintedUntil(Func<string> print, string printed, Func<string, bool> match, string what, double seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            string text = print();
            if (match(text)) return text;
            if (DateTime.UtcNow > end) throw new TimeoutException("not " + what + "; last " + printed + ":\n" + text + "\nstderr:\n" + Errors);
            Do("wait 0.1");
        }
    }

    /// <summary>Sends quit, waits for the exit and returns all stdout.</summary>
    public string Quit(double seconds = 10)
    {
        process.StandardInput.WriteLine("quit");
        if (!process.WaitForExit((int)(seconds * 1000))) throw new TimeoutException("the Player did not quit:\n" + Output);
        process.WaitForExit();
        return Output;
    }

    public override void Dispose()
    {
        base.Dispose();
        TempFolders.Delete(ownedDir);
    }
}

/// <summary>The engine stand-in run in the tests' own process, for the rules the jobs rest on.</summary>
public static class InProcessEngine
{
    const float FrameTime = 1f / 60f;

    /// <summary>Runs the app's start (AppConfig's static constructor) offline, so that it calls no host (from a test class's static constructor).</summary>
    public static void StartTheAppOffline()
    {
        Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", "NotReachable");
        UnityEngine.StandIn.Reset();
        RuntimeHelpers.RunClassConstructor(typeof(com.quavalia.fenmero.AppConfig).TypeHandle);
        Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", null);
    }

    /// <summary>Runs `count` frames of 1/60 s, 5 ms apart so that the engine's web requests (other threads) go on.</summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) { UnityEngine.StandIn.RunFrame(FrameTime); Thread.Sleep(5); }
    }

    /// <summary>Runs frames as Frames does until `done` holds or `seconds` have passed; then asserts it (failing with `what`).</summary>
    public static void FramesUntil(Func<bool> done, string what = null, double seconds = 20)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end) { UnityEngine.StandIn.RunFrame(FrameTime); Thread.Sleep(5); }
        Assert.True(done(), what);
    }

    /// <summary>The UI root of the Player's first scene (Scenes/Main.layout), with its fixed, normal and popup window roots, as Global.UIRoot.</summary>
    public static void CreateUiRoot()
    {
        string scene = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", "Main.layout"));
        Global.UIRoot = UnityEngine.Object.Instantiate(UnityEngine.StandIn.ParseLayout(scene)[0]).transform;
    }
}
