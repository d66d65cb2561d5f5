// Stand-in for the engine's Transform: a parent/child tree with local and world position,
// rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Setting parent keeps the world position, rotation and lossy scale by reading them before the
    /// switch and writing them back, and a zero parent scale gives a zero local scale. Points pass
    /// through each ancestor's scale, rotation and position in turn.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal IEnumerable<Transform> Children() => children.Where(c => !c.destroyed && !c.go.destroyed).ToList();
        public IEnumerator GetEnumerator() => Children().GetEnumerator();
        public int childCount => Children().Count();

        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = value ? value.lossyScale : Vector3.one;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform root => parentT ? parentT.root : this;
        public Vector3 lossyScale => parentT ? Vector3.Scale(parentT.lossyScale, localScale) : localScale;
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT ? parentT.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT) p = parentT.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 position
        {
            get => parentT ? parentT.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentT ? parentT.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parentT ? parentT.rotation * localRotation : localRotation;
            set => localRotation = parentT ? Quaternion.Inverse(parentT.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
            else rotation = Quaternion.Euler(euler) * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        public void LookAt(Transform target) => LookAt(target.position);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.Children().FirstOrDefault(c => c.name == part);
                if (!t) return null;
            }
            return t;
        }
    }
}
