using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Horizontal distance between two points, ignoring height.
    /// </summary>
    public static float GetDistanceX(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x);
    }
}
