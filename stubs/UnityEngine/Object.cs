// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// A destroyed object compares equal to null and converts to false, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && !this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj) World.ScheduleDestroy(obj, t); }
        public static Object Instantiate(Object original) => World.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => World.Clone(original, position, rotation);
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = World.SceneObjects().Where(g => g.active)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).Cast<Object>()).ToList();
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isActive = true, isPrefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isPrefab = World.buildingPrefab;
            Attach(new Transform());
            World.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool active
        {
            get => isActive && !destroyed;
            // Turning an object off only clears the flag here; the engine also calls OnDisable on
            // its scripts when it is deactivated.
            set { if (isActive == value) return; isActive = value; if (value) World.WakeUp(this); }
        }
        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }
        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            World.Added(c);
            return c;
        }
        public Component AddComponent(string className) => AddComponent(World.FindType(className));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string className)
        {
            var type = World.FindType(className);
            return type == null ? null : GetComponent(type);
        }
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => !c.destroyed).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
            GetComponents<T>().Concat(transform.Children().Where(c => includeInactive || c.go.active)
                .SelectMany(c => c.go.GetComponentsInChildren<T>(includeInactive))).ToArray();

        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!World.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Broadcast(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject g, string methodName, object value)
        {
            bool got = World.Deliver(g, methodName, value);
            foreach (Transform child in g.transform.Children())
                if (child.gameObject.active) got |= Broadcast(child.gameObject, methodName, value);
            return got;
        }

        public static GameObject Find(string path)
        {
            var parts = path.TrimStart('/').Split('/');
            foreach (var g in World.SceneObjects())
            {
                if (!g.active || g.name != parts[parts.Length - 1]) continue;
                var t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t && t.name == parts[i]; }
                if (ok && (!path.StartsWith("/") || !t.parent)) return g;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.SceneObjects().Where(g => g.active && g.tag == tag).ToArray();
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>().mesh = new Mesh { name = type.ToString() };
            // Capsule and Cylinder fall through to a BoxCollider here, while the engine gives both
            // a CapsuleCollider; the Plane, Sphere and Cube colliders match the engine.
            if (type == PrimitiveType.Plane) g.AddComponent<MeshCollider>();
            else if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
            else g.AddComponent<BoxCollider>();
            // The renderer gets a material built with a null shader, not the engine's default
            // material.
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            return g;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string className) => go.GetComponent(className);
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
        public Renderer renderer => go.renderer;
        public Rigidbody rigidbody => go.rigidbody;
        public Collider collider => go.collider;
        public AudioSource audio => go.audio;
        public Animation animation => go.animation;
        public Camera camera => go.camera;
        public ParticleEmitter particleEmitter => go.particleEmitter;
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => go.BroadcastMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        /// <summary>
        /// Setting enabled only stores the flag; the engine also calls OnEnable or OnDisable on the
        /// script when the value changes.
        /// </summary>
        public bool enabled { get => isEnabled; set => isEnabled = value; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => World.AddInvoke(this, methodName, time);
        public void CancelInvoke() => World.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => World.CancelInvokes(this, methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => World.StartCoroutine(this, routine);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
