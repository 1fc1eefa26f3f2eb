// Stand-in for PolyNav's map component (PolyNav 2D plug-in): a walkable polygon in world space.
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
    // Stand-in field the host fills: the walkable area's corners in world space. Empty: everything is valid.
    public Vector2[] points;

    public bool PointIsValid(Vector2 point)
    {
        if (points == null || points.Length < 3)
        {
            return true;
        }
        bool inside = false;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            Vector2 a = points[i];
            Vector2 b = points[j];
            if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    // The point of the polygon's edge closest to the given point, nudged slightly inside.
    public Vector2 GetCloserEdgePoint(Vector2 point)
    {
        if (points == null || points.Length < 3)
        {
            return point;
        }
        Vector2 best = point;
        float bestDist = float.MaxValue;
        Vector2 centre = Vector2.zero;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            centre += points[i];
            Vector2 a = points[j];
            Vector2 ab = points[i] - a;
            float len = ab.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / len) : 0f;
            Vector2 q = a + ab * t;
            float d = (q - point).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = q;
            }
        }
        centre /= points.Length;
        Vector2 inward = centre - best;
        return inward.magnitude > 0.01f ? best + inward.normalized * 0.01f : best;
    }
}
