// Stand-in for the engine's rendering, sound and animation parts, kept plain: they hold their
// values and keep time; nothing is drawn or heard. The camera projects by perspective.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Renderer.material copies the shared material on the first read, and later reads return that
    /// copy. Camera.Track works out each camera's velocity from how far it moved since the last
    /// call.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike the engine, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void WarmupAllShaders() { }
    }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Cubemap : Texture { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; name = source.name;
            foreach (var t in source.textures) textures[t.Key] = t.Value;
        }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientLight;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool own;
        public Material material
        {
            get
            {
                if (!own) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); own = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time = 1, startWidth = 1, endWidth = 1;
    }

    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh; }

    public class ParticleEmitter : Component
    {
        public bool enabled = true, emit = true;
        public float minSize = 0.1f, maxSize = 0.1f;
        public Vector3 localVelocity, worldVelocity;
        public float angularVelocity;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        /// <summary>
        /// The screen size is fixed at 1024 by 768, unlike the engine, which reports the camera's
        /// real pixel size.
        /// </summary>
        public int pixelWidth => 1024;
        public int pixelHeight => 768;
        public Vector3 velocity { get; private set; }
        Vector3? last;

        public static Camera main => World.SceneObjects().Where(g => g.active && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
        internal static void Track()
        {
            foreach (var cam in World.SceneObjects().SelectMany(g => g.components.OfType<Camera>()))
            {
                var p = cam.transform.position;
                cam.velocity = cam.last.HasValue && Time.deltaTime > 0 ? (p - cam.last.Value) / Time.deltaTime : Vector3.zero;
                cam.last = p;
            }
        }
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => pixelWidth / (float)pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) * pixelWidth / 2, (l.y / (l.z * TanHalf) + 1) * pixelHeight / 2, l.z);
        }
        Vector3 ViewDirection(Vector3 s) =>
            new Vector3((s.x / pixelWidth * 2 - 1) * TanHalf * Aspect, (s.y / pixelHeight * 2 - 1) * TanHalf, 1);
        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation * (ViewDirection(s) * s.z);
        public Ray ScreenPointToRay(Vector3 s) => new Ray(transform.position, transform.rotation * ViewDirection(s));
        public void Render() { }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        float endsAt = -1;
        public bool isPlaying => endsAt >= 0 && (loop || Time.realtimeSinceStartup < endsAt);
        public void Play() { if (clip) endsAt = Time.realtimeSinceStartup + clip.length; }
        public void Stop() => endsAt = -1;
        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1);
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot) endsAt = Math.Max(endsAt, Time.realtimeSinceStartup + oneShot.length);
        }
    }

    public class AnimationState : ICloneable
    {
        public static implicit operator bool(AnimationState s) => s != null;
        public object Clone() => MemberwiseClone();
        public string name;
        public float length, speed = 1;
        internal float startedAt = -1;
        internal bool Playing => startedAt >= 0 && Time.time < startedAt + length / Math.Max(speed, 1e-6f);
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        public void AddClip(string name, float length) => states.Add(new AnimationState { name = name, length = length });
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public bool isPlaying => states.Any(s => s.Playing);
        public bool IsPlaying(string name) => this[name]?.Playing ?? false;
        public bool Play() => states.Count > 0 && Play(states[0].name);
        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) return false;
            foreach (var other in states) other.startedAt = -1;
            s.startedAt = Time.time;
            return true;
        }
        public void Stop() { foreach (var s in states) s.startedAt = -1; }
    }
}
