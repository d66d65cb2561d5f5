// Stand-in for the engine's player loop: the one world of the process. It holds the scene, the
// registered scene and prefab builders, the lifecycle calls, messages, invokes and coroutines,
// mouse events, and the end-of-frame destroys and level loads. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class World
    {
        /// <summary>
        /// Every frame advances game time by this fixed 1/60 s, whatever real time passes; in Unity
        /// the frame length follows the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        static List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<(MonoBehaviour mb, string name, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static List<Component> toAwake;
        internal static bool buildingPrefab;
        static Collider hover, pressed;
        static bool wasDown;

        /// <summary>Empties the scene, the builders, time, input and prefs (prefs then load from the named file).</summary>
        public static void Reset(string prefsFile = null)
        {
            // The old world's objects are gone, also for what a static field of a script still holds.
            foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects = new List<GameObject>(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear();
            scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            toAwake = null; hover = pressed = null; wasDown = false;
            Time.Reset(); Input.Reset(); Physics.Reset();
            // The platform is always set to the macOS editor here, whereas Unity reports the
            // platform the game actually runs on.
            Application.platform = RuntimePlatform.OSXEditor;
            Application.loadedLevelName = null;
            // Random is reseeded with a fixed seed of 1 on each reset, so runs repeat; Unity seeds
            // its generator differently at each start.
            Random.rng = new System.Random(1);
            PlayerPrefs.Open(prefsFile);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;
        public static bool HasScene(string name) => scenes.ContainsKey(name);

        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            buildingPrefab = true;
            try { return prefabs[path] = build(); } finally { buildingPrefab = false; }
        }

        /// <summary>Runs a builder as a scene being built: its objects get Awake once it is done.</summary>
        public static void Build(Action build)
        {
            var outer = toAwake;
            toAwake = new List<Component>();
            try { build(); }
            finally
            {
                var list = toAwake;
                toAwake = outer;
                foreach (var c in list) if (c.go.active) Awaken(c);
            }
        }

        /// <summary>Replaces the scene with the named one at once (the host's first scene).</summary>
        public static void LoadLevel(string name)
        {
            foreach (var g in SceneObjects()) Kill(g);
            objects.RemoveAll(g => g.destroyed);
            invokes.Clear(); coroutines.Clear();
            BuildScene(name);
        }
        static void BuildScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
            Application.loadedLevelName = name;
            Build(build);
        }
        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            loads.Add((additive ? name : "!" + name, op));
            return op;
        }

        internal static void Register(GameObject g) => objects.Add(g);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isPrefab && !g.destroyed).ToList();

        internal static void Added(Component c)
        {
            if (c.go.isPrefab) return;
            if (toAwake != null) toAwake.Add(c);
            else if (c.go.active) Awaken(c);
        }
        internal static void WakeUp(GameObject g)
        {
            if (g.isPrefab || toAwake != null) return;
            foreach (var c in g.components.ToList()) Awaken(c);
        }
        static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return types[name] = t;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a method by name, with the argument when it takes one; an IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return false;
            object[] args = new object[0];
            var ps = m.GetParameters();
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            object result;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        internal static bool Deliver(GameObject g, string name, object arg)
        {
            bool got = false;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) got |= Call(mb, name, arg);
            return got;
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay) => invokes.Add((mb, name, Time.time + delay));
        internal static void CancelInvokes(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static bool Ready(object wait) => wait switch
        {
            WaitForSeconds w => Time.time >= w.until,
            AsyncOperation op => op.isDone,
            Coroutine c => c.done,
            _ => true,
        };
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                co.waitingFor = y;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Alive(MonoBehaviour mb) => mb && mb.go && !mb.go.destroyed;

        /// <summary>Runs one frame of game time.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            MouseEvents();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                // Scripts that have woken but not yet started are in this list, so on their first
                // frame they can get FixedUpdate before Start; Unity calls Start before a script's
                // first FixedUpdate.
                foreach (var mb in Live()) Call(mb, "FixedUpdate", null);
                Physics.Simulate(Time.fixedDeltaTime);
            }
            foreach (var mb in Live())
                if (!mb.started && mb.enabled && Alive(mb)) { mb.started = true; Call(mb, "Start", null); }
            foreach (var mb in Live()) if (mb.started) Call(mb, "Update", null);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                if (!Alive(inv.mb)) { invokes.Remove(inv); continue; }
                if (!inv.mb.go.active) continue;
                invokes.Remove(inv);
                Call(inv.mb, inv.name, null);
            }
            foreach (var co in coroutines.ToList())
            {
                if (!Alive(co.owner)) { coroutines.Remove(co); continue; }
                // A coroutine whose object is inactive only pauses here and resumes once the
                // object is active again; Unity stops the coroutines of a deactivated GameObject
                // for good.
                if (co.owner.go.active && coroutines.Contains(co) && Ready(co.waitingFor)) Advance(co);
            }
            foreach (var mb in Live()) if (mb.started) Call(mb, "LateUpdate", null);
            Camera.Track();
            EndOfFrame();
        }

        /// <summary>Runs frames for the given seconds of game time (unscaled).</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Step();
        }

        static List<MonoBehaviour> Live() => objects.Where(g => !g.isPrefab && !g.destroyed && g.active)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled && mb.awoken && !mb.destroyed).ToList();

        static void MouseEvents()
        {
            var cam = Camera.main;
            Collider over = null;
            if (cam)
            {
                var ray = cam.ScreenPointToRay(Input.mousePosition);
                float best = float.MaxValue;
                foreach (var c in Physics.Colliders())
                    if (c.Raycast(ray, out var hit, float.MaxValue) && hit.distance < best) { best = hit.distance; over = c; }
            }
            if (over != hover)
            {
                if (hover) Deliver(hover.go, "OnMouseExit", null);
                if (over) Deliver(over.go, "OnMouseEnter", null);
                hover = over;
            }
            bool down = Input.GetMouseButton(0);
            if (down && !wasDown && over) { pressed = over; Deliver(over.go, "OnMouseDown", null); }
            if (!down && wasDown && pressed) { Deliver(pressed.go, "OnMouseUp", null); pressed = null; }
            wasDown = down;
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList()) { destroys.Remove(d); Kill(d.obj); }
            objects.RemoveAll(g => g.destroyed);
            foreach (var (name, op) in loads.ToList())
            {
                loads.Remove((name, op));
                if (name.StartsWith("!")) LoadLevel(name.Substring(1)); else BuildScene(name);
                // A queued load runs at the end of the frame that queued it, and isDone turns true
                // at once, while Unity's async load can take several frames to finish.
                op.isDone = true;
            }
            Input.EndFrame();
        }

        static void Kill(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.Children()) Kill(child.gameObject);
                foreach (var c in g.components.ToList()) Kill(c);
                g.transform.parent = null;
                g.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var root = original is Component oc ? oc.go : (GameObject)original;
            var map = new Dictionary<object, object>();
            var clone = Build(root, null, map);
            clone.name = root.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c) Added(c);
            return (Object)map[original];
        }
        static GameObject Build(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(from.name) { tag = from.tag, layer = from.layer, isActive = from.isActive };
            map[from] = g;
            map[from.transform] = g.transform;
            var t = g.transform;
            t.parent = parent;
            t.localPosition = from.transform.localPosition; t.localRotation = from.transform.localRotation; t.localScale = from.transform.localScale;
            foreach (var c in from.components.Skip(1).Where(c => !c.destroyed))
                map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in from.transform.children.ToList()) Build(child.go, t, map);
            return g;
        }
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Assembly == typeof(World).Assembly;
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        f.SetValue(to, Map(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }
        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Array a && !(v is string))
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(Map(e, map));
                return copy;
            }
            // A plain class instance that is neither cloneable nor part of the copied hierarchy
            // stays shared between original and clone, whereas Unity copies a serializable class
            // field by value.
            return v is ICloneable c && !(v is string) ? c.Clone() : v;
        }
    }
}
