/*
 * Adds scene components inside World.Build and checks their visible effect on transforms, renderer
 * colours and sprite animation after given World.Run spans. Splash fades a fader and may destroy
 * it. AlphaFlicker keeps alpha inside MinRandom..MaxRandom. Sheep jumps and lands, and
 * Mineshaftevel rolls a cart, moves a shake target and puts both back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplacementTests : WorldTest
{
    [Fact]
    public void SplashFadesInWaitsFadesOutAndRemovesItsFaderOnlyWhenAsked()
    {
        // The same timeline runs once with DestroyOnFinish true and once with it false, so the two
        // endings can be compared.
        foreach (bool destroy in new[] { true, false })
        {
            World.Reset();
            var fd = Obj("Fader");
            // The fader material starts white, so alpha 0 right after Build shows Splash applied
            // InitColor.
            fd.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.white };
            World.Build(() =>
            {
                var s = Obj("Splash").AddComponent<Splash>();
                s.fd = fd; s.InitColor = new Color(0, 0, 0, 0); s.FadeToColor = Color.red; s.DestroyOnFinish = destroy;
            });
            Assert.Equal(0, fd.renderer.material.color.a, 2);
            World.Run(0.5f);
            // At 0.5 the alpha lies between 0.3 and 0.7, so the fade-in is gradual rather than a
            // jump.
            Assert.InRange(fd.renderer.material.color.a, 0.3f, 0.7f);
            World.Run(1f);
            // Green still matches white at 1.5 and at 2.9 cumulative, so the colour has not gone
            // to red yet. By 4.2 green reaches 0 when the fader is kept. When DestroyOnFinish is
            // set the object is destroyed instead, and Unity's overloaded == reports it as null.
            Assert.Equal(Color.white.g, fd.renderer.material.color.g, 2);
            World.Run(1.4f);
            Assert.Equal(Color.white.g, fd.renderer.material.color.g, 2);
            World.Run(1.3f);
            if (destroy) Assert.True(fd == null);
            else Assert.Equal(0, fd.renderer.material.color.g, 2);
        }
    }

    [Fact]
    public void AlphaFlickerKeepsFadingBetweenItsLimits()
    {
        var g = Obj("Glow");
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.white };
        World.Build(() => { var f = g.AddComponent<AlphaFlicker>(); f.MinRandom = 0.2f; f.MaxRandom = 0.6f; });
        var seen = new System.Collections.Generic.List<float>();
        // Alpha is sampled after each 0.1 for sixty samples. The first ten are skipped before the
        // range check.
        for (int i = 0; i < 60; i++) { World.Run(0.1f); seen.Add(g.renderer.material.color.a); }
        Assert.All(seen.Skip(10), a => Assert.InRange(a, 0.2f, 0.6f));
        // More than ten distinct levels among the last fifty show the alpha keeps changing rather
        // than settling on one value.
        Assert.True(seen.Skip(10).Distinct().Count() > 10, "it keeps fading to new levels");
    }

    [Fact]
    public void SheepJumpsUpAndBackWithItsAnimationsAndResetPutsItAtRest()
    {
        var g = Obj("Sheep", position: new Vector3(0, 5, 0));
        var sprite = g.AddComponent<PackedSprite>();
        Sheep sheep = null;
        World.Build(() => sheep = g.AddComponent<Sheep>());
        World.Step();
        sheep.Jump();
        // Jump switches the PackedSprite to animation 1 at once. After 1, y is 99 to 100 above its
        // start of 5, and after 0.85 more it is back at 5 with animation 0 and Jumping false.
        Assert.Equal(1, sprite.playingAnim);
        World.Run(1f);
        Assert.InRange(g.transform.position.y, 104, 105);
        World.Run(0.85f);
        Assert.Equal(5, g.transform.position.y, 1);
        Assert.Equal(0, sprite.playingAnim);
        Assert.False(sheep.Jumping);
        sheep.KeepJumping = true;
        sheep.Jump();
        World.Run(0.5f);
        // Reset during a KeepJumping jump puts the sheep straight back at y 5. It stays there
        // through 1.5 more with both Jumping and KeepJumping cleared, so Reset also stops the
        // repeat.
        sheep.Reset();
        Assert.Equal(5, g.transform.position.y, 3);
        World.Run(1.5f);
        Assert.Equal(5, g.transform.position.y, 3);
        Assert.False(sheep.Jumping || sheep.KeepJumping);
    }

    [Fact]
    public void MineCartRollsToItsEndShakesItsTargetIgnoresASecondRollAndResets()
    {
        var lane = Obj("Mine");
        var cart = Obj("Cart", lane);
        var shake = Obj("Shaft", position: new Vector3(1, 2, 3));
        Mineshaftevel mine = null;
        World.Build(() => { mine = lane.AddComponent<Mineshaftevel>(); mine.Cart = cart; mine.ShakeMe = shake; });
        mine.RollCart();
        // RollCart first snaps the cart to local (-315, 115, 10). During the roll x grows and the
        // shake target is moved off (1, 2, 3).
        Assert.Equal(new Vector3(-315, 115, 10), cart.transform.localPosition);
        World.Run(1f);
        float x = cart.transform.localPosition.x;
        Assert.True(x > -315);
        Assert.NotEqual(new Vector3(1, 2, 3), shake.transform.position);
        mine.RollCart();
        World.Step();
        // A second RollCart while rolling must not snap the cart back, so x is still above its
        // earlier value.
        Assert.True(cart.transform.localPosition.x > x, "a second roll does not restart the cart");
        World.Run(4f);
        Assert.False(mine.CartRolling);
        // By 5 cumulative the roll has ended: CartRolling is false, the cart is at its start and
        // the shake target is restored.
        Assert.Equal(new Vector3(-315, 115, 10), cart.transform.localPosition);
        Assert.Equal(new Vector3(1, 2, 3), shake.transform.position);
        mine.RollCart();
        World.Run(1f);
        // ResetPlayer in mid-roll gives that same start position and CartRolling false right away.
        mine.ResetPlayer();
        Assert.Equal(new Vector3(-315, 115, 10), cart.transform.localPosition);
        Assert.False(mine.CartRolling);
    }
}
