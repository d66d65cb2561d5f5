// Replacements for community scripts: Mathfx (smooth interpolation, a point's distance to a
// segment), TimedTrailRenderer (a trail whose points live for lifeTime) and GuiHelper (a line
// drawing call; nothing is drawn here).
using System.Collections.Generic;
using UnityEngine;

public static class Mathfx
{
    public static float Hermite(float start, float end, float value) => Mathf.Lerp(start, end, value * value * (3 - 2 * value));

    public static float segmentDistToVector2(Vector2 a, Vector2 b, Vector2 point)
    {
        Vector2 ab = b - a, ap = point - a;
        float len2 = ab.x * ab.x + ab.y * ab.y;
        float t = len2 == 0 ? 0 : Mathf.Clamp01((ap.x * ab.x + ap.y * ab.y) / len2);
        return Vector2.Distance(point, a + ab * t);
    }
}

public class TimedTrailRenderer : MonoBehaviour
{
    public float lifeTime = 1;
    readonly List<(Vector3 point, float time)> points = new List<(Vector3, float)>();
    public int pointCount => points.Count;

    public void Update()
    {
        points.RemoveAll(p => Time.time - p.time > lifeTime);
        points.Add((transform.position, Time.time));
    }
    public void Reset() => points.Clear();
}

public static class GuiHelper
{
    public static void DrawLine(Vector2 from, Vector2 to, Color color, float width) { }
}
