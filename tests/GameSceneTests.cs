/*
 * Drives full games through the host's scenes. StartGame loads the Game scene with the prefs the
 * menu would store, and Play passes host commands such as taps, swipes, key presses, waits and
 * button presses to Host.Do. Bowl is the unit of play: an optional test key, the standard Throw
 * swipe, then half-second waits until the controller is back in Hold or reaches GameOver.
 * Assertions read the LevelController's state, scorecard SpriteText values under named paths,
 * PlayerPrefs totals and, through Log, the game's console output. Restart clears the world and
 * prefs so one test can play a second game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : GameTest
{
    /// <summary>One ball, then play on until the next ball is held or the game is over.</summary>
    static void Bowl(string key = null)
    {
        if (key != null) Play("key " + key);
        Play(Throw);
        // The i == 0 term forces at least one wait, because the state can still read Hold just
        // after the swipe. The cap of 40 waits bounds a ball at 20 seconds of game time.
        for (int i = 0; i < 40 && (i == 0 || Game.getState() != "Hold" && Game.getState() != "GameOver"); i++) Play("wait 0.5");
    }

    [Fact]
    public void GameStartsWithTheIntroOrWithTheTutorialQuestion()
    {
        var lc = StartGame();
        Assert.Equal("Hold", lc.getState());
        // A held ball is parented to the Player object.
        Assert.True(Ball && Ball.transform.parent.name == "Player");

        Restart();
        // With TUTORIAL set, start stops in InitGame on the Confirm_Tutorial panel with time scale
        // 0, before any ball exists.
        PlayerPrefs.SetInt("TUTORIAL", 1);
        lc = StartGame();
        Assert.Equal(("InitGame", "Confirm_Tutorial", 0f), (lc.getState(), lc.PanelMgr.CurrentPanel.name, Time.timeScale));
        Assert.True(Ball == null);
    }

    [Fact]
    public void ASwipeThrowsTheBallAndAReleaseOnTheLaneSetsItBack()
    {
        var lc = StartGame();
        Vector3 start = Ball.transform.position;
        // A short drag from the throw's start point is not the Throw swipe. The ball must stay at
        // its z, compared to one decimal place, while the state stays Hold.
        Play("down 512 260", "move 530 280", "move 540 290", "up 540 290", "wait 1");
        Assert.Equal("Hold", lc.getState());
        Assert.Equal(start.z, Ball.transform.position.z, 1);
        Play(Throw, "wait 0.5");
        Assert.Equal("Rolling", lc.getState());
        // Half a second after Throw, the ball is rolling and has travelled more than 200 units
        // toward -z.
        Assert.True(Ball.transform.position.z < start.z - 200);
    }

    [Fact]
    public void ABallShuffledToEitherEdgeIsThrownStraightAndScored()
    {
        // The shuffle is tried in both directions, right-to-left and left-to-right across the
        // screen.
        foreach (var (from, to) in new[] { (1000, 10), (10, 1000) })
        {
            Restart();
            var lc = StartGame();
            Play("down " + from + " 100");
            // Moves go at most 30 pixels at a time, with the last step clamped to reach the
            // target. From 1000 to 10 that is 990/30 = 33 moves: 970, 940 … 10.
            for (int x = from; x != to; ) Play("move " + (x += System.Math.Clamp(to - x, -30, 30)) + " 100");
            Play("up " + to + " 100");
            // Both shuffles are expected to stop the player 75 units from the centre line, on
            // either side.
            Assert.Equal(75, Mathf.Abs(GameObject.Find("Player").transform.position.x), 1);
            string log = Log(() => Bowl());
            // A ball thrown from the edge scores 0 in frame 1, and play continues.
            Assert.Contains("SetScore 0 frame 1: Continue", log);
            Assert.Equal("Hold", lc.getState());
        }
    }

    [Fact]
    public void TwoPlayersPlayAGameToItsEndAndTheWinnerIsRankedFirst()
    {
        var lc = StartGame(players: 2);
        string log = Log(() =>
        {
            // Each frame gives player 1 two balls, key A and then no key, and player 2 one ball
            // with key D. After frame 10, player 2's two extra D balls complete the 300 game.
            for (int frame = 1; frame <= 10; frame++) { Bowl("A"); Bowl(); Bowl("D"); }
            Bowl("D"); Bowl("D");
        });
        Assert.Equal("GameOver", lc.getState());
        // Player 1's 90 over ten frames is 9 per frame, and player 2's tenth frame shows X for its
        // third ball.
        Assert.Equal(("90", "300"), (Text("Player1_Scorecard/ScoreFrame_10"), Text("Player2_Scorecard/ScoreFrame_10")));
        Assert.Equal("X", Text("Player2_Scorecard/ScoreFrame_10/Set_3"));
        Assert.Equal(("Score: 300", "P2"), (lc.EndGameScore.Text, lc.EndGameName.Text));
        Assert.Contains("High score 300 for lane_01_Classic_Lane", log);
        Assert.Equal((300, 1, 1), (PlayerPrefs.GetInt("stHighScore"), PlayerPrefs.GetInt("stTotalGamesPlayed"), PlayerPrefs.GetInt("game_score_300")));
        // The gold pins shown on both cards must add up to the stored skPinsEarned, and the total
        // must not be zero.
        int pins = int.Parse(Text("Player1_Scorecard/GoldPinTotal")) + int.Parse(Text("Player2_Scorecard/GoldPinTotal"));
        Assert.Equal(pins, PlayerPrefs.GetInt("skPinsEarned"));
        Assert.NotEqual(0, pins);

        // After the final game-over press, the winner's card moves to the top at y 160, and player
        // 1's card sits at y 100, z -10.
        Play("press LevelController FinalGameOver", "wait 3");
        Assert.Equal("GameOver_Panel", lc.PanelMgr.CurrentPanel.name);
        Assert.Equal(new Vector3(0, 160, 0), GameObject.Find("Player2_Scorecard").transform.localPosition);
        Assert.Equal(new Vector3(0, 100, -10), GameObject.Find("Player1_Scorecard").transform.localPosition);
    }

    [Fact]
    public void OpenFramesSparesAndSplitsAreScoredAndTheTurnPassesBetweenTwoPlayers()
    {
        var lc = StartGame(players: 2);
        Bowl("S");
        // Key S is expected to leave a 7-10 split. The D ball that follows makes the spare, and
        // the turn passes to player 2.
        Assert.Equal("7-10 Split", lc.SplitType.Text);
        Bowl("D");
        Assert.Equal("/", Text("Score_Panel/ScoreFrame_1/Set_2"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentPlayer"));
        Bowl("A");
        Bowl();
        Assert.Equal("9", Text("Score_Panel/ScoreFrame_1"));
        // After player 2's two balls, the turn is back with player 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPlayer"));
        Bowl(); Bowl();
        Assert.Equal(("10", "10"), (Text("Score_Panel/ScoreFrame_1"), Text("Score_Panel/ScoreFrame_2")));
    }

    [Fact]
    public void AGoldenPinEarns10TimesTheSpinMultiplierOnAStrikeAnd5OnASpareThoughTheFirstBallTookIt()
    {
        // The expected totals imply a multiplier of 1 at spin 0 and 3 at spin 1: 10×1 and 10×3 for
        // a strike, 5×3 for a spare. In the S case, the first ball has already knocked down the
        // golden head pin.
        foreach (var (first, spin, pins) in new[] { ("", 0f, "10"), ("", 1f, "30"), ("S", 1f, "15") })
        {
            Restart();
            var lc = StartGame();
            // The golden pins are replaced by pin 1 alone after start, so each case knows which
            // pin is golden.
            lc.PinSetup.GoldenPins = new System.Collections.Generic.List<int> { 1 };
            if (first != "") Bowl(first);
            Play("key D", Throw);
            // Spin is applied to the ball right after the throw, before it reaches the pins.
            Ball.GetComponent<BallController>().spinBall(spin);
            Play("wait 16");
            Assert.Equal(pins, lc.GPTotalText.Text);
        }
    }

    [Fact]
    public void TheReplayPlaysAndATapSkipsToTheNextFrame()
    {
        var lc = StartGame();
        Play("key D", Throw);
        // The replay is waited for in half-second steps, for at most 10 seconds.
        for (int i = 0; i < 20 && lc.getState() != "Replay"; i++) Play("wait 0.5");
        Assert.Equal("Replay", lc.getState());
        Assert.True(GameObject.Find("Replay1").transform.Find("Camera").camera.enabled);
        // A tap skips the replay, and 1.5 seconds later the next ball is held.
        Play("down 100 600", "up 100 600", "wait 1.5");
        Assert.Equal("Hold", lc.getState());
        Assert.Equal(1, lc.GetCurrentFrame());
    }

    [Fact]
    public void WithTheTutorialEachNewBallShowsTheNextHintAndSkipTurnsThemOff()
    {
        PlayerPrefs.SetInt("TUTORIAL", 1);
        var lc = StartGame();
        // ShowTut shows the first hint. Each bowled ball is then expected to advance the tutorial
        // text to the next hint.
        Play("press LevelController ShowTut", "wait 5");
        Assert.Equal("Hold", lc.getState());
        var text = GameObject.Find("Tutorial").GetComponent<Tutorial>().TutText;
        Assert.True(text.gameObject.active);
        Assert.StartsWith("Grab the ball", text.Text);
        Bowl();
        Assert.True(text.gameObject.active);
        Assert.StartsWith("Slide left and right", text.Text);

        Restart();
        PlayerPrefs.SetInt("TUTORIAL", 1);
        lc = StartGame();
        // SkipTut clears the TUTORIAL pref and hides the hint text.
        Play("press LevelController SkipTut", "wait 5");
        Assert.Equal(("Hold", 0), (lc.getState(), PlayerPrefs.GetInt("TUTORIAL")));
        Assert.False(GameObject.Find("Tutorial").GetComponent<Tutorial>().TutText.gameObject.active);
    }

    [Fact]
    public void AFirstStrikeInPlayUnlocksItsAchievementAndItsBadgeSlidesInAndOut()
    {
        // The menu is loaded first because menu start stores the achievement texts in prefs, as
        // MenuSceneTests asserts.
        Play("load Menu", "wait 1");
        var lc = StartGame();
        Play("key D", Throw, "wait 6");
        var badge = lc.AchievementMgr;
        // Six seconds after the strike, the badge shows the achievement at y 100, and only
        // gb_strike_1 is set. Six seconds later it has moved out to y 150.
        Assert.Equal(("Bowl your first strike", 100f), (badge.BadgeText.Text, badge.Badge.transform.position.y));
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("gb_strike_1"), PlayerPrefs.GetInt("gb_10_strikes")));
        Play("wait 6");
        Assert.Equal(150f, badge.Badge.transform.position.y);
    }
}
