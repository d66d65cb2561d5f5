/*
 * Builds a ten-pin rack without the scene. Lane and Row give each pin's lateral slot and row, and
 * the pins are placed 0.15 units per slot and 0.26 per row behind z -60. The rack sits under a
 * PinSetup child of a LevelController that is wired up and then disabled. Down knocks pins by
 * shifting them 0.5 along z, and Send broadcasts from the LevelController so messages reach the
 * same handlers the game uses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PinControllerTests : WorldTest
{
    /// <summary>
    /// x is 0.15 × -Lane, so pin 7 (lane -3) sits at x 0.45 and pin 10 (lane 3) at x -0.45, both in
    /// row 3 at z -60.78.
    /// </summary>
    static readonly int[] Lane = { 0, -1, 1, -2, 0, 2, -3, -1, 1, 3 };
    static readonly int[] Row = { 0, 1, 1, 2, 2, 2, 3, 3, 3, 3 };
    PinController pins;
    SpriteText preview;

    public PinControllerTests()
    {
        var lc = Obj("LevelController");
        var setup = Obj("PinSetup", lc, new Vector3(0, 0, -60));
        for (int i = 0; i < 10; i++)
            Obj("Pin_" + (i + 1), setup, new Vector3(0.15f * -Lane[i], 0, -60 - 0.26f * Row[i])).AddComponent<MeshRenderer>();
        preview = Obj("GPFrame").AddComponent<SpriteText>();
        World.Build(() =>
        {
            lc.AddComponent<LevelController>().GPFrameText = preview;
            pins = setup.AddComponent<PinController>();
            pins.GoldenPinCount = 2;
        });
        lc.GetComponent<LevelController>().PinSetup = pins;
        // A disabled behaviour gets no Update, so later steps leave the LevelController's own
        // logic out.
        lc.GetComponent<LevelController>().enabled = false;
        World.Step();
    }

    void Down(params int[] numbers) { foreach (var n in numbers) pins.Pins[n - 1].transform.position += new Vector3(0, 0, -0.5f); }
    void Send(string message) => pins.transform.parent.gameObject.BroadcastMessage(message);

    [Fact]
    public void PinsCountPerBallAndGoldenPinsPerFrame()
    {
        int gold = pins.GoldenPins[0];
        Down(gold);
        Assert.Equal(1, pins.pinsKnockedDown());
        Assert.Equal(1, pins.GoldPinsKnockedDown());
        // PinsResetPlayer hides the fallen golden pin and zeroes the count for the next ball. The
        // gold count keeps its 1 through the frame until PinsResetFrame clears it.
        Send("PinsResetPlayer");
        Assert.False(pins.Pins[gold - 1].active);
        Assert.Equal(0, pins.pinsKnockedDown());
        var other = Enumerable.Range(1, 10).First(n => !pins.GoldenPins.Contains(n));
        Down(other);
        Assert.Equal(1, pins.pinsKnockedDown());
        Assert.Equal(1, pins.GoldPinsKnockedDown());
        Send("PinsResetFrame");
        Assert.All(pins.Pins, p => Assert.True(p.active));
        Assert.Equal(0, pins.pinsKnockedDown());
        Assert.Equal(0, pins.GoldPinsKnockedDown());
        Assert.Equal(2, pins.GoldenPins.Count);
    }

    [Fact]
    public void TestKeysKnockTenEightAndNine()
    {
        Send("KnockDownPins");
        Assert.Equal(10, pins.pinsKnockedDown());
        Send("PinsResetFrame");
        // SplitPins leaves 8 down and the 7-10 split. DropNine leaves 9 down and no split.
        Send("SplitPins");
        Assert.Equal(8, pins.pinsKnockedDown());
        Assert.Equal("SPLIT710", pins.CheckForSplits());
        Send("PinsResetFrame");
        Send("DropNine");
        Assert.Equal(9, pins.pinsKnockedDown());
        Assert.Equal("", pins.CheckForSplits());
    }

    [Fact]
    public void SplitsNeedTheHeadPinDownAndStandingPinsApart()
    {
        string Leave(params int[] standing)
        {
            Send("PinsResetFrame");
            Down(Enumerable.Range(1, 10).Except(standing).ToArray());
            return pins.CheckForSplits();
        }
        // The head pin standing prevents a split. Adjacent leaves such as 4 and 7, or 2, 4, 5 and
        // 8, also give none.
        Assert.Equal("", Leave(1, 7, 10));
        Assert.Equal("", Leave(4, 7));
        Assert.Equal("", Leave(2, 4, 5, 8));
        Assert.Equal("Baby Split", Leave(2, 7));
        Assert.Equal("Goal Posts", Leave(4, 6));
        Assert.Equal("Christmas Tree", Leave(3, 7, 10));
        Assert.Equal("Split", Leave(2, 4, 10));
    }

    [Fact]
    public void HideOffPinsHidesOnlyFallenPins()
    {
        Down(1, 5);
        pins.hideOffPins();
        Assert.Equal(new[] { 1, 5 }, Enumerable.Range(1, 10).Where(n => !pins.Pins[n - 1].active));
    }

    [Fact]
    public void AGoldenPinFallingDuringARollCallsTheGoldenPinPreview()
    {
        // Each golden pin that falls during a step updates the GPFrame preview to the running
        // count.
        Down(pins.GoldenPins[0]);
        World.Step();
        Assert.Equal("1", preview.Text);
        Down(pins.GoldenPins[1]);
        World.Step();
        Assert.Equal("2", preview.Text);
    }
}
