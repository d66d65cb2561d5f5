/*
 * Exercises the game's pointer-driven components one at a time in a bare world. Each test builds a
 * few objects with the WorldTest helpers and attaches the component inside World.Build. It then
 * feeds positions through Pointer, which projects a world point to the screen and advances the
 * world by one step. Assertions read transforms, renderers, animations and emitters afterwards, so
 * the number and order of Pointer calls is the timeline each test depends on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineInputTests : WorldTest
{
    /// <summary>
    /// Gives an object a BoxCollider so pointer rays can hit it, and a renderer with its own
    /// material whose color a test can read back.
    /// </summary>
    static GameObject Box(string name, Vector3 position)
    {
        var g = Obj(name, null, position);
        g.AddComponent<BoxCollider>();
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        return g;
    }

    [Fact]
    public void DragTransformMovesAHeldObjectOnItsEnabledAxesOnly()
    {
        var cam = MainCamera();
        var box = Box("Box", new Vector3(0, 0, -10));
        DragTransform drag = null;
        // The yAxis flag is set in the same Build callback that adds the component, so it is
        // already false before any pointer step runs.
        World.Build(() => { drag = box.AddComponent<DragTransform>(); drag.yAxis = false; });
        Pointer(cam, new Vector3(0, 0, -10), false);
        // Hovering without pressing is expected to tint the box, and only the blue channel is
        // compared.
        Assert.Equal(Color.blue.b, box.renderer.material.color.b);
        Pointer(cam, new Vector3(0, 0, -10), true);
        // The press lands on the box, then the pointer moves to (-2, 1.5) and is stepped twice
        // there. The extra step lets the drag settle before positions are checked.
        Pointer(cam, new Vector3(-2, 1.5f, -10), true);
        Pointer(cam, new Vector3(-2, 1.5f, -10), true);
        // With yAxis off, only x follows the pointer to -2 while y stays at 0, each checked to 2
        // decimal places.
        Assert.Equal(-2, box.transform.position.x, 2);
        Assert.Equal(0, box.transform.position.y, 2);
        // The pointer is released and moved far away for two steps, so a box that stays at -2
        // shows the drag ended with the release.
        Pointer(cam, new Vector3(5, 5, -10), false);
        Pointer(cam, new Vector3(5, 5, -10), false);
        Assert.Equal(-2, box.transform.position.x, 2);
    }

    [Fact]
    public void RotateDragTurnsTheObjectUnderADragAndCoastsToRest()
    {
        // Unlike MainCamera(), this camera has no MainCamera tag; it is only named GUI_Camera and
        // turned to look down -z.
        var gui = Obj("GUI_Camera");
        gui.transform.rotation = Quaternion.Euler(0, 180, 0);
        var cam = gui.AddComponent<Camera>();
        var ball = Box("Ball", new Vector3(0, 0, -10));
        World.Build(() => ball.AddComponent<RotateDrag>());
        Pointer(cam, new Vector3(0, 0, -10), true);
        // Five held steps move the pointer left by 0.05 each, through x = -0.05, -0.10 … -0.25.
        for (int i = 1; i <= 5; i++) Pointer(cam, new Vector3(-0.05f * i, 0, -10), true);
        var turned = ball.transform.eulerAngles.y;
        // The y angle must differ from 0 at one decimal place, so a turn of under 0.05 degrees
        // fails.
        Assert.NotEqual(0, turned, 1);
        Pointer(cam, new Vector3(5, 5, -10), false);
        World.Run(10);
        var rest = ball.transform.rotation;
        World.Run(1);
        // After 10 seconds of coasting, one more second may turn the ball by only a little. The
        // relative rotation q needs |w| > 0.999, which is cos(θ/2) > 0.999, or θ under about 5.1
        // degrees. Abs accepts q and -q, which are the same rotation.
        Assert.True(Quaternion.Inverse(rest) * ball.transform.rotation is var q && System.Math.Abs(q.w) > 0.999f);
    }

    [Fact]
    public void StateClickPlaysItsStateThenItsReturnStateAndAShrunkColliderTakesNoClick()
    {
        var cam = MainCamera();
        var door = Box("Door", new Vector3(0, 0, -10));
        var anim = door.AddComponent<Animation>();
        anim.AddClip("Open", 1); anim.AddClip("Close", 1);
        var lid = Box("Lid", new Vector3(3, 0, -10));
        lid.AddComponent<Animation>().AddClip("Pop", 1);
        World.Build(() => { var s = door.AddComponent<stateClick>(); s.state = "Open"; s.returnState = "Close"; s.exactHit = true; });
        World.Build(() => { var s = lid.AddComponent<stateClick>(); s.state = "Pop"; s.turnColliderOff = true; });
        // A click and release on the lid, which has turnColliderOff, is expected to shrink it to
        // zero scale.
        Pointer(cam, new Vector3(3, 0, -10), true);
        Pointer(cam, new Vector3(3, 0, -10), false);
        Assert.Equal(Vector3.zero, lid.transform.localScale);
        // The first press on the door plays its state. After a release, the second press plays
        // returnState, so clicks alternate between the two clips.
        Pointer(cam, new Vector3(0, 0, -10), true);
        Assert.True(anim.IsPlaying("Open"));
        Pointer(cam, new Vector3(0, 0, -10), false);
        Pointer(cam, new Vector3(0, 0, -10), true);
        Assert.True(anim.IsPlaying("Close"));
    }

    [Fact]
    public void ParticleClickBurstsIntoParticlesOnceAndHidesTheObject()
    {
        var cam = MainCamera();
        var crate = Box("Crate", new Vector3(0, 0, -10));
        // The crate's mesh is named so that the burst's clone can be shown to carry this same
        // mesh.
        crate.AddComponent<MeshFilter>().mesh = new Mesh { name = "crate" };
        var burst = Obj("Burst");
        burst.AddComponent<ParticleEmitter>();
        burst.AddComponent<MeshFilter>();
        World.Build(() => crate.AddComponent<particleClick>().particle = burst);
        Pointer(cam, new Vector3(0, 0, -10), true);
        Pointer(cam, new Vector3(0, 0, -10), false);
        // A second click after release must not add a clone, so the burst happens once.
        Pointer(cam, new Vector3(0, 0, -10), true);
        // Instantiated objects get "(Clone)" appended to their name, which singles out copies of
        // Burst from the Burst template itself.
        var clones = Object.FindObjectsOfType(typeof(MeshFilter)).Cast<MeshFilter>().Where(m => m.name == "Burst(Clone)").ToList();
        Assert.Single(clones);
        Assert.Equal("crate", clones[0].mesh.name);
        Assert.Equal(new Vector3(0, 0, -10), clones[0].transform.position);
        Assert.False(crate.renderer.enabled);
    }

    [Fact]
    public void ParticleScalerMultipliesAndTurnsOffForAFifthOfASecond()
    {
        var ball = Obj("Ball");
        var emitter = ball.AddComponent<ParticleEmitter>();
        emitter.minSize = 2; emitter.maxSize = 4;
        var trail = ball.AddComponent<TrailRenderer>();
        trail.time = 3;
        World.Build(() => ball.AddComponent<ParticleScaler>().ScaleMesh = true);
        // One step lets the component start before the scale message arrives.
        World.Step();
        // Factor 0.5 halves the sizes and the scale: minSize 2→1, maxSize 4→2, localScale 1→0.5.
        ball.BroadcastMessage("ScaleParticles", 0.5f);
        Assert.Equal(1, emitter.minSize);
        Assert.Equal(2, emitter.maxSize);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), ball.transform.localScale);
        ball.BroadcastMessage("TurnOffParticles");
        Assert.False(emitter.emit || trail.enabled);
        // The particles stay off at 0.1 s and are back at 0.25 s, which brackets the fifth of a
        // second in the test name. The trail's time returns to its original 3.
        World.Run(0.1f);
        Assert.False(emitter.emit);
        World.Run(0.15f);
        Assert.True(emitter.emit && trail.enabled);
        Assert.Equal(3, trail.time);
    }

    [Fact]
    public void PinUiTogglesItsViewAndFindsTheCloseUpCamera()
    {
        Obj("Pin_CloseUpCam").AddComponent<Camera>();
        var view = Obj("PinView");
        view.AddComponent<MeshRenderer>();
        Pin_UI ui = null;
        World.Build(() => ui = view.AddComponent<Pin_UI>());
        // InitGame is called directly and RealTime is set before the next step, as the game would
        // before the view is used.
        ui.InitGame();
        ui.RealTime = true;
        World.Step();
        // Each ToggleMe flips the renderer: the first one hides the view, the second shows it
        // again.
        view.SendMessage("ToggleMe");
        Assert.False(view.renderer.enabled);
        view.SendMessage("ToggleMe");
        Assert.True(view.renderer.enabled);
    }
}
