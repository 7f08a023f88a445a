// Stand-in for Unity's player (the host program, not available here): loads the first scene, runs the
// frame loop in real time, takes a user's commands from standard input and prints the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

static partial class Player
{
    const float FrameTime = 1f / 60f;
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string scene = args.Length > 1 && args[0] == "--scene" ? args[1] : "Main";
        LoadScene(scene);
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        // Every frame advances the game clock by exactly FrameTime, however long it took in real
        // time, and a late frame is not made up by a longer step. Unity's player instead sets
        // Time.deltaTime from the time the frame really took.
        while (true)
        {
            StandIn.RunFrame(FrameTime);
            next += FrameTime;
            double sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            if (Time.time < waitUntil) continue;
            if (!commands.TryTake(out string command))
            {
                if (commands.IsCompleted) return 0;
                continue;
            }
            Console.WriteLine("> " + command);
            try
            {
                if (!Run(command.Trim(), ref waitUntil)) return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    // The scene file is a layout (see stubs/UnityEngine/Layout.cs); each top-level object goes into the scene.
    static void LoadScene(string name)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".layout");
        foreach (GameObject template in StandIn.ParseLayout(File.ReadAllText(path)))
            UnityEngine.Object.Instantiate(template).name = template.name;
    }

    static bool Run(string command, ref double waitUntil)
    {
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                waitUntil = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "click":
                // NGUI delivers a click to the collider that a raycast from the touch hits. Here
                // the named object gets OnClick directly, so it receives the click even when a
                // popup covers it.
                UICamera.Notify(Find(words[1]), "OnClick", null);
                break;
            case "type":
                {
                    GameObject go = Find(words[1]);
                    UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
                    input.value = words.Length > 2 ? words[2] : "";
                    break;
                }
            case "drag": Drag(words); break;
            case "pinch": Pinch(words); break;
            case "key":
                StandIn.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "show":
                Show();
                break;
            case "scene":
                ShowScene();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    // An active object by name, or by a path a/b/name that ends its hierarchy path; the last one created wins, or with
    // NAME#N the N-th one created (e.g. the second of a list's items of the same name).
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#'), n = 0;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        GameObject[] all = StandIn.SceneObjects.Where(g => g.activeInHierarchy && (g.name == name || PathOf(g).EndsWith("/" + name))).ToArray();
        GameObject found = n > 0 ? all.ElementAtOrDefault(n - 1) : all.LastOrDefault();
        if (found == null) throw new ArgumentException("no active object " + name);
        return found;
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // Every active view and popup with its labels, inputs, toggles, sliders and textures.
    static void Show()
    {
        foreach (string rootName in new[] { "FixedWindowRoot", "NormalWindowRoot", "PopUpWindowRoot" })
        {
            Transform root = Global.UIRoot != null ? Global.UIRoot.Find(rootName) : null;
            if (root == null) continue;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform view = root.GetChild(i);
                if (!view.gameObject.activeInHierarchy) continue;
                Console.WriteLine("[" + view.name + "]");
                ShowTree(view, "  ");
            }
        }
        Console.WriteLine("[end]");
    }

    static void ShowTree(Transform t, string indent)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            var parts = new List<string>();
            UILabel label = child.GetComponent<UILabel>();
            if (label != null) parts.Add("label \"" + label.text.Replace("\n", "\\n") + "\"");
            UIInput input = child.GetComponent<UIInput>();
            if (input != null) parts.Add("input \"" + input.value + "\"");
            UIToggle toggle = child.GetComponent<UIToggle>();
            if (toggle != null) parts.Add("toggle " + (toggle.value ? "on" : "off"));
            UISlider slider = child.GetComponent<UISlider>();
            if (slider != null) parts.Add("slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            UITexture texture = child.GetComponent<UITexture>();
            if (texture != null) parts.Add("texture " + TextureName(texture.mainTexture));
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null && widget.alpha < 1) parts.Add("alpha " + widget.alpha.ToString("0.00", CultureInfo.InvariantCulture));
            if (child.GetComponent<ViewFrame.ViewWidget>() != null || child.GetComponent<UIEventListener>() != null) parts.Add("button");
            Console.WriteLine(indent + child.name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
            ShowTree(child, indent + "  ");
        }
    }
}
