/*
 * Plays the built-in levels through GameRun. Level opens a pack and level from the labyrinth menu
 * in a new child process, and each test moves the ball, waits, taps and checks the printed screen.
 * Position turns an element's printed coordinates into an "x y" string that can be pasted straight
 * into a move command or compared with another position, so placement is checked to two decimals.
 * The settings file is read in process through InProcess.Settings to confirm a recorded best time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 7–9, 17 and 21: playing, winning and losing a level, its elements, the HUD.</summary>
public class LabyrinthTests
{
    /// <summary>
    /// Takes the last match, so when the output holds several screens the final one wins; Last
    /// throws if the tag is absent.
    /// </summary>
    static string Position(string screen, string tag)
    {
        Match m = Regex.Matches(screen, "  " + tag + @" (-?\d+\.\d\d) (-?\d+\.\d\d)").Last();
        return m.Groups[1].Value + " " + m.Groups[2].Value;
    }

    static GameRun Level(int pack, int level)
    {
        GameRun g = new GameRun();
        g.Screen("click labyrinthModeButton", "click LevelPackItem " + pack, "click LevelItem " + level);
        return g;
    }

    [Fact]
    public void Play_PutsOneBallAtTheStart_TimerRuns_RestartAndBack()
    {
        using GameRun g = Level(1, 1);
        string s = GameRun.Last(g.Screen("wait 1"));
        Assert.Contains("Toast: Level pack \"Tutorial\" Level 1", s);
        Assert.Contains("MessageText: Tilt the device to roll the ball into the finish", s);
        // After one second of waiting, the middle field of the timer reads 01.
        Assert.Matches(@"timerText: 00:01:\d\d", s);
        Assert.Single(Regex.Matches(s, "  bronzeBall "));
        Assert.Equal(Position(s, "start"), Position(s, "bronzeBall"));
        // g.All covers everything printed since the run began, including the level opening, not
        // just this call.
        Assert.Contains("[ads] banner hidden", string.Join("\n", g.All));

        // The ball is moved off the start before restarting, so putting it back is a real change;
        // the timer starts again from 00:00.
        s = GameRun.Last(g.Screen("move bronzeBall 0 2.2", "click restartButton"));
        Assert.Equal(Position(s, "start"), Position(s, "bronzeBall"));
        Assert.Matches(@"timerText: 00:00:0\d", s);
        s = GameRun.Last(g.Screen("click backButton"));
        // Back returns to the pack's level list, which shows Level 9 (easy), and no ball remains.
        Assert.Contains("text1: Level 9 (easy)", s);
        Assert.DoesNotContain("bronzeBall", s);
    }

    [Fact]
    public void Win_RecordsTheBestTimeOnlyIfBetter_ATapLoadsTheNextLevel()
    {
        using GameRun g = Level(1, 1);
        string s = g.Screen("wait 1.5");
        // The ball goes onto the finish after 1.5 s of waiting, so the winning time is a little
        // over one second.
        s = g.Screen("move bronzeBall " + Position(s, "finish"));
        Assert.Contains("Toast: Congratulations, level complete!", s);
        Assert.Contains("MessageText: Touch the screen to load the next level", s);
        Assert.Contains("[analytics] event: LabyrinthLevel / Win / 1-1 / 1", s);
        s = GameRun.Last(g.Screen("tap 0 0"));
        Assert.Contains("Toast: Level pack \"Tutorial\" Level 2", s);
        Assert.Contains("fireBall", s);

        s = GameRun.Last(g.Screen("click backButton"));
        // The best time for level 1 is kept as text; a second, slower win after waiting 3 s must
        // leave exactly that text on the list.
        string best = Regex.Match(s, @"bestTimeText: Best time 00:01:\d\d").Value;
        Assert.NotEqual("", best);
        // The settings file now holds an entry keyed 01-01, the pack and level with two digits
        // each.
        Assert.Contains("<k>01-01</k>", InProcess.Settings(g.Data));
        s = g.Screen("click LevelItem 1", "wait 3");
        g.Screen("move bronzeBall " + Position(s, "finish"));
        Assert.Contains(best, g.Screen("click backButton"));
    }

    [Fact]
    public void Win_OnTheLastLevelOfAPack_NothingFollows()
    {
        using GameRun g = Level(1, 9);
        // Level 9 is the pack's last, so no next-level hint is shown and a tap leaves the win
        // state up instead of loading a Level 10.
        string s = g.Screen("move bronzeBall " + Position(g.Screen(), "finish"));
        Assert.Contains("Toast: Congratulations, level complete!", s);
        Assert.DoesNotContain("Touch the screen to load the next level", s);
        s = GameRun.Last(g.Screen("tap 0 0"));
        Assert.Contains("Toast: Congratulations, level complete!", s);
        Assert.DoesNotContain("Level 10", s);
    }

    [Fact]
    public void Lose_TheFireBallBurnsTheLastBall_ATapRestarts()
    {
        using GameRun g = Level(1, 2);
        // Moving the only ball onto the fire ball ends the game: an explosion replaces the ball
        // and is gone a second later.
        string s = GameRun.Last(g.Screen("move bronzeBall " + Position(g.Screen(), "fireBall")));
        Assert.Contains("Toast: Game over", s);
        Assert.Contains("MessageText: Touch the screen to restart", s);
        Assert.Contains("  explosion ", s);
        Assert.DoesNotContain("bronzeBall", s);
        s = GameRun.Last(g.Screen("wait 1"));
        Assert.DoesNotContain("explosion", s);
        // Any tap restarts; the ball is back at the start and the level's hint message returns.
        s = GameRun.Last(g.Screen("tap 3 2"));
        Assert.Equal(Position(s, "start"), Position(s, "bronzeBall"));
        Assert.Contains("MessageText: Keep the ball away from the fire ball", s);
    }

    [Fact]
    public void Elements_TeleportsSendTheBallToThePartner()
    {
        using GameRun g = Level(1, 6);
        string s = g.Screen();
        // Teleports are taken in printed order; moving onto the first and waiting 0.2 s must land
        // the ball exactly on the second.
        string[] teleports = Regex.Matches(s, @"  teleport (-?\d+\.\d\d) (-?\d+\.\d\d)").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();
        s = GameRun.Last(g.Screen("move bronzeBall " + teleports[0], "wait 0.2"));
        Assert.Equal(teleports[1], Position(s, "bronzeBall"));
    }

    [Fact]
    public void Elements_TheGateOpensWhileItsButtonIsLitAndClosesWhenTheDotsRunOut()
    {
        using GameRun g = Level(1, 5);
        string s = g.Screen();
        Assert.Contains("gatePart 1.50 0.00", s);
        // After touching the button the ball is moved away; the gate part has left (1.50, 0.00)
        // after 3 s and is back after another 1.5 s.
        s = GameRun.Last(g.Screen("move bronzeBall " + Position(s, "gateButton"), "move bronzeBall -3 2", "wait 3"));
        Assert.DoesNotContain("gatePart 1.50 0.00", s);
        s = GameRun.Last(g.Screen("wait 1.5"));
        Assert.Contains("gatePart 1.50 0.00", s);
    }

    [Fact]
    public void Elements_AHardHitShattersTheIce_AGeneratorTapSpawns()
    {
        using GameRun g = Level(1, 4);
        // The two moves differ only in their last pair, 0.5 0 against 5 0; with the smaller pair
        // the ice platform survives.
        string s = GameRun.Last(g.Screen("move bronzeBall 0 0 0.5 0"));
        Assert.Contains("icePlatform", s);
        // Starting again from (-3, 2), the larger pair breaks the platform into small ice blocks,
        // which are gone 1.2 s later.
        s = GameRun.Last(g.Screen("move bronzeBall -3 2", "move bronzeBall 0 0 5 0"));
        Assert.DoesNotContain("icePlatform", s);
        Assert.Contains("iceBlockSmall", s);
        Assert.DoesNotContain("iceBlockSmall", GameRun.Last(g.Screen("wait 1.2")));

        // Escape returns to the list, where level 9 holds a generator; a tap on it spawns either a
        // box or a tennis ball, so both are accepted.
        s = g.Screen("key Escape", "click LevelItem 9");
        string generator = Position(s, "generator");
        s = GameRun.Last(g.Screen("tap " + generator));
        Assert.True(s.Contains("  box ") || s.Contains("  tennisBall "));
    }

    [Fact]
    public void Hud_TimerFormatToastFadesMessageHides()
    {
        using GameRun g = Level(1, 1);
        // After 2.5 s the timer's middle field reads 02 and the toast is still up; one second
        // later it has faded, and leaving the level removes the message.
        string s = GameRun.Last(g.Screen("wait 2.5"));
        Assert.Matches(@"timerText: 00:02:\d\d", s);
        Assert.Contains("Toast: ", s);
        Assert.Contains("MessageText: ", s);
        Assert.DoesNotContain("Toast: ", GameRun.Last(g.Screen("wait 1")));
        Assert.DoesNotContain("MessageText", GameRun.Last(g.Screen("click backButton")));
    }
}
