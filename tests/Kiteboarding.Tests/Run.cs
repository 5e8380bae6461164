// Runs the example as the user does: a fresh process, its own HOME, its own web stand-in (or none), typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Run
{
    public static string NewHome() { return Directory.CreateTempSubdirectory("kitehome").FullName; }
    public static string Prefs(string home) { return Path.Combine(home, ".config/unity3d/quabeTix Games/Kiteboarding"); }

    // A new HOME whose saved PlayerPrefs hold these "Key=Value" pairs, escaped as PlayerPrefs writes them.
    public static string HomeWith(params string[] keyValues)
    {
        string home = NewHome();
        Directory.CreateDirectory(Prefs(home));
        File.WriteAllLines(Path.Combine(Prefs(home), "prefs"),
            keyValues.Select(kv => kv.Split('=', 2)).Select(p => Uri.EscapeDataString(p[0]) + "\t" + Uri.EscapeDataString(p[1])));
        return home;
    }

    public static Dictionary<string, string> SavedPrefs(string home)
    {
        return File.ReadAllLines(Path.Combine(Prefs(home), "prefs")).Select(l => l.Split('\t'))
            .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]));
    }

    // offline: every request goes to a closed port. home: reuse a HOME (saved settings, caches) from an earlier run.
    public static string Example(string commands, bool offline = false, string home = null)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["HOME"] = home ?? NewHome();
        info.Environment["KITE_WEB"] = offline ? "http://127.0.0.1:9" : "";
        using Process p = Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(120000), "the example did not end");
        return output.Result + err.Result;
    }
}
