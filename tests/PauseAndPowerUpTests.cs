using System.Linq;
using UnityEngine;
using Xunit;

public class PauseAndPowerUpTests : GameTest
{
    const string OptionsButton = "press Panels BringIn Options_Panel";

    static BallController[] RollingBalls() =>
        Object.FindObjectsOfType(typeof(BallController)).Cast<BallController>().Where(b => b.name == "BowlingBall" && b.gameObject.active).ToArray();

    [Fact]
    public void PauseBringsInTheShopWhereTooFewPinsBringInConfirmNoGPAndTheChosenBallIsThrownNext()
    {
        PlayerPrefs.SetInt("CurrentPlayer", 2);  // left by opening the menu's empty player 2 slot
        LevelController lc = null;
        // The game must start without an exception even with a current player beyond the one
        // playing.
        Assert.DoesNotContain("Exception", Log(() => lc = StartGame()));
        float speed = Ball.GetComponent<BallController>().Speed;
        PlayerPrefs.SetInt("skPinsEarned", 150);
        Play(OptionsButton, "press LevelController PauseGame", "wait 1");
        Assert.Equal("BallSelect_Panel", lc.OptionsPanelMgr.CurrentPanel.name);
        Assert.True(Ball == null);
        // The highlight sits on its button, 10 units further along z.
        Assert.Equal(lc.OptionsButtons[0].transform.position + new Vector3(0, 0, 10), lc.HighLightButton.transform.position);

        // BowlingBall_12 costs more than the 150 pins held.
        Play("press BowlingBall_12 SelectBall", "press BallSelect_Panel Unlock");
        Assert.Equal("Confirm_NoGP", lc.OptionsPanelMgr.CurrentPanel.name);
        Play("press Options_Panel BringIn BallSelect_Panel", "press BowlingBall_2 SelectBall");
        Assert.True(GameObject.Find("BallSelect_Panel/SelectBtn") == null);
        Play("press BallSelect_Panel Unlock", "press LevelController HLBtn3");
        Assert.Equal(lc.OptionsButtons[2].transform.position + new Vector3(0, 0, 10), lc.HighLightButton.transform.position);
        Assert.True(GameObject.Find("BallSelect_Panel/SelectBtn") != null);
        Play("press LevelController SelectUnPause", "wait 1");
        Assert.Equal(("Hold", "Left_Panel", "BowlingBall_2"), (lc.getState(), lc.PanelMgr.CurrentPanel.name, PlayerPrefs.GetString("Player1Ball")));
        // The new ball is faster than BowlingBall_1.
        Assert.True(Ball.GetComponent<BallController>().Speed > speed);

        // Pausing and unpausing after a throw leaves no panel up.
        Play(Throw, OptionsButton, "press LevelController PauseGame", "press LevelController UnPauseGame");
        Assert.True(lc.PanelMgr.CurrentPanel == null);
    }

    [Fact]
    public void APowerUpGoesOnTheNextBallOnlyWithACountAboveZero()
    {
        PlayerPrefs.SetInt("PowerUpSplit", 2);
        var lc = StartGame();
        // Steer has a count of 0, so choosing it keeps the panel up and brings in no ball.
        Play("press LevelController PowerUpPause", "press PowerUp_Panel SelectSteer", "wait 1");
        Assert.Equal(("0", "2", "PowerUp_Panel"), (lc.PowerUpMgr.SteerCount.Text, lc.PowerUpMgr.SplitCount.Text, lc.OptionsPanelMgr.CurrentPanel.name));
        Assert.True(Ball == null);
        Play("press PowerUp_Panel SelectSplit", "wait 1");
        Assert.NotNull(Ball.GetComponent<PowerUpSplit>());
        Assert.Null(Ball.GetComponent<PowerUpSteer>());
    }

    [Fact]
    public void SplitSlicesTheBallIntoThreeHalfSizeBallsOnAClickAndTheReplaySlicesItAgainOnlyIfItWasSliced()
    {
        void UntilReplay() { for (int i = 0; i < 20 && Game.getState() != "Replay"; i++) Play("wait 0.5"); }
        PlayerPrefs.SetInt("PowerUpSplit", 2);
        StartGame();
        // The first click, half a second after the throw, does not slice the ball.
        Play("press LevelController PowerUpPause", "press PowerUp_Panel SelectSplit", "wait 1", "key D", Throw, "wait 0.5", "down 300 600", "up 300 600");
        Assert.Single(RollingBalls());
        Play("wait 1", "down 300 600", "up 300 600", "wait 1");
        var balls = RollingBalls().Where(b => b.transform.localScale.x == 10).ToArray();
        Assert.Equal(3, balls.Length);
        // All three slices, at scale 10, still roll down the lane faster than 100.
        Assert.All(balls, b => Assert.True(b.rigidbody.velocity.z < -100));
        // One ball of Split costs one count: 2 becomes 1.
        Assert.Equal(1, PlayerPrefs.GetInt("PowerUpSplit"));

        UntilReplay();
        Assert.Single(RollingBalls());
        Play("wait 2");
        // The replay starts with one ball and slices it two seconds in, making four active balls,
        // and uses no count.
        Assert.Equal(4, RollingBalls().Length);
        Assert.Equal(1, PlayerPrefs.GetInt("PowerUpSplit"));

        Restart();
        PlayerPrefs.SetInt("PowerUpSplit", 1);
        StartGame();
        // Split is chosen but never clicked, so the replay stays a single ball.
        Play("press LevelController PowerUpPause", "press PowerUp_Panel SelectSplit", "wait 1", "key D", Throw);
        UntilReplay();
        Play("wait 2");
        Assert.Single(RollingBalls());
    }

    [Fact]
    public void SteerPushesTheRollingBallAgainstTheDragAndAGutterBallIsTooLateForSplit()
    {
        PlayerPrefs.SetInt("PowerUpSteer", 1);
        StartGame();
        Play("press LevelController PowerUpPause", "press PowerUp_Panel SelectSteer", "wait 1", Throw, "wait 1.2");
        // The count is taken when the ball is thrown.
        Assert.Equal(0, PlayerPrefs.GetInt("PowerUpSteer"));
        Play("down 400 600", "move 500 600", "move 600 600", "up 600 600");
        // Dragging right pushes the ball toward negative x.
        Assert.True(Ball.rigidbody.velocity.x < -1);

        Restart();
        PlayerPrefs.SetInt("PowerUpSplit", 1);
        StartGame();
        Play("press LevelController PowerUpPause", "press PowerUp_Panel SelectSplit", "wait 1", "swipe 512 260 1000 600 0.2", "wait 2", "down 300 600", "up 300 600", "wait 1");
        // A click two seconds after a throw into the gutter comes too late and uses no Split.
        Assert.Equal(1, PlayerPrefs.GetInt("PowerUpSplit"));
    }
}
