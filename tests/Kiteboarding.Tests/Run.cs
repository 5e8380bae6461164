// Runs the example as the user does: a fresh process, its own HOME, its own web stand-in (or none), typed commands.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Run
{
    public static string NewHome() { return Directory.CreateTempSubdirectory("kitehome").FullName; }
    public static string Prefs(string home) { return Path.Combine(home, ".config/unity3d/quabeTix Games/Kiteboarding"); }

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
