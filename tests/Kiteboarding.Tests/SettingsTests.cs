// Settings: ride settings, language, purchased content, the download button, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Prefix shared by the Settings scripts: wait for the start scenes, click the settings button,
    /// then wait one second so the Settings scene is up before the test's own commands run.
    /// </summary>
    const string ToSettings = "wait 10;click buttonSetting;wait 1;";

    /// <summary>
    /// Builds a script fragment that repeats one command n times, each followed by the semicolon
    /// separator. For example, Times(3, "click ButtonKite") gives three kite clicks, and n of zero
    /// gives an empty fragment.
    /// </summary>
    static string Times(int n, string command) { return string.Concat(Enumerable.Repeat(command + ";", n)); }

    // No exception thrown through the Settings scene's script, and the host did not stop.
    static void NoFault(string output)
    {
        // A stack frame from UISettings in the captured output means an exception passed through
        // that script.
        Assert.DoesNotContain("at UISettings.", output);
        Assert.DoesNotContain("Unhandled exception", output);
    }

    // The location line of each `show`, in order.
    static string[] Locations(string output)
    {
        // Multiline makes ^ and $ match at each line, so every TextLocationName line printed by a
        // show is captured in output order; Last() is the location at the final show.
        return Regex.Matches(output, @"^TextLocationName: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void J3_RideSettingsAreShownAndSavedOnQuit()
    {
        string home = Run.NewHome();
        // One click each on terrain and spot moves both from 0 to 1. The slider and toggle values
        // set here should reappear unchanged in the prefs saved when the run quits.
        string output = Run.Example(ToSettings + "click ButtonTerrain;click ButtonSpot;set SlideWindDirection 30;set SlideTimeOfDay 9.5;"
            + "set SlideOceanWaves 0.8;set SlideSoundsVolume 0.4;set SlideMusicVolume 0.6;click ButtonSurfer;click ButtonOutfit;"
            + "click ButtonKite;click ButtonBar;click ButtonBoard;click ButtonHarness;set OptionRelaxMode true;set OptionShowInstructions false;"
            + "show;where WindImage;where StartSpotImage", home: home);
        Assert.Contains("TextTerrainName: Flat Lagoon", output);
        // On a fresh home, location 1 is not yet unlocked, so after one terrain click the location
        // label reads Locked.
        Assert.Equal("Locked", Locations(output).Last());
        // A time of day of 9.5 is shown as hours and minutes, so the half hour becomes 9:30.
        Assert.Contains("TextTimeOfDay: Time of Day 9:30", output);
        // A wind direction of 30 is expected to give WindImage a z angle of 120, and spot 1 is
        // expected to turn StartSpotImage to 270.
        Assert.Contains("WindImage at (0.00, 0.00, 0.00) angles (0.00, 0.00, 120.00)", output);
        Assert.Contains("StartSpotImage at (0.00, 0.00, 0.00) angles (0.00, 0.00, 270.00)", output);
        var prefs = Run.SavedPrefs(home);
        // Surfer moves to 1 before the single outfit click, so only OutfitFemale changes and
        // OutfitMale stays 0. The outfit index is kept per rider.
        var expected = new Dictionary<string, string> { ["Terrain"] = "1", ["Spot"] = "1", ["WindDirection"] = "30", ["TimeOfDay"] = "9.5",
            ["OceanWaves"] = "0.8", ["VolumeFX"] = "0.4", ["VolumeBG"] = "0.6", ["Surfer"] = "1", ["OutfitMale"] = "0", ["OutfitFemale"] = "1",
            ["Kite"] = "1", ["Bar"] = "1", ["Board"] = "1", ["Harness"] = "1", ["RelaxMode"] = "1", ["ShowInstructions"] = "0" };
        // The failure message carries the key and its saved value, so a mismatch names the
        // setting. A key missing from the prefs throws instead.
        foreach (var kv in expected) Assert.True(prefs[kv.Key] == kv.Value, kv.Key + " = " + prefs[kv.Key]);
        NoFault(output);
    }

    [Fact]
    public void J4_LanguageToggleReloadsEveryText()
    {
        string home = Run.NewHome();
        // Each wait 0.1 lets the language switch reload the texts before the next show prints
        // them. The final Arabic click is what gets saved.
        string output = Run.Example(ToSettings + "click French;wait 0.1;show;click ButtonTerrain;show;click English;wait 0.1;show;click Arabic;wait 0.1", home: home);
        // Splitting on the scene header drops the text before the first header. The assertions
        // then read chunks 0, 1 and 2 as the French spot screen, French after a terrain click, and
        // English.
        string[] shows = output.Split("Scene Settings").Skip(1).ToArray();
        Assert.Contains("TextLocationName: Spot sud", shows[0]);
        Assert.Contains("ButtonTerrainLabel: Lieu", shows[0]);
        Assert.Contains("buttonSettingLabel: Paramètres", shows[0]);
        Assert.Contains("TextLocationName: Verrouillé", shows[1]);
        Assert.Contains("TextLocationName: Locked", shows[2]);
        Assert.Contains("buttonSettingLabel: Settings", shows[2]);
        // The last language clicked, Arabic, is saved under index 10.
        Assert.Equal("10", Run.SavedPrefs(home)["Language"]);
        // Sets language 10 directly, runs TextControl on a fresh label, then restores language 0
        // so later tests in the process see the default language.
        LanguageManager.loadedLang = 10; var label = new UnityEngine.GameObject("label").AddComponent<UnityEngine.UI.Text>(); HelperUI.TextControl(label, "x"); LanguageManager.loadedLang = 0;
        // Under language 10, TextControl is expected to align the label MiddleRight.
        Assert.Equal(UnityEngine.TextAnchor.MiddleRight, label.alignment);
        NoFault(output);
    }

    // Got in the Store, then Settings loads the bundles: the location joins the cycle after the ten local ones, the kite adds a fourth material.
    [Fact]
    public void J5_PurchasedLocationAndKiteJoinTheChoices()
    {
        string home = Run.NewHome();
        // Store: get the kite, Cape Bay and Front Roll. Settings: three spot clicks, then ten
        // terrain clicks pass the ten local terrains (0 to 9) and reach index 10, Cape Bay. Two
        // spot clicks then step through its spots, and a terrain click wraps to 0. Three kite
        // clicks reach kite 3, and ten more terrain clicks plus one spot click choose Cape Bay's
        // second spot for the ride.
        string output = Run.Example("wait 10;click buttonStore;wait 2;click Sunset Kite;wait 1;click Cape Bay;wait 1;click Front Roll;wait 1;click buttonSetting;wait 2;"
            + Times(3, "click ButtonSpot") + Times(10, "click ButtonTerrain") + "show;click ButtonSpot;show;where StartSpotImage;click ButtonSpot;show;"
            + "click ButtonTerrain;show;" + Times(3, "click ButtonKite") + Times(10, "click ButtonTerrain") + "click ButtonSpot;click buttonGame;wait 3;where 2Point;where 0Beach", home: home);
        Assert.Contains("Kite kites.sunset", output);
        Assert.Contains("TextTerrainName: Cape Bay", output);
        // The shows give Beach, Point, Beach, South Spot. Spot index 3 does not carry over into
        // Cape Bay, its two spots wrap after Point, and wrapping the terrain goes back to the
        // first local spot.
        Assert.Equal(new[] { "Beach", "Point", "Beach", "South Spot" }, Locations(output).TakeLast(4));
        // The Point spot is expected to turn StartSpotImage to 180.
        Assert.Contains("StartSpotImage at (0.00, 0.00, 0.00) angles (0.00, 0.00, 180.00)", output);
        // Three kite clicks from 0 land on 3 only because the purchased kite added a fourth
        // choice.
        Assert.Equal("3", Run.SavedPrefs(home)["Kite"]);
        // In the ride, 2Point is found while 0Beach is reported as not active, so only the chosen
        // spot's object is live.
        Assert.Contains("2Point at", output);
        Assert.Contains("No active object or label '0Beach'", output);
        Assert.Contains("Trick tricks.FrontRoll", output);
        // Stack frames from the material, terrain or trick loaders would mean the bundles broke
        // the ride.
        Assert.DoesNotMatch(@"at (SwapMaterials|LoadTerrain|AnimatedTricks)\.", output);
        NoFault(output);
    }

    // Offline, with a location and a kite got but not cached, the kite chosen: Settings refreshes and the ride dresses the rider.
    [Fact]
    public void FailedLocationAndGearDownloadsLeaveSettingsAndTheRideWorking()
    {
        string home = Run.NewHome();
        // A first online run that only opens the Store, so that a prefs file exists to edit.
        Run.Example("wait 10;click buttonStore;wait 2", home: home);
        string prefs = Path.Combine(Run.Prefs(home), "prefs");
        // Prefs lines are a key, a tab and a value. Dropping any ChickenLoop and Kite lines before
        // appending leaves exactly one of each: a purchase record listing TER1 and KIT1 (%7C is
        // the URL encoding of |) and kite 3.
        File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.StartsWith("ChickenLoop\t") && !l.StartsWith("Kite\t"))
            .Append("ChickenLoop\t%7CTER1%7CKIT1").Append("Kite\t3"));
        // Offline, neither bundle can be fetched. One terrain click must still reach local terrain
        // 1, and the ride must start without the missing kite material.
        string output = Run.Example(ToSettings + "click ButtonTerrain;show;click buttonGame;wait 3", offline: true, home: home);
        Assert.Contains("TextTerrainName: Flat Lagoon", output);
        Assert.DoesNotContain("at SwapMaterials.", output);
        NoFault(output);
    }

    [Fact]
    public void J18_DownloadButtonOpensTheLinuxArchive()
    {
        string bin = Directory.CreateTempSubdirectory("kitebin").FullName;
        // The script writes its arguments to a file named opened in $HOME, which the assertion
        // reads from the run's home.
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > \"$HOME/opened\"\n");
        File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        string path = Environment.GetEnvironmentVariable("PATH");
        // Prepending the temp directory makes this script the xdg-open the game finds first. The
        // finally block puts PATH back so later tests do not find it.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            string home = Run.NewHome();
            string output = Run.Example(ToSettings + "show;click ButtonDownload", home: home);
            Assert.Contains("ButtonDownloadLabel: Download New Version", output);
            // The opened file must hold exactly the archive address for Linux.
            Assert.Equal("https://www.kitegame.example/Kiteboarding/downloads/Linux/Kiteboarding.zip", File.ReadAllText(Path.Combine(home, "opened")).Trim());
        }
        finally { Environment.SetEnvironmentVariable("PATH", path); }
    }

    // Saved progress: location 0 with some spots passed. Only all four unlock location 1 and reset the flags.
    [Theory]
    [InlineData("1", "South Spot", "1", "0")]
    [InlineData("0", "Locked", "0", "1")]
    public void NextLocationUnlocksOnlyWhenAllFourSpotsArePassed(string spot3, string location1, string maxPlayable, string spot0After)
    {
        // Spots 0 to 2 are passed and spot3 decides. In the first row all four are passed:
        // location 1 opens at South Spot, maxPlayableLocation becomes 1, and spot0Passed is reset
        // to 0. In the second row location 1 stays Locked, the maximum stays 0 and the flags are
        // kept.
        string home = Run.HomeWith("maxPlayableLocation=0", "spot0Passed=1", "spot1Passed=1", "spot2Passed=1", "spot3Passed=" + spot3);
        string output = Run.Example(ToSettings + "click ButtonTerrain;show", home: home);
        Assert.Equal(location1, Locations(output).Last());
        Assert.Equal(maxPlayable, Run.SavedPrefs(home)["maxPlayableLocation"]);
        Assert.Equal(spot0After, Run.SavedPrefs(home)["spot0Passed"]);
    }

    // Earlier locations tick every spot; the newest unlocked one ticks only the spots passed.
    [Fact]
    public void TicksMarkEveryEarlierSpotButOnlyPassedSpotsOfTheNewest()
    {
        string home = Run.HomeWith("maxPlayableLocation=1", "spot1Passed=1");
        // Trace with maxPlayableLocation 1 and only spot 1 passed. Location 0 ticks spots 0 and 1
        // because it is earlier. A terrain click keeps spot index 1 on location 1, which is ticked
        // because it was passed. Spot 2 and, after wrapping past four spots, spot 0 show no tick.
        string output = Run.Example(ToSettings + "show;click ButtonSpot;show;click ButtonTerrain;show;click ButtonSpot;show;click ButtonSpot;click ButtonSpot;show", home: home);
        // A tick follows the spot name after two spaces.
        Assert.Equal(new[] { "South Spot  ✓", "West Spot  ✓", "West Spot  ✓", "North Spot", "South Spot" }, Locations(output).TakeLast(5));
    }

    // With nothing purchased: ten local terrains, four spots, three built-in gear materials, two riders.
    [Fact]
    public void LocalTerrainsSpotsAndGearWrapAround()
    {
        string home = Run.NewHome();
        // Each count equals the number of choices, so every selector wraps back to 0: ten
        // terrains, four spots, three gear materials, three outfits for each rider, and two surfer
        // clicks.
        string output = Run.Example(ToSettings + Times(10, "click ButtonTerrain") + Times(4, "click ButtonSpot") + "show;"
            + Times(3, "click ButtonKite") + Times(3, "click ButtonBoard") + Times(3, "click ButtonBar") + Times(3, "click ButtonHarness")
            + Times(3, "click ButtonOutfit") + "click ButtonSurfer;" + Times(3, "click ButtonOutfit") + "click ButtonSurfer", home: home);
        // Taking the substring from the last scene header checks only the final show. If there is
        // no header, LastIndexOf returns -1 and Substring throws.
        Assert.Contains("TextTerrainName: Home Beach", output.Substring(output.LastIndexOf("Scene Settings")));
        Assert.Equal("South Spot", Locations(output).Last());
        var prefs = Run.SavedPrefs(home);
        Assert.Equal(new[] { "0", "0", "0", "0" }, new[] { prefs["Terrain"], prefs["Kite"], prefs["Board"], prefs["Surfer"] });
        // Both outfit indexes return to 0 because each rider's outfit was clicked three times.
        Assert.Equal(new[] { "0", "0", "0", "0" }, new[] { prefs["Bar"], prefs["Harness"], prefs["OutfitMale"], prefs["OutfitFemale"] });
    }
}
