// The console host: it does Unity's part. It builds scenes from the scene table (host/scenes/),
// runs frames and delivers the commands read from standard input, one a line:
//   show | click NAME | type NAME TEXT | toggle NAME | tap NAME | wait SECONDS | pause | resume | quit
// Start: bash start.sh [--debug]   (the stand-in server and this host; --debug adds the Title's
// DEBUG_ROOT_GO: dev server, logging on)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        var host = new GameHost(args.Contains("--debug"));
        host.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = host.Run(line);
            if (output.Length > 0) Console.Write(output);
        }
        return 0;
    }
}

/// <summary>The scene table and the commands. Tests drive the same class in-process.</summary>
public class GameHost
{
    const float FrameSeconds = 1f / 30f;
    readonly bool _debug;
    readonly string _scenesDir;
    DateTime _nextFrame = DateTime.UtcNow;

    public GameHost(bool debug)
    {
        _debug = debug;
        _scenesDir = FindScenes();
        // Loads the game's assembly, where the scene files' types live.
        typeof(StatusManager).Assembly.GetTypes();
    }

    static string FindScenes()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "host", "scenes"))) return Path.Combine(d.FullName, "host", "scenes");
        throw new DirectoryNotFoundException("host/scenes");
    }

    /// <summary>Builds a scene: its table file, plus its debug objects. The Title's turn debug mode on, so
    /// they come only with --debug; the others remove themselves when it is off.</summary>
    void BuildScene(string name)
    {
        Assets.Build(File.ReadAllText(Path.Combine(_scenesDir, name + ".scene")), false);
        string debug = Path.Combine(_scenesDir, "Debug" + name + ".scene");
        if ((_debug || name != "Title") && File.Exists(debug)) Assets.Build(File.ReadAllText(debug), false);
    }

    public void Start()
    {
        Engine.Reset();
        SceneManager.SceneBuilder = BuildScene;
        SceneManager.LoadNow("Title");
    }

    /// <summary>Runs frames for the given seconds of game time, at real pace so servers can answer.</summary>
    public void Wait(float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        do Frame(); while (DateTime.UtcNow < end && !Engine.QuitRequested);
    }

    /// <summary>Runs frames until the condition holds or the time runs out; true if it held.</summary>
    public bool WaitUntil(Func<bool> condition, float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end || Engine.QuitRequested) return false;
            Frame();
        }
        return true;
    }

    /// <summary>One frame of 1/30 s, paced to the real clock so game time keeps up with the network.</summary>
    void Frame()
    {
        int rest = (int)(_nextFrame - DateTime.UtcNow).TotalMilliseconds;
        if (rest > 0) Thread.Sleep(rest);
        _nextFrame = DateTime.UtcNow.AddSeconds(FrameSeconds);
        Engine.Step(FrameSeconds);
    }

    public string Run(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
        string arg = parts.Length > 1 ? parts[1] : null;
        string rest = parts.Length > 2 ? parts[2] : "";
        switch (parts[0])
        {
            case "show": return Show();
            case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "pause": Engine.Pause(true); Frame(); return "";
            case "resume": Engine.Pause(false); Frame(); return "";
            case "quit": Engine.QuitRequested = true; return "";
        }
        GameObject go = FindActive(arg);
        if (go == null) return "no active object named " + arg + "\n";
        switch (parts[0])
        {
            case "click":
                Button b = go.GetComponent<Button>();
                if (b == null || !b.IsInteractable() || !b.isActiveAndEnabled) return arg + " is not a button that can be clicked\n";
                b.onClick.Invoke();
                break;
            case "type":
                InputField input = go.GetComponent<InputField>();
                if (input == null) return arg + " is not an input\n";
                input.text = rest;
                break;
            case "toggle":
                Toggle t = go.GetComponent<Toggle>();
                if (t == null) return arg + " is not a toggle\n";
                t.isOn = !t.isOn;
                break;
            case "tap":
                Canvas canvas = go.GetComponentInParent<Canvas>();
                Input.StandInPress(RectTransformUtility.WorldToScreenPoint(canvas != null ? canvas.worldCamera : null, go.transform.position));
                Frame();
                Input.StandInRelease();
                break;
            default: return "unknown command " + parts[0] + "\n";
        }
        Frame();
        return "";
    }

    /// <summary>An active object by name or path; the last one made wins (the newest dialog).</summary>
    static GameObject FindActive(string name)
    {
        if (name == null) return null;
        if (name.Contains("/")) return GameObject.Find(name);
        return Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
            .Where(g => g.name == name && g.activeInHierarchy).LastOrDefault();
    }

    /// <summary>The active objects with their texts, buttons, inputs and toggles, root by root.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Engine.RootObjects.Where(r => r.activeInHierarchy))
        {
            var lines = new List<string>();
            foreach (Transform tr in root.GetComponentsInChildren<Transform>())
            {
                GameObject g = tr.gameObject;
                string depth = new string(' ', 2 * Depth(tr, root.transform));
                if (g.GetComponent<InputField>() is InputField inp) lines.Add(depth + "[input] " + g.name + " = \"" + inp.text + "\"");
                else if (g.GetComponent<Toggle>() is Toggle tog) lines.Add(depth + "[toggle] " + g.name + (tog.isOn ? " on" : " off"));
                else if (g.GetComponent<Button>() is Button btn) lines.Add(depth + "[button] " + g.name + (btn.IsInteractable() ? "" : " (disabled)"));
                if (g.GetComponent<Text>() is Text txt && txt.enabled && !string.IsNullOrEmpty(txt.text) && g.GetComponentInParent<InputField>() == null)
                    lines.Add(depth + "  \"" + txt.text.Replace("\n", "\\n") + "\"");
            }
            if (lines.Count > 0) sb.Append("== ").Append(root.name).Append('\n').Append(string.Join("\n", lines)).Append('\n');
        }
        return sb.ToString();
    }

    static int Depth(Transform t, Transform root) { int d = 0; for (; t != root; t = t.parent) d++; return d; }
}
