// Replacement for the iTween tween library: a small working tween component with the calls the
// game's scripts make. Keys are read without regard to case. A tween runs over its time after its
// delay, on scaled time (or real time with ignoretimescale), ends on the exact target value, then
// sends its oncomplete message to oncompletetarget (default: the tweened object).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween : MonoBehaviour
{
    string kind, easeType = "linear", loopType = "none", onComplete;
    Hashtable args;
    GameObject onCompleteTarget;
    float delay, duration = 1, elapsed;
    bool ignoreTimeScale, isLocal, begun, paused, stopped, forward = true;
    Vector3 fromVec, toVec, amount;
    Vector3[] path;
    Color fromColor, toColor;
    float fromAlpha, toAlpha;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate");
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, args, "fade");
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, "color");
    public static void ColorFrom(GameObject target, Hashtable args) => Launch(target, args, "colorfrom");
    public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, "punchscale");
    public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shakeposition");

    public static void Stop() { foreach (var t in FindObjectsOfType(typeof(iTween))) ((iTween)t).Halt(); }
    public static void Stop(GameObject target) { foreach (var t in Tweens(target)) t.Halt(); }
    public static void Pause(GameObject target) { foreach (var t in Tweens(target)) t.paused = true; }
    public static void Resume(GameObject target) { foreach (var t in Tweens(target)) t.paused = false; }

    static iTween[] Tweens(GameObject target) => target.GetComponents<iTween>().Where(t => !t.stopped).ToArray();
    void Halt() { stopped = true; Destroy(this); }

    static void Launch(GameObject target, Hashtable raw, string kind)
    {
        var a = new Hashtable();
        foreach (DictionaryEntry e in raw) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = a;
        t.duration = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1;
        t.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0;
        // Without an easetype the tween is linear here; iTween's own default ease is easeOutExpo.
        t.easeType = a.ContainsKey("easetype") ? a["easetype"].ToString() : "linear";
        t.loopType = a.ContainsKey("looptype") ? a["looptype"].ToString().ToLowerInvariant() : "none";
        t.ignoreTimeScale = a.ContainsKey("ignoretimescale") && Convert.ToBoolean(a["ignoretimescale"]);
        t.isLocal = a.ContainsKey("islocal") && Convert.ToBoolean(a["islocal"]);
        t.onComplete = a["oncomplete"] as string;
        t.onCompleteTarget = a["oncompletetarget"] as GameObject ?? target;
        if (t.delay <= 0) t.Begin();
    }

    static float Component(Hashtable a, string key, float current) => a.ContainsKey(key) ? Convert.ToSingle(a[key]) : current;
    static Vector3 Target(Hashtable a, Vector3 current, string whole) =>
        a[whole] is Vector3 v ? v : a[whole] is Transform tr ? tr.position :
        new Vector3(Component(a, "x", current.x), Component(a, "y", current.y), Component(a, "z", current.z));

    Renderer[] Renderers() => gameObject.GetComponentsInChildren<Renderer>();
    Vector3 Position { get => isLocal ? transform.localPosition : transform.position; set { if (isLocal) transform.localPosition = value; else transform.position = value; } }

    void Begin()
    {
        begun = true;
        foreach (var other in Tweens(gameObject))
            if (other != this && other.begun && other.kind == kind) other.Halt();
        var r = Renderers().FirstOrDefault();
        var color = r ? r.material.color : Color.white;
        switch (kind)
        {
            case "move":
                fromVec = Position;
                if (args["path"] is Vector3[] p)
                    path = !args.ContainsKey("movetopath") || Convert.ToBoolean(args["movetopath"]) ? new[] { fromVec }.Concat(p).ToArray() : p;
                else toVec = Target(args, fromVec, "position");
                break;
            case "scale": fromVec = transform.localScale; toVec = Target(args, fromVec, "scale"); break;
            case "rotate":
                fromVec = isLocal ? transform.localEulerAngles : transform.eulerAngles;
                toVec = Target(args, fromVec, "rotation");
                toVec = new Vector3(Near(fromVec.x, toVec.x), Near(fromVec.y, toVec.y), Near(fromVec.z, toVec.z));
                break;
            case "fade": fromAlpha = color.a; toAlpha = Component(args, "alpha", 0); break;
            case "color": fromColor = color; toColor = args["color"] is Color c ? c : color; break;
            case "colorfrom": toColor = color; fromColor = args["color"] is Color c2 ? c2 : color; break;
            case "punchscale": fromVec = transform.localScale; amount = Target(args, Vector3.zero, "amount"); break;
            case "shakeposition": fromVec = Position; amount = Target(args, Vector3.zero, "amount"); break;
        }
        Apply(0);
    }
    static float Near(float from, float to)
    {
        float d = ((to - from) % 360 + 540) % 360 - 180;
        return from + d;
    }

    public void Update()
    {
        if (stopped || paused) return;
        // With ignoretimescale each frame counts as a fixed 1/60 s, not the real time elapsed that
        // iTween uses.
        float dt = ignoreTimeScale ? World.FrameTime : Time.deltaTime;
        if (!begun)
        {
            delay -= dt;
            if (delay > 0) return;
            Begin();
            return;
        }
        elapsed += dt;
        if (elapsed < duration) { Apply(forward ? elapsed / duration : 1 - elapsed / duration); return; }
        if (loopType == "loop") { elapsed = 0; Apply(0); return; }
        if (loopType == "pingpong") { elapsed = 0; forward = !forward; Apply(forward ? 0 : 1); return; }
        Apply(1);
        Halt();
        if (onComplete != null && onCompleteTarget) onCompleteTarget.SendMessage(onComplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    void Apply(float t)
    {
        float e = t >= 1 ? 1 : t <= 0 ? 0 : Ease(easeType, t);
        switch (kind)
        {
            case "move": Position = path != null ? AlongPath(e) : fromVec + (toVec - fromVec) * e; break;
            case "scale": transform.localScale = fromVec + (toVec - fromVec) * e; break;
            case "rotate":
                var euler = fromVec + (toVec - fromVec) * e;
                if (isLocal) transform.localEulerAngles = euler; else transform.eulerAngles = euler;
                break;
            case "fade":
                foreach (var r in Renderers()) { var c = r.material.color; c.a = fromAlpha + (toAlpha - fromAlpha) * e; r.material.color = c; }
                break;
            case "color": case "colorfrom":
                foreach (var r in Renderers()) r.material.color = Color.Lerp(fromColor, toColor, e);
                break;
            case "punchscale": transform.localScale = fromVec + amount * (t >= 1 ? 0 : Mathf.Sin(t * Mathf.PI * 4) * (1 - t)); break;
            case "shakeposition":
                var k = t >= 1 ? 0 : 1 - t;
                Position = fromVec + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z)) * k;
                break;
        }
    }

    Vector3 AlongPath(float e)
    {
        float total = 0;
        for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
        float goal = total * e;
        for (int i = 1; i < path.Length; i++)
        {
            float len = Vector3.Distance(path[i - 1], path[i]);
            if (goal <= len && len > 0) return Vector3.Lerp(path[i - 1], path[i], goal / len);
            goal -= len;
        }
        return path[path.Length - 1];
    }

    static float Ease(string type, float t)
    {
        switch (type.ToLowerInvariant())
        {
            case "spring": return 1 - (float)(Math.Exp(-6 * t) * Math.Cos(2.5 * Math.PI * t));
            case "elastic": return 1 - (float)(Math.Exp(-8 * t) * Math.Cos(6 * Math.PI * t));
            case "easeinsine": return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case "easeoutsine": return Mathf.Sin(t * Mathf.PI / 2);
            case "easeinoutsine": return (1 - Mathf.Cos(t * Mathf.PI)) / 2;
            // Any ease name other than these five, such as easeInOutQuad, falls back to linear
            // here, while iTween has its own curve for each of its ease types.
            default: return t;
        }
    }
}
