// Test helper: runs the console host as a player would (a piped script), against one stand-in
// server started for the whole test run, with its own device and backend folders.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

public sealed class ServerFixture : IDisposable
{
    public static string Root { get; } = FindRoot();
    readonly Process _server;
    readonly List<string> _log = new List<string>();
    public string Url { get; }

    public ServerFixture() : this(null) { }

    /// <summary>A second server on its own copy of the content files, which the test may then change
    /// (release: the folder a start without --debug reads, ending in a slash).</summary>
    public static ServerFixture OwnFiles(out string release)
    {
        string www = Path.Combine(Path.GetTempPath(), "nurie-tests", Guid.NewGuid().ToString("N"), "www");
        release = Path.Combine(www, "game/unity/nurieApp/release/");
        return new ServerFixture(www);
    }

    ServerFixture(string www)
    {
        var psi = new ProcessStartInfo("python3", "stubs/server/server.py 0")
        {
            WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        if (www != null) { psi.Environment["NURIE_WWW"] = www; psi.Environment["NURIE_SERVER_LOG"] = "1"; }
        _server = Process.Start(psi);
        _server.ErrorDataReceived += (_, e) => { lock (_log) _log.Add(e.Data ?? ""); };
        _server.BeginErrorReadLine();
        string line = _server.StandardOutput.ReadLine();
        Url = Regex.Match(line ?? "", @"http://127\.0\.0\.1:\d+").Value;
        Assert.False(string.IsNullOrEmpty(Url), "the stand-in server did not start: " + line);
    }

    /// <summary>The checkout this file was compiled from (the tests may be built elsewhere).</summary>
    static string FindRoot([CallerFilePath] string thisFile = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), ".."));
    }

    /// <summary>How many requests for a path containing this text the own-files server has logged.</summary>
    public int Requests(string path) { lock (_log) return _log.Count(l => l.Contains(path)); }

    public void Dispose() { try { _server.Kill(); } catch (InvalidOperationException) { } }
}

[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<ServerFixture> { }

/// <summary>One device: its data folder, and the backend it shares with other devices.</summary>
public sealed class Device
{
    readonly ServerFixture _server;
    public string DeviceDir { get; }
    public string BackendDir { get; }

    public Device(ServerFixture server, string backendDir = null)
    {
        _server = server;
        string tmp = Path.Combine(Path.GetTempPath(), "nurie-tests", Guid.NewGuid().ToString("N"));
        DeviceDir = Path.Combine(tmp, "device");
        BackendDir = backendDir ?? Path.Combine(tmp, "backend");
    }

    /// <summary>Runs the host with the script's lines on standard input; returns what it printed.</summary>
    public string Run(string script, bool debug = false, string serverUrl = null, string remoteConfig = null)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + (debug ? " --debug" : ""))
        {
            WorkingDirectory = ServerFixture.Root, RedirectStandardInput = true, RedirectStandardOutput = true,
            RedirectStandardError = true, UseShellExecute = false,
        };
        psi.Environment["NURIE_SERVER"] = serverUrl ?? _server.Url;
        psi.Environment["NURIE_DEVICE_DIR"] = DeviceDir;
        psi.Environment["NURIE_BACKEND_DIR"] = BackendDir;
        psi.Environment["NURIE_LOG"] = Path.Combine(DeviceDir, "..", "unity.log");
        if (remoteConfig != null) psi.Environment["NURIE_REMOTE_CONFIG"] = remoteConfig;
        using Process p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(script.Replace("\r", ""));
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(300_000), "the host did not end");
        LastErrors = err.Result;
        return output;
    }

    /// <summary>What the host wrote to standard error in the last run (exceptions).</summary>
    public string LastErrors { get; private set; }

    public string File(string relative) { string p = Path.Combine(DeviceDir, relative); return System.IO.File.Exists(p) ? System.IO.File.ReadAllText(p) : null; }
    public string Backend(string cls) { string p = Path.Combine(BackendDir, cls + ".json"); return System.IO.File.Exists(p) ? System.IO.File.ReadAllText(p) : ""; }
}
