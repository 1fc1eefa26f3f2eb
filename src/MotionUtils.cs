using System;
using System.Collections;
using UnityEngine;

public static class MotionUtils
{
    /// <summary>
    /// Moves a point from one place to another in a straight line at speed units per second,
    /// reporting each position; onComplete runs once the point is at the end.
    /// </summary>
    public static IEnumerator Linear(Vector3 from, Vector3 to, Action<Vector3> onUpdate, Action onComplete, float speed)
    {
        Vector3 position = from;
        while (true)
        {
            float distance = Vector3.Distance(position, to);
            float step = speed * Time.deltaTime;
            bool arrived = step >= distance;
            position = arrived ? to : position + (to - position) * (step / distance);
            if (onUpdate != null)
                onUpdate(position);
            if (arrived)
                break;
            yield return null;
        }

        if (onComplete != null)
            onComplete();
    }
}
