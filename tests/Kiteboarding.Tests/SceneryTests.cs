// Time-of-day dial and scenery in the Game scene, driven through the example's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SceneryTests
{
    // Straight into Game, offline; home (by default one with the tutorial done) holds the saved settings.
    static string Ride(string commands, string home = null)
    {
        return Run.Example("wait 11;" + commands, true, home ?? Run.HomeWith("ShowTutorial=0"));
    }

    // Every "NAME at (x, y, z) angles (x, y, z)" line for NAME, as six numbers.
    static List<float[]> Where(string output, string name)
    {
        return Regex.Matches(output, Regex.Escape(name) + @" at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\) angles \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)")
            .Select(m => m.Groups.Values.Skip(1).Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray()).ToList();
    }

    // The dial sits at screen (1180, 620); the pointer on its clock face at hour h, 100 px out.
    static string Mouse(float h)
    {
        return string.Format(CultureInfo.InvariantCulture, "mouse {0:F1} {1:F1};wait 0.05;", 1180 + 100 * Math.Sin(h * Math.PI / 6), 620 + 100 * Math.Cos(h * Math.PI / 6));
    }
    static string Drag(params float[] hours)
    {
        return Mouse(hours[0]) + "send Dial OnPointerEnter;send Dial OnPointerDown;" + string.Concat(hours.Select(Mouse)) + "send Dial OnPointerUp;wait 0.1;";
    }

    [Fact]
    public void DialSetsHourClockHandsAndSeagulls()
    {
        string output = Ride("where HourHand;" + Mouse(9) + "send Dial OnPointerEnter;send Dial OnPointerDown;wait 0.1;where HourHand;"
            + Mouse(9.5f) + "where MinuteHand;where Seagulls;" + Mouse(3) + "send Dial OnPointerUp;wait 3;where HourHand;where Seagulls", Run.HomeWith("ShowTutorial=0", "TimeOfDay=15"));
        List<float[]> hand = Where(output, "HourHand");
        Assert.InRange(hand[0][5], 269.5f, 270.5f);
        Assert.InRange(hand[1][5], 89.5f, 90.5f);
        Assert.InRange(hand[2][5], 269.5f, 270.5f);
        Assert.InRange(Where(output, "MinuteHand")[0][5], 179f, 181f);
        List<float[]> gulls = Where(output, "Seagulls");
        Assert.Equal(12f, gulls[0][1]);
        Assert.True(gulls[1][1] > 25f, "by night the flock rises: " + gulls[1][1]);
    }

    // 30 dial units an hour: one turn is 12 hours; crossing 12 o'clock switches am/pm, twice wraps the day.
    [Theory]
    [InlineData(new[] { 3f, 6f, 9f, 11.5f, 0.5f }, false)]
    [InlineData(new[] { 3f, 6f, 9f, 11.5f, 0.5f, 3f, 6f, 9f, 11.5f, 0.5f }, true)]
    [InlineData(new[] { 3f, 0.5f, 11.5f }, true)]
    public void DialWrapsOverTwelveAndTwentyFourHours(float[] path, bool night)
    {
        string output = Ride(Drag(path) + "wait 3;where Seagulls", Run.HomeWith("ShowTutorial=0", "TimeOfDay=15"));
        float y = Where(output, "Seagulls")[0][1];
        Assert.True(night ? y > 20f : y < 15f, "flock height " + y);
    }

    [Fact]
    public void SceneryMovesAndReacts()
    {
        string home = Run.HomeWith("ShowTutorial=0");
        string output = Ride("where Windmill;wait 1;where Windmill;where Buoy1;where SpikeCenter;where Seagull1;wait 0.5;where Seagull1;"
            + "send Door OnTriggerEnter Player;wait 3;where Door;"
            + "mouse 640 360;where Crate;send Crate OnMouseDown;mouse 740 400;wait 0.1;send Crate OnMouseUp;where Crate;mouse 100 100;wait 0.1;where Crate;"
            + "where OldKite;hold left;wait 1;where OldBar;release left;wait 10;where DeepFish(Clone);wait 0.5;where DeepFish(Clone);click Test Rider", home);
        List<float[]> mill = Where(output, "Windmill");
        Assert.InRange((mill[1][4] - mill[0][4] + 360f) % 360f, 39f, 41f);
        Assert.Equal(0.3f, Where(output, "Buoy1")[0][1], 2);
        Assert.Equal(357f, Where(output, "SpikeCenter")[0][5], 1);
        List<float[]> gull = Where(output, "Seagull1");
        Assert.NotEqual(gull[0][0], gull[1][0]);
        Assert.InRange(Where(output, "Door")[0][4], 85f, 91f);
        List<float[]> crate = Where(output, "Crate");
        Assert.True(crate[1][0] > crate[0][0] && crate[1][1] > crate[0][1], "dragged right and up");
        Assert.Equal(crate[1], crate[2]);
        Assert.Equal(315f, Where(output, "OldBar")[0][5], 1);
        Assert.Equal(0f, Where(output, "OldKite")[0][4], 0); // left alone, the old kite keeps square to the wind
        List<float[]> fish = Where(output, "DeepFish(Clone)");
        Assert.Equal(2, fish.Count);
        Assert.NotEqual(fish[0].Take(3), fish[1].Take(3));
        Assert.Equal("1", Run.SavedPrefs(home)["Surfer"]);
    }

    [Theory]
    [InlineData("0", "Seagull1 at")]
    [InlineData("1", "No active object or label 'Seagull1'")]
    public void SeagullsStayHomeInRelaxMode(string relax, string expected)
    {
        Assert.Contains(expected, Ride("where Seagulls;where Seagull1", Run.HomeWith("ShowTutorial=0", "RelaxMode=" + relax)));
    }

    // The explosion's particles last 1 s and its sound 5 s: it stays until both have ended.
    [Fact]
    public void ExplosionDestroysItselfAfterItsSound()
    {
        string output = Ride("where Explosion;wait 4.5;where Explosion");
        Assert.Contains("Explosion at", output);
        Assert.Contains("No active object or label 'Explosion'", output);
    }
}
