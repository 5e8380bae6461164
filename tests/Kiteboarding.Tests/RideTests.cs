// Ride: the ride, jumps and tricks, screenshots, the tutorial, and the rules they rest on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test passes a script of semicolon-separated commands to Run.Example and asserts on the text
/// it returns; the constants below are script pieces put in front of a test's own steps.
/// </summary>
public class RideTests
{
    // From Splash to the ride (about 9 s), then steer so the rider gathers speed and rides on the water.
    const string Start = "wait 9;";
    const string Steer = "hold right;wait 0.6;release right;wait 2;";
    /// <summary>
    /// Ends with no wait, so each test adds its own wait before it reads where the rider is.
    /// </summary>
    const string Jump = "hold space;wait 0.5;release space;";

    // A language's text for a key, as the game shows it.
    static string Text(string key, string language = "English")
    {
        // Takes the first line that starts with the key and a bar, and returns the rest of it; for
        // key Jump the substring starts at index 5, just past the bar. First throws when no line
        // matches, which fails the test.
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Languages", language + ".txt"))
            .First(l => l.StartsWith(key + "|")).Substring(key.Length + 1);
    }

    // Positions printed by `where NAME`, in order.
    static float[][] Where(string output, string name)
    {
        // The ^ anchor in multiline mode ties each match to the start of a line, so Board never
        // matches a line for AnimatedBoard, and the escaped name lets Main Camera match as typed.
        // Invariant culture parses the dot as the decimal point on any machine, so "Board at (1.5,
        // -0.3, 2)" gives {1.5, -0.3, 2}.
        return Regex.Matches(output, "^" + Regex.Escape(name) + @" at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)", RegexOptions.Multiline)
            .Select(m => new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray()).ToArray();
    }

    static string[] Lines(string output, string label)
    {
        // The label goes into the pattern unescaped, so it must hold no regex characters; the
        // labels used here are plain words. Returns the text after "label: " up to the end of each
        // line, in output order.
        return Regex.Matches(output, "^" + label + @": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    static void NoFault(string output)
    {
        // Any occurrence of the word Exception anywhere in the output fails the test.
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void J10_RideSteersTowardTheGoalOnTheWaterAndATerrainHitEndsIt()
    {
        // The where results are read by position: rider[0] is before steering, rider[1] after it,
        // rider[2] just after pausing and rider[3] after holding left while paused; camera[0]
        // follows press c, camera[1] follows the pause and camera[2] follows holding left.
        string output = Run.Example(Start + "show;where Board;where Goal;where Rider;press c;wait 3;where Main Camera;where CameraPoint1;" + Steer
            + "where Board;where Rider;press p;where Rider;where Main Camera;hold left;wait 1;release left;where Main Camera;where Rider;"
            + "press p;send Kite OnTriggerEnter Terrain0;wait 1;show", home: Run.HomeWith("ShowTutorial=0"));
        Assert.Contains("Scene Game", output);
        Assert.Contains("OverlayJumpText: " + Text("Jump"), output);
        float[][] board = Where(output, "Board"), rider = Where(output, "Rider"), camera = Where(output, "Main Camera");
        // The board sits at y -0.3 before steering and at 0 after it; precision 2 rounds to two
        // decimals.
        Assert.Equal(-0.3f, board[0][1], 2);
        Assert.Equal(0f, board[1][1], 2);
        Assert.Equal(520f, Where(output, "Goal")[0][2], 1);
        Assert.True(rider[1][2] > rider[0][2] + 1, "the kite pulls the rider toward the goal");
        Assert.Equal(Where(output, "CameraPoint1")[0][0], camera[0][0], 0);
        // While paused, holding left leaves the rider where it is but moves the camera, and the
        // camera's distance from the rider stays equal to one decimal.
        Assert.Equal(rider[2], rider[3]);
        Assert.NotEqual(camera[1], camera[2]);
        Func<float[], float> distance = c => (float)Math.Sqrt(c.Zip(rider[2], (x, y) => (x - y) * (x - y)).Sum());
        Assert.Equal(distance(camera[1]), distance(camera[2]), 1);
        Assert.Contains("Board Off", output);
        Assert.Equal(Text("Game Over"), Lines(output, "MessageText").Last());
        NoFault(output);
    }

    [Fact]
    public void J11_SpacePicksUpAJumpAndTThePickedTrickInTheAir()
    {
        // The first press t, on the water, only picks the trick shown as TrickName; the second,
        // 0.2 s after the jump, plays it, and the 2 s that follow must end in a clean landing.
        string output = Run.Example(Start + Steer + "press t;show;" + Jump + "wait 0.2;where Rider;press t;wait 0.2;where AnimatedBoard;wait 2;show;where Rider",
            home: Run.HomeWith("ShowTutorial=0"));
        Assert.Equal("Back Roll", Lines(output, "TrickName").Single());
        Assert.True(Where(output, "Rider")[0][1] > 1.3f, "the rider is in the air");
        Assert.Single(Where(output, "AnimatedBoard"));
        Assert.DoesNotContain("Board Off", output);
        Assert.Empty(Lines(output, "MessageText"));
        NoFault(output);
    }

    [Fact]
    public void J12_ScreenshotWhilePausedHidesTheInterfaceAndSavesAPng()
    {
        string home = Run.HomeWith("ShowTutorial=0");
        string output = Run.Example(Start + "press p;click CameraButton;show;wait 1;show", home: home);
        // Splitting on "Scene Game" and skipping the part before the first gives one piece per
        // show, so shows[0] is right after the click and shows[1] is a second later.
        string[] shows = output.Split("Scene Game").Skip(1).ToArray();
        Assert.DoesNotContain("Label", shows[0]);
        Assert.Contains("CameraButtonLabel", shows[1]);
        Assert.Contains("buttonGameLabel", shows[1]);
        byte[] png = File.ReadAllBytes(Path.Combine(home, "Desktop/KiteboarderShots/shot-0.png"));
        // The first four bytes of the PNG signature are enough to tell that a PNG file was
        // written.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        NoFault(output);
    }

    [Fact]
    public void J13_TutorialGoalStartsTheNextStepWithItsFloatsUntilTheLastStepEndsTheTutorial()
    {
        string home = Run.NewHome();
        const string Goal = "send kiteboard OnTriggerEnter Goal;wait 0.5;";
        // Start the tutorial from a new home, reach the goal for step 0, switch to French, hit
        // terrain, and visit the settings and back. Then three more goals reach 4 / 4, and one
        // last goal gives Goal Reached.
        string output = Run.Example(Start + "show;where TutorialStep0;" + Goal + "show;where TutorialStep1;"
            + "click ButtonFrench;send Kite OnTriggerEnter Terrain0;wait 1;show;click buttonSetting;wait 1;click buttonGame;wait 1;"
            + Goal + Goal + Goal + "show;" + Goal + "show;where TutorialStep4", home: home);
        Assert.Contains("Scene Tutorial", output);
        Assert.Single(Where(output, "TutorialStep0"));
        Assert.Contains("TutorialText: 1 / 4 " + Text("Completed"), output);
        Assert.Single(Where(output, "TutorialStep1"));
        // Only two messages may appear in the whole run, both in French, so the terrain hit and
        // the last goal are the only steps that print one.
        Assert.Equal(new[] { Text("Try Again", "French"), Text("Goal Reached", "French") }, Lines(output, "MessageText"));
        Assert.Contains("TutorialText: 4 / 4 " + Text("Completed", "French"), output);
        Assert.Equal(Text("Game", "French"), Lines(output, "buttonGameLabel").Last());
        Assert.Contains("\n" + Text("Time", "French") + " 0:", output);
        Assert.Single(Where(output, "TutorialStep4"));
        var prefs = Run.SavedPrefs(home);
        Assert.Equal("4", prefs["TutorialStep"]);
        Assert.Equal("0", prefs["ShowTutorial"]);
        Assert.Equal("1", prefs["Language"]);
        NoFault(output);
    }

    [Fact]
    public void LockedCopyEndsTheRideAfterOneMinuteOfRidingNotOfPause()
    {
        // The ride is paused for 5 s and then runs for 57 s: 62 s of clock time but only 57 s of
        // riding, so the first show must still be Game; after 5 more seconds, 62 s of riding, it
        // must be About.
        string output = Run.Example(Start + "press p;wait 5;press p;wait 57;show;wait 5;show", home: Run.HomeWith("ShowTutorial=0"));
        string[] scenes = Regex.Matches(output, @"^Scene (\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "Game", "About" }, scenes);
    }

    [Theory]
    [InlineData("ShowTutorial=0;Spot=0", "spot0Passed", "1", "Goal Reached", true)]
    [InlineData("ShowTutorial=0;Spot=3;spot0Passed=1;spot1Passed=1;spot2Passed=1", "spot3Passed", "1", "Next Unlocked", false)]
    [InlineData("Spot=0;TutorialStep=1", "spot0Passed", "0", null, false)]
    public void GoalMarksTheSpotPassedOnlyOutsideTheTutorial(string prefs, string flag, string passed, string message, bool timed)
    {
        // The prefs string is split on semicolons, one HomeWith argument per setting.
        string home = Run.HomeWith(prefs.Split(';'));
        string output = Run.Example(Start + "send kiteboard OnTriggerEnter Goal;wait 0.5;show", home: home);
        // The tutorial case passes no message, and that case's output is not checked for one.
        if (message != null) Assert.Equal(Text(message), Lines(output, "MessageText").Single());
        // Looks for a line starting with the localized Time text and "0:0"; only the spot 0 ride
        // expects it.
        Assert.Equal(timed, output.Contains("\n" + Text("Time") + " 0:0"));
        Assert.Equal(passed, Run.SavedPrefs(home)[flag]);
    }

    [Theory]
    [InlineData(0, 0, "Back Roll,Back Roll")]
    [InlineData(1, 2, "Raley,Handle Pass,Back Roll")]
    public void TrickNamesAreSpacedWithoutTheRiderAndLimitedByUnlockedLocations(int surfer, int maxLocation, string names)
    {
        string[] expected = names.Split(',');
        // One "press t;show;wait 1.1;" per expected name, so the output holds one TrickName per
        // show, in order; for surfer 0 at location 0, two presses must both give Back Roll.
        string presses = string.Concat(expected.Select(n => "press t;show;wait 1.1;"));
        string output = Run.Example(Start + presses, home: Run.HomeWith("ShowTutorial=0", "Surfer=" + surfer, "maxPlayableLocation=" + maxLocation));
        Assert.Equal(expected, Lines(output, "TrickName"));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(5, true)]
    public void ObstacleWipesOutOnlyAfterTheFirstFourSeconds(float seconds, bool wipedOut)
    {
        // The obstacle is hit after 1 s or after 5 s beyond Start, and only the 5 s case may end
        // in Board Off and Game Over.
        string output = Run.Example(Start + "wait " + seconds + ";send kiteboard OnTriggerEnter LongBar(Clone);wait 0.5;show", home: Run.HomeWith("ShowTutorial=0"));
        Assert.Equal(wipedOut, output.Contains("Board Off"));
        Assert.Equal(wipedOut ? new[] { Text("Game Over") } : new string[0], Lines(output, "MessageText"));
    }

    // In process: the rider that falls in a ride loaded again is frozen where it fell, as in the first ride.
    [Fact]
    public void WipeOutFreezesTheFallenRiderInEveryRide()
    {
        // This sets HOME for the whole test process, and it stays changed after the test ends.
        Environment.SetEnvironmentVariable("HOME", Run.HomeWith("ShowTutorial=0"));
        Host.Start();
        for (int ride = 0; ride < 2; ride++)
        {
            UnityEngine.StandInPlayer.LoadScene("Game");
            Host.Wait(6f);
            Host.Command("send Kite OnTriggerEnter Terrain0");
            Host.Wait(1f);
            UnityEngine.GameObject[] limbs = UnityEngine.Object.FindObjectOfType<BarControl2>().boardCollission.maleObjects;
            // Every object in maleObjects must have a Rigidbody that is kinematic after the fall,
            // in both the first and the reloaded ride.
            Assert.All(limbs, limb => Assert.True(limb.GetComponent<UnityEngine.Rigidbody>().isKinematic));
        }
    }

    [Fact]
    public void TrickStillPlayingAtTheLandingWipesOut()
    {
        // Unlike the other jump test, which presses t 0.2 s after the jump, t comes 0.7 s after it
        // here, and the trick must still be playing at the landing to end in Board Off.
        string output = Run.Example(Start + Steer + Jump + "wait 0.7;press t;wait 2;show", home: Run.HomeWith("ShowTutorial=0"));
        Assert.Contains("Board Off", output);
        Assert.Equal(Text("Game Over"), Lines(output, "MessageText").Last());
    }
}
