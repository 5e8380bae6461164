// Start, menu, About licence, analytics, radio and the new-version download.
using System;
using System.IO;
using System.Linq;
using Gley.EasyIAP;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The folder under the run's home where the game keeps its Logs and Songs directories.
    /// </summary>
    static string Library(string home, string folder) { return Path.Combine(home, "Library/Application Support/quabeTix Games/Kiteboarding", folder); }

    [Theory]
    [InlineData("1", "0", "Scene Tutorial", "buttonGameLabel: Tutorial")]
    [InlineData("0", "1", "Scene Game", "buttonGameLabel: Nouvelle partie")]
    public void StartLoadsSettingsThenTutorialOrGame(string showTutorial, string language, string scene, string label)
    {
        // Runs starts at 4, so starting the game must save 5.
        string home = Run.HomeWith("ShowTutorial=" + showTutorial, "Language=" + language, "Runs=4");
        // The positional false means online. The first show comes after 3 seconds, the second 6
        // seconds later.
        string output = Run.Example("wait 3;show;wait 6;show", false, home);
        int splash = output.IndexOf("Scene Splash");
        // The expected scene must appear after the Splash header; the full output is the failure
        // message.
        Assert.True(splash >= 0 && output.IndexOf(scene) > splash, output);
        Assert.Contains(label, output);
        Assert.Equal("5", Run.SavedPrefs(home)["Runs"]);
    }

    [Fact]
    public void WrongKeyCodeIsRefusedWithoutAskingTheLicenceServer()
    {
        // A wrong key code must be rejected locally, with no POST to the licence endpoint.
        string home = Run.HomeWith("Email=rider@example.com", "KeyCode=WRONG");
        string output = Run.Example("wait 3;show", false, home);
        Assert.Contains("TextMessage: The e-mail or the key code is not valid.", output);
        Assert.DoesNotContain("POST /Kiteboarding/licence", output);
    }

    // A Download build offers the newer major version; offline it keeps its own and offers nothing.
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void DownloadBuildIsOfferedTheNewerMajor(bool offline, bool offered)
    {
        // Online, the build is offered the newer version. Offline, the download button label must
        // not appear.
        string output = Run.Example("wait 3;show", offline);
        Assert.Contains("Scene Splash", output);
        Assert.Equal(offered, output.Contains("ButtonDownloadLabel: Download New Version"));
    }

    // Linux: the button runs xdg-open (here a recording stand-in first on PATH) with the archive, and the game goes on.
    [Fact]
    public void DownloadButtonOpensTheLinuxArchiveWithXdgOpen()
    {
        // NewHome is used here only to get fresh empty directories, one for the script and one as
        // the run's home.
        string bin = Run.NewHome(), home = Run.NewHome(), path = Environment.GetEnvironmentVariable("PATH");
        string script = Path.Combine(bin, "xdg-open");
        // It also writes more to its error stream than a pipe holds.
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"$HOME/opened\"\nhead -c 200000 /dev/zero | tr '\\0' w >&2\n");
        // File.SetUnixFileMode throws on Windows, so the execute bit is set only elsewhere.
        if (!OperatingSystem.IsWindows())
            File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            string output = Run.Example("wait 3;click Download New Version;show", false, home);
            Assert.Contains("Scene Splash", output);
            // echo appends a newline, so the recorded argument must equal the archive address plus
            // a trailing newline. The Splash scene must still be reached after the large error
            // output.
            Assert.Equal("https://www.game-downloads.example/Kiteboarding/downloads/Linux/Kiteboarding.zip\n", File.ReadAllText(Path.Combine(home, "opened")));
        }
        finally { Environment.SetEnvironmentVariable("PATH", path); }
    }

    [Fact]
    public void MenuSwitchesScenesHidesInRidesAndSavesOnQuit()
    {
        string home = Run.NewHome();
        // Moves the mouse, presses m and uses the menu's Settings, Store, About and Tutorial
        // entries, then scrolls the tutorial and shows it.
        string output = Run.Example("wait 9;where Menu;press m;wait 1;where Menu;press m;wait 1;where Menu;mouse 640 800;wait 1;where Menu;mouse 640 300;press m;"
            + "click Settings;wait 1;click Store;wait 1;click About;wait 1;click Tutorial;wait 1;set scrollbarVertical 0.5;show;where Menu", false, home);
        // Each "Menu at (x, y, z)" line is split on commas and field 1 kept, the menu's y
        // position; the five where commands give five heights in order.
        string[] heights = output.Split('\n').Where(l => l.StartsWith("Menu at")).Select(l => l.Split(',')[1].Trim()).ToArray();
        // The last m turned auto-hide off, and it stays off in the next ride.
        Assert.Equal(new[] { "48.00", "0.00", "48.00", "0.00", "0.00" }, heights);
        foreach (string scene in new[] { "Settings", "Store", "About", "Tutorial" })
            Assert.Contains("scene=" + scene + " event=Load Scene", output);
        Assert.Contains("Scene Tutorial", output);
        // After the scroll value is set, show must report the scrollbar's size as 0.3.
        Assert.Contains("scrollbarVertical: size 0.3", output);
        Assert.Equal("0", Run.SavedPrefs(home)["TutorialStep"]);
    }

    // The game toggle clamps a locked local terrain to the last unlocked one; purchased locations (10 and up) stay.
    [Theory]
    [InlineData("5", "2")]
    [InlineData("12", "12")]
    public void GameToggleClampsLockedTerrain(string terrain, string saved)
    {
        // With maxPlayableLocation 2, local terrain 5 is locked and must be saved as 2. Terrain 12
        // is 10 or above, so it is kept as 12.
        string home = Run.HomeWith("Terrain=" + terrain, "maxPlayableLocation=2");
        // Clicking About and then Tutorial in the menu is what runs the game toggle under test.
        Run.Example("wait 8;click About;wait 1;click Tutorial;wait 1", false, home);
        Assert.Equal(saved, Run.SavedPrefs(home)["Terrain"]);
    }

    [Fact]
    public void AboutRefusesUnpaidLicenceAndFindsNothingToRestore()
    {
        // The licence purchase fails with no payment, the dialog is closed, and a restore finds
        // nothing.
        string output = Run.Example("wait 8;click About;wait 1;click ButtonLicence;show;click Buy Now;wait 0.1;show;click ButtonClose;click ButtonRestore;wait 0.1;show");
        Assert.Contains("IAPDialogBody: You are about to buy Game Licence for -. Click Buy Now to continue.", output);
        Assert.Contains("DialogMessage: Purchase failed: payment was not completed", output);
        Assert.Contains("DialogMessage: No purchases to restore", output);
    }

    // In process: only this test's own call marks products paid; the licence statics are put back after.
    [Fact]
    public void InProcessSteamRefusesThenPaidLicenceUnlocksAndPaidSessionsAddTen()
    {
        // The host runs in this test process, so HOME must point at a fresh home before it starts.
        Environment.SetEnvironmentVariable("HOME", Run.NewHome());
        Host.Start();
        try
        {
            // With the store set to Steam, an unlocked flag forced to true is expected to be
            // cleared within 0.2 seconds.
            UnityEngine.Object.FindObjectOfType<PlayIntroSound>().appStore = AppStore.Steam;
            UIAbout.unlocked = true;
            Host.Wait(0.2f);
            Assert.False(UIAbout.unlocked);

            // Marking both products paid and reloading About must turn the licence on.
            API.MarkPaidForTest(ShopProductNames.KiteboardingGameLicense);
            API.MarkPaidForTest(ShopProductNames.KiteboardingGameSessions);
            StandInPlayer.LoadScene("About");
            Host.Wait(0.1f);
            Assert.True(UIAbout.unlocked);
            int koins = UIAbout.koins;
            Host.Click("ButtonSessions");
            Host.Click("ButtonBuy");
            // Buying sessions adds exactly 10 koins and leaves no IAPDialog open.
            Assert.Equal(koins + 10, UIAbout.koins);
            Assert.Null(GameObject.Find("IAPDialog"));
        }
        finally
        {
            // These statics outlive the test in the shared process, so they are reset even when an
            // assertion fails.
            UIAbout.unlocked = false;
            UIAbout.koins = 0;
        }
    }

    // A device ahead of UTC, in a culture whose date text is not ten characters: whole offset, fixed date and time fields.
    [Fact]
    public void AnalyticsPostsEventsAndTheDeviceOnce()
    {
        string home = Run.NewHome();
        // TZ and LC_ALL are set only for this run and cleared in the finally block. Tokyo is
        // UTC+9, so the offset must read 09:00:00.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        Environment.SetEnvironmentVariable("LC_ALL", "ko_KR.UTF-8");
        string first;
        try { first = Run.Example("wait 9", false, home); }
        finally { Environment.SetEnvironmentVariable("TZ", null); Environment.SetEnvironmentVariable("LC_ALL", null); }
        Assert.Contains("POST /analytics/addevent.php game=Kiteboarding platform=Linux version=1.0.7", first);
        // Date and time must keep fixed two-digit and four-digit fields whatever the Korean locale
        // would print.
        Assert.Matches(@"date=\d\d/\d\d/\d{4} time=\d\d:\d\d:\d\d tinmezone=09:00:00 ", first);
        Assert.Contains(" timezone=09:00:00 ", first);
        Assert.Contains("scene=Splash event=Start Game run=1", first);
        Assert.Contains("store=Download", first);
        Assert.Contains("POST /analytics/adddevice.php uniqueid=", first);
        // A second run on the same home must not post the device again.
        string second = Run.Example("wait 1", false, home);
        Assert.DoesNotContain("adddevice", second);
    }

    [Fact]
    public void FailedEventsAreKeptAndPostedAsABatch()
    {
        string home = Run.NewHome();
        // Offline, events cannot be posted, so they are kept in a file, one line per event with |
        // between fields.
        Run.Example("wait 9", true, home);
        string kept = Path.Combine(Library(home, "Logs"), "EventAnalytics.txt");
        string[] events = File.ReadAllLines(kept);
        Assert.StartsWith("Kiteboarding|Linux|1.0.7|", events[0]);
        Assert.Contains("|Splash|Start Game|1|", events[0]);
        Assert.Contains("|Tutorial|Load Scene|1|", events[1]);

        // The next online run posts the kept events together with its own Start Game event, now
        // run 2, in one batch. It posts the device too, and then the file is gone.
        string output = Run.Example("wait 1", false, home);
        string batch = output.Substring(output.IndexOf("POST /analytics/addbatch.php"));
        Assert.Contains("|Tutorial|Load Scene|1|", batch);
        Assert.Contains("|Splash|Start Game|2|", batch);
        Assert.Contains("POST /analytics/adddevice.php", output);
        Assert.False(File.Exists(kept));
    }

    [Fact]
    public void RadioCachesTracksInvertedAndPlaysOfflineFromTheCache()
    {
        // A nonzero music volume so the radio plays.
        string home = Run.HomeWith("VolumeBG=0.8");
        // The first run is offline with nothing cached; the radio must not throw.
        Assert.DoesNotContain("at RadioStation.", Run.Example("wait 15", true, home)); // nothing cached yet
        // Sixty seconds online lets the radio fetch the track list and the tracks into the cache.
        Run.Example("wait 60", false, home);
        string songs = Library(home, "Songs");
        // The cached list must match the served list exactly.
        Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "www/audio/kitesongs.txt")), File.ReadAllText(Path.Combine(songs, "songs.txt")));
        foreach (string n in new[] { "1", "2", "3" })
        {
            byte[] served = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "www/audio/songs", n + ".mp3"));
            byte[] cached = File.ReadAllBytes(Path.Combine(songs, n + ".mp3"));
            // The served tracks are all 0x00 bytes and the cached copies are all 0xFF of the same
            // length, so every byte is stored complemented.
            Assert.Equal(served.Length, cached.Length);
            Assert.All(served, b => Assert.Equal(0x00, b));
            Assert.All(cached, b => Assert.Equal(0xFF, b));
        }

        // With the server down, a track missing from the cache and the list ending in a newline, the radio plays
        // the two cached tracks, then plays them again.
        File.Delete(Path.Combine(songs, "3.mp3"));
        File.AppendAllText(Path.Combine(songs, "songs.txt"), "\n");
        string output = Run.Example("wait 60", true, home);
        // Played tracks are the output lines that begin with a file URL into the cache folder.
        var played = output.Split('\n').Where(l => l.StartsWith("file://" + songs + "/")).ToArray();
        Assert.True(played.Length >= 3, output);
        // At least three plays but only two distinct names means the cached tracks were played
        // again. Track 3 and the empty last line of the list are skipped.
        Assert.Equal(new[] { "1.mp3", "2.mp3" }, played.Select(Path.GetFileName).Distinct().Order());
        Assert.DoesNotContain("at RadioStation.", output);
        // No temporary download file may be left in the cache folder.
        Assert.False(File.Exists(Path.Combine(songs, "Temp.mp3")));
    }
}
