using UnityEngine;
using Xunit;

public class ReplacementTests : WorldTest
{
    [Fact]
    public void SplashFadesInWaitsFadesOutAndRemovesItsFaderOnlyWhenAsked()
    {
        foreach (bool destroy in new[] { true, false })
        {
            World.Reset();
            var fd = Obj("Fader");
            fd.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.white };
            World.Build(() =>
            {
                var s = Obj("Splash").AddComponent<Splash>();
                s.fd = fd; s.InitColor = new Color(0, 0, 0, 0); s.FadeToColor = Color.red; s.DestroyOnFinish = destroy;
            });
            Assert.Equal(0, fd.renderer.material.color.a, 2);
            World.Run(0.5f);
            Assert.InRange(fd.renderer.material.color.a, 0.3f, 0.7f);
            World.Run(1f);
            Assert.Equal(Color.white.g, fd.renderer.material.color.g, 2);
            World.Run(1.4f);
            Assert.Equal(Color.white.g, fd.renderer.material.color.g, 2);
            World.Run(1.3f);
            if (destroy) Assert.True(fd == null);
            else Assert.Equal(0, fd.renderer.material.color.g, 2);
        }
    }
}
