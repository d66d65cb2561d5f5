/*
 * Tests single game scripts in a bare world. Each test makes objects with WorldTest's Obj helper
 * and adds the script inside World.Build, so its fields are set before Awake runs. It then steps
 * frames with World.Step or World.Run and checks transforms, renderers, audio, animation or
 * spawned objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineComponentTests : WorldTest
{
    [Fact]
    public void TransformRecordRecordsAndReplaysFromAnIndexLoopingOrStopping()
    {
        var ball = Obj("Ball");
        TransformRecord rec = null;
        World.Build(() => rec = ball.AddComponent<TransformRecord>());
        // Run(0.1f) rounds to six 1/60 s frames, so while recording the ball holds each x from 0
        // to 9 for six frames.
        for (int i = 0; i < 10; i++) { ball.transform.position = new Vector3(i, 0, 0); World.Run(0.1f); }
        rec.StopRecording();
        int last = rec.GetCurrentRecordingPosition();
        Assert.InRange(last, 8, 11);
        ball.transform.position = new Vector3(100, 0, 0);
        rec.ReplayRecordingFromIndex(5);
        Assert.InRange(ball.transform.position.x, 4, 5);
        // Running the remaining entries plus half an entry reaches the recording's end; 0.15 s
        // later a looping replay must have jumped back to a lower x.
        World.Run(0.1f * (last - 5) + 0.05f);
        float end = ball.transform.position.x;
        World.Run(0.15f);
        Assert.True(ball.transform.position.x < end, "a looping replay goes back to its start index");
        rec.LoopReplay = false;
        World.Run(2f);
        Assert.Equal(9, ball.transform.position.x, 1);
    }

    [Fact]
    public void VegasChaseMovesOneLightEachLightSpeedAndStrikeStrobesThenChaseReturns()
    {
        var lane = Obj("Vegas");
        var lights = Enumerable.Range(0, 4).Select(i => Obj("L" + i, lane)).ToArray();
        var lights2 = Enumerable.Range(0, 3).Select(i => Obj("M" + i, lane)).ToArray();
        foreach (var l in lights.Concat(lights2)) l.AddComponent<MeshRenderer>();
        VegasLevel vegas = null;
        // The light arrays are set inside Build because World.Build holds back Awake until the
        // builder returns.
        World.Build(() => { vegas = lane.AddComponent<VegasLevel>(); vegas.Lights = lights; vegas.Lights2 = lights2; });
        World.Step();
        int Lit() => lights.Count(l => l.renderer.enabled);
        int first = vegas.CurLight1;
        // 2.05 s is 123 frames, which must move the chase on exactly three lights; the modulo
        // wraps past the fourth light back to zero.
        World.Run(2.05f);
        Assert.Equal((first + 3) % 4, vegas.CurLight1);
        lane.BroadcastMessage("StrikeAudio", SendMessageOptions.DontRequireReceiver);
        Assert.Equal("Flash", vegas.Mode);
        // Six samples 0.2 s apart must catch the strobe both with all four lights on and with all
        // off.
        var seen = Enumerable.Range(0, 6).Select(_ => { World.Run(0.2f); return Lit(); }).ToList();
        Assert.Contains(4, seen);
        Assert.Contains(0, seen);
        World.Run(6.5f);
        Assert.Equal("Normal", vegas.Mode);
    }

    [Fact]
    public void TriggerStateAndPlayStateAnswerOnlyTheirNameAndSkipUnknownStates()
    {
        var root = Obj("Root");
        var a = Obj("Crowd", root); var b = Obj("Bell", root);
        foreach (var g in new[] { a, b })
        {
            g.AddComponent<AudioSource>().clip = new AudioClip("c", 5);
            g.AddComponent<Animation>().AddClip("Cheer", 1);
        }
        World.Build(() => { a.AddComponent<TriggerState>().sounds = new[] { new AudioClip("x", 1) }; b.AddComponent<playState>(); });
        root.BroadcastMessage("PlaySound", "Crowd");
        Assert.True(a.audio.isPlaying);
        Assert.False(b.audio.isPlaying);
        root.BroadcastMessage("PlaySound", "Bell");
        root.BroadcastMessage("StopSound", "");
        Assert.False(a.audio.isPlaying || b.audio.isPlaying);
        // An unknown state name plays no animation on either object, while Cheer, a clip both
        // hold, plays on both.
        root.BroadcastMessage("Play", "Nope");
        Assert.False(a.animation.isPlaying || b.animation.isPlaying);
        root.BroadcastMessage("Play", "Cheer");
        Assert.True(a.animation.IsPlaying("Cheer") && b.animation.IsPlaying("Cheer"));
    }

    [Fact]
    public void AtMovesOntoTheNamedObjectAndLeavesItWhereItWasForAnUnknownName()
    {
        Obj("Spot", null, new Vector3(3, 4, 5));
        var mover = Obj("Mover", null, new Vector3(1, 1, 1));
        var stay = Obj("Stay", null, new Vector3(7, 7, 7));
        World.Build(() => { mover.AddComponent<at>().Object = "Spot"; stay.AddComponent<at>().Object = "Nowhere"; });
        World.Step();
        Assert.Equal(new Vector3(3, 4, 5), mover.transform.position);
        Assert.Equal(new Vector3(7, 7, 7), stay.transform.position);
    }

    [Fact]
    public void ScaleMatchCopiesAllowedAxesAndGoesWithItsParent()
    {
        var parent = Obj("Parent");
        var child = Obj("Child");
        parent.transform.localScale = new Vector3(2, 3, 4);
        World.Build(() => { var m = child.AddComponent<ScaleMatch>(); m.Parent = parent; m.AllowZ = false; });
        World.Step();
        // With AllowZ off the child keeps its own z scale of 1 and takes only x and y from the
        // parent, again after the parent changes.
        Assert.Equal(new Vector3(2, 3, 1), child.transform.localScale);
        parent.transform.localScale = new Vector3(5, 5, 5);
        World.Step();
        Assert.Equal(new Vector3(5, 5, 1), child.transform.localScale);
        var lone = Obj("Lone");
        World.Build(() => lone.AddComponent<ScaleMatch>());
        World.Step();
        // With no Parent set, the object is gone after one step and compares equal to null.
        Assert.True(lone == null);
    }

    [Fact]
    public void SpawnOnCollisionSpawnsAtTheContactOnlyForAHardEnoughHit()
    {
        var spark = Obj("Spark");
        var wall = Obj("Wall", null, new Vector3(0, 0, -5));
        wall.AddComponent<BoxCollider>();
        World.Build(() => { var s = wall.AddComponent<SpawnOnCollision>(); s.Spawn = spark; s.MinMagnitude = 5; });
        GameObject Throw(float speed)
        {
            var ball = Obj("Ball");
            ball.AddComponent<SphereCollider>();
            var body = ball.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.velocity = new Vector3(0, 0, -speed);
            // The ball starts at the origin with no gravity, so at speed 2 it covers 8 units in 4
            // s and still reaches the wall at z = -5; the first case therefore tests hit strength,
            // not a miss.
            World.Run(4f);
            Object.Destroy(ball);
            World.Step();
            return GameObject.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == "Spark(Clone)");
        }
        Assert.Null(Throw(2));
        var spawned = Throw(8);
        Assert.NotNull(spawned);
        // The clone appears at the contact, between the wall's centre at z = -5 and one unit
        // toward the ball.
        Assert.InRange(spawned.transform.position.z, -5, -4);
    }
}
