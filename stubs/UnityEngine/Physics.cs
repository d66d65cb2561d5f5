// Stand-in for the engine's physics, kept plain: box, sphere and plane colliders with world bounds
// and ray casts; rigidbodies that move by their velocity, rest on static colliders and report
// trigger and collision contacts. Nothing topples and nothing bounces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Simulate steps each rigidbody whose object has an enabled collider and has
    /// detectCollisions on. Gravity and velocity move the body, and Rest pushes it out of static
    /// colliders. Overlapping world bounds then raise enter messages once for each new pair, and
    /// the touching set carries those pairs from one step to the next.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 min, max;
        public Vector3 center => (min + max) / 2;
        public bool Intersects(Bounds o, float pad = 0) =>
            min.x - pad <= o.max.x && max.x + pad >= o.min.x && min.y - pad <= o.max.y && max.y + pad >= o.min.y && min.z - pad <= o.max.z && max.z + pad >= o.min.z;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        // The collider's box in its object's local space.
        protected abstract (Vector3 center, Vector3 size) LocalBox();
        public Bounds bounds
        {
            get
            {
                var (c, s) = LocalBox();
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = min * -1;
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(c + Vector3.Scale(s / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds { min = min, max = max };
            }
        }
        /// <summary>A collider scaled to zero on an axis is hit by no ray, as in the engine.</summary>
        public bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            var ls = transform.lossyScale;
            return ls.x != 0 && ls.y != 0 && ls.z != 0 && Cast(ray, out hit, distance);
        }
        protected virtual bool Cast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            var (c, s) = LocalBox();
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tmin = 0, tmax = float.MaxValue;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = (a == 0 ? c.x - s.x / 2 : a == 1 ? c.y - s.y / 2 : c.z - s.z / 2), hi = lo + (a == 0 ? s.x : a == 1 ? s.y : s.z);
                if (Math.Abs(da) < 1e-9f) { if (oa < lo - 1e-4f || oa > hi + 1e-4f) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            var point = ray.origin + ray.direction * tmin;
            if (tmin > distance) return false;
            hit = new RaycastHit { point = point, distance = tmin, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        protected override (Vector3, Vector3) LocalBox() => (center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        protected override (Vector3, Vector3) LocalBox() => (center, Vector3.one * radius * 2);
        protected override bool Cast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            var oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
            if (disc < 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0) t = -b + (float)Math.Sqrt(disc);
            if (t < 0 || t > distance) return false;
            hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = this };
            return true;
        }
    }

    /// <summary>The plane primitive's collider: flat, 10 x 10 in its local x and z.</summary>
    public class MeshCollider : Collider
    {
        protected override (Vector3, Vector3) LocalBox() => (Vector3.zero, new Vector3(10, 0, 10));
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic, detectCollisions = true;
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once here, while the engine applies added forces during its next
            // physics step.
            if (mode == ForceMode.Force) velocity += force / mass * Time.fixedDeltaTime;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); touching.Clear(); }

        internal static List<Collider> Colliders() => World.SceneObjects().Where(g => g.active)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var body in colliders.Select(c => c.attachedRigidbody).Where(b => b && b.detectCollisions).Distinct().ToList())
            {
                var mine = body.GetComponent<Collider>();
                var moving = body.velocity;
                if (!body.isKinematic)
                {
                    if (body.useGravity) body.velocity += gravity * dt;
                    moving = body.velocity;
                    body.transform.position += body.velocity * dt;
                    foreach (var other in colliders)
                        if (other.go != body.go && !other.isTrigger && !mine.isTrigger && !other.attachedRigidbody) Rest(body, mine, other);
                }
                foreach (var other in colliders)
                {
                    if (other.go == body.go || !mine.bounds.Intersects(other.bounds, 0.01f)) continue;
                    var pair = mine.GetHashCode() < other.GetHashCode() ? (mine, other) : (other, mine);
                    // Only enter messages are sent here; the engine also sends stay and exit
                    // messages, which this stub never delivers.
                    if (!now.Add(pair) || touching.Contains(pair)) continue;
                    if (mine.isTrigger || other.isTrigger)
                    {
                        World.Deliver(body.go, "OnTriggerEnter", other);
                        World.Deliver(other.go, "OnTriggerEnter", mine);
                        continue;
                    }
                    var rel = moving - (other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero);
                    var point = (mine.bounds.center + other.bounds.center) / 2;
                    World.Deliver(body.go, "OnCollisionEnter", new Collision { gameObject = other.go, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point } } });
                    World.Deliver(other.go, "OnCollisionEnter", new Collision { gameObject = body.go, relativeVelocity = rel * -1, contacts = new[] { new ContactPoint { point = point } } });
                }
            }
            touching = now;
        }

        // Pushes the body out of a static collider along the axis of least overlap; its velocity into the surface is cleared.
        static void Rest(Rigidbody body, Collider mine, Collider other)
        {
            Bounds a = mine.bounds, b = other.bounds;
            if (!a.Intersects(b)) return;
            float[] push = { b.max.x - a.min.x, a.max.x - b.min.x, b.max.y - a.min.y, a.max.y - b.min.y, b.max.z - a.min.z, a.max.z - b.min.z };
            int k = Array.IndexOf(push, push.Min());
            Vector3 axis = k < 2 ? Vector3.right : k < 4 ? Vector3.up : Vector3.forward;
            float sign = k % 2 == 0 ? 1 : -1;
            body.transform.position += axis * (push[k] * sign);
            float into = Vector3.Dot(body.velocity, axis) * sign;
            if (into < 0) body.velocity -= axis * (into * sign);
        }
    }
}
