/*
 * Plays the built game through GameTest's helpers to check ball behaviour. Ball type and swipe
 * speed must order the throw speeds, and spin must hook the ball sideways and fill the spin meter
 * and multiplier text. The gutter and pin area must change the lane state only for a ball that
 * heeds colliders. A camera path must fly for its time, call back once and be cancelled by
 * StopAllCams.
 */
using UnityEngine;
using Xunit;

public class BallAndCameraTests : GameTest
{
    /// <summary>
    /// The lane runs toward world -z, so the negated z velocity is the roll speed, positive for a
    /// throw down the lane; starting with Restart keeps the three throws in one test apart.
    /// </summary>
    float ThrowSpeed(string ball, string swipe)
    {
        Restart();
        StartGame(ball);
        Play(swipe);
        return -Ball.rigidbody.velocity.z;
    }

    [Fact]
    public void AStrongerBallAndAFasterSwipeRollFasterDownTheLane()
    {
        float slowSwipe = ThrowSpeed("BowlingBall_1", "swipe 512 260 512 740 1.5");
        float basic = ThrowSpeed("BowlingBall_1", Throw);
        float strong = ThrowSpeed("BowlingBall_12", Throw);
        Assert.True(slowSwipe > 0 && slowSwipe < basic && basic < strong, slowSwipe + " " + basic + " " + strong);
    }

    [Fact]
    public void SpinHooksToItsSideAndFillsTheMeterNoSpinStaysAt1x()
    {
        var lc = StartGame();
        Play(Throw);
        var bc = Ball.GetComponent<BallController>();
        bc.spinBall(1);
        Play("wait 0.6");
        Assert.True(Ball.rigidbody.velocity.x < 0, "positive spin hooks to the player's right, world -x");
        Assert.Equal(0.9f, lc.SpinMeter.transform.localScale.x);
        Play("wait 0.6");
        Assert.Equal("3x", lc.GPMultiText.Text);

        Restart();
        lc = StartGame();
        Play(Throw);
        Ball.GetComponent<BallController>().spinBall(-0.3f);
        Play("wait 0.4");
        Assert.True(Ball.rigidbody.velocity.x > 0);
        Assert.Equal(-0.9f, lc.SpinMeter.transform.localScale.x);

        Restart();
        lc = StartGame();
        Play(Throw, "wait 1.2");
        Assert.Equal(0, Ball.rigidbody.velocity.x);
        Assert.Equal("1x", lc.GPMultiText.Text);
    }

    [Fact]
    public void GutterAndPinAreaAnswerOnlyAFiredBallThatHeedsColliders()
    {
        var lc = StartGame();
        Play(Throw, "wait 0.2");
        // Pushing the ball sideways by more than the lane's half width puts it past the lane edge,
        // which must switch the state to Gutterball within 0.1 s.
        Ball.transform.position += new Vector3(Scenes.LaneHalfWidth + 10, 0, 0);
        Play("wait 0.1");
        Assert.Equal("Gutterball", lc.getState());

        Restart();
        lc = StartGame();
        Play(Throw, "wait 0.2");
        Ball.GetComponent<BallController>().IgnoreCollider = true;
        Ball.transform.position += new Vector3(Scenes.LaneHalfWidth + 10, 0, 0);
        Play("wait 12");
        Assert.Equal("Rolling", lc.getState());

        Restart();
        lc = StartGame();
        Play(Throw, "wait 12");
        Assert.Equal("Hold", lc.getState());
    }

    class Receiver : MonoBehaviour { public int calls; public void Done() => calls++; }

    [Fact]
    public void APathFliesForItsTimeThenCallsBackAndStopAllCamsCancelsIt()
    {
        World.LoadLevel("01_Classic_Lane");
        var intro = GameObject.Find("Intro").GetComponent<CamController>();
        var cam = intro.transform.Find("Camera");
        var end = intro.transform.Find("To").position;
        var target = new GameObject("Target").AddComponent<Receiver>();
        intro.SetCurrentCamera(1, target.gameObject, "Done");
        // The path takes between 0.5 and 1.1 s: midway the camera is on and not yet at To;
        // afterwards the callback has run once, the camera is off and it sits exactly on To.
        World.Run(0.5f);
        Assert.True(cam.camera.enabled);
        Assert.NotEqual(end, cam.position);
        World.Run(0.6f);
        Assert.Equal((1, false), (target.calls, cam.camera.enabled));
        Assert.Equal(end, cam.position);

        intro.SetCurrentCamera(-1, target.gameObject, "Done");
        // With -1 no callback comes within this second, so the count stays at one.
        World.Run(1f);
        Assert.Equal(1, target.calls);
        intro.StopAllCams();
        World.Run(5f);
        Assert.Equal((1, false), (target.calls, cam.camera.enabled));

        GameObject.Find("Menu").GetComponent<CamController>().SetCurrentCamera(1);
        World.Run(1.5f);
        Assert.True(GameObject.Find("Menu").transform.Find("Camera").camera.enabled, "with no callback the camera stays on");
    }
}
