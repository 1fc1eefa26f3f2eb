using System;
using System.Collections;
using UnityEngine;

public static class ProjectileUtils
{
    /// <summary>
    /// Flies a point from one place to another in an arc under gravity. The flight lasts the
    /// straight distance divided by speed; the arc rises 0.5 * gravity * t * (T - t) above the line.
    /// </summary>
    public static IEnumerator Curve(Vector2 from, Vector2 to, Action<Vector3> onUpdate, Action onComplete, float speed, float gravity)
    {
        float duration = speed > 0 ? Vector2.Distance(from, to) / speed : 0;
        float time = 0;
        while (true)
        {
            time += Time.deltaTime;
            bool arrived = time >= duration;
            if (onUpdate != null)
                onUpdate(arrived ? (Vector3)to : ArcPoint(from, to, time, duration, gravity));
            if (arrived)
                break;
            yield return null;
        }

        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Like Curve, but the end follows the target object while it stays active; the flight time
    /// is fixed at launch from the distance to the target then.
    /// </summary>
    public static IEnumerator CurveObject(Vector2 from, GameObject to, Action<Vector3> onUpdate, Action onComplete, float speed, float gravity)
    {
        Vector2 end = to != null ? (Vector2)to.transform.position : from;
        float duration = speed > 0 ? Vector2.Distance(from, end) / speed : 0;
        float time = 0;
        while (true)
        {
            if (to != null && to.activeSelf)
                end = to.transform.position;
            time += Time.deltaTime;
            bool arrived = time >= duration;
            if (onUpdate != null)
                onUpdate(arrived ? (Vector3)end : ArcPoint(from, end, time, duration, gravity));
            if (arrived)
                break;
            yield return null;
        }

        if (onComplete != null)
            onComplete();
    }

    static Vector3 ArcPoint(Vector2 from, Vector2 to, float time, float duration, float gravity)
    {
        Vector2 point = from + (to - from) * (time / duration);
        return new Vector3(point.x, point.y + 0.5f * gravity * time * (duration - time), 0);
    }
}
