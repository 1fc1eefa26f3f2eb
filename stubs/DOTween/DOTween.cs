// Stand-in for DOTween (Demigiant tweening plug-in): tweens advanced once per frame by UnityEngine.EngineHost.LateFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InOutBack
    }

    public enum PathType
    {
        CatmullRom,
        Linear
    }

    public enum PathMode
    {
        TopDown2D
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float current = startValue;
            var t = new ValueTweener<float>(null, () => current, v => { current = v; setter(v); }, endValue, duration,
                (a, b, k) => a + (b - a) * k, (a, b) => Mathf.Abs(b - a));
            t.SetStart(startValue);
            return t;
        }

        internal static void Add(Tween tween)
        {
            active.Add(tween);
            // In this stub tweens advance on the late-frame event, whereas DOTween's default
            // update type runs them in Update. Removing the handler before adding it keeps a
            // single subscription.
            EngineHost.LateFrame -= Tick;
            EngineHost.LateFrame += Tick;
        }

        private static void Tick()
        {
            foreach (Tween tween in active.ToArray())
            {
                if (tween.Advance())
                {
                    active.Remove(tween);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal float elapsed;
        /// <summary>
        /// New tweens are linear in this stub, whereas DOTween's default ease is OutQuad unless it
        /// is changed.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal bool speedBased;
        internal bool independentUpdate;
        internal bool started;
        internal TweenCallback onComplete;

        internal abstract void Startup();

        internal abstract void Apply(float progress);

        internal abstract float Distance();

        // Returns true when the tween is over (completed or its target destroyed).
        internal bool Advance()
        {
            if (hasTarget && target == null)
            {
                return true;
            }
            elapsed += independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (speedBased)
                {
                    duration = duration > 0f ? Distance() / duration : 0f;
                }
            }
            float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
            Apply(Evaluate(ease, t));
            if (t < 1f)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    const float s2 = s * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s2 + 1f) * t - s2));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();

        internal float lookAhead = -1f;
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, float> distance;
        private T start;
        private T end;
        private bool startSet;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.target = target;
            hasTarget = target is object;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
            DOTween.Add(this);
        }

        internal void SetStart(T value)
        {
            start = value;
            startSet = true;
        }

        internal override void Startup()
        {
            if (!startSet)
            {
                start = getter();
                startSet = true;
            }
        }

        internal override void MakeFrom()
        {
            T current = startSet ? start : getter();
            start = end;
            end = current;
            startSet = true;
            setter(start);
        }

        internal override void Apply(float progress)
        {
            setter(lerp(start, end, progress));
        }

        internal override float Distance()
        {
            return distance(start, end);
        }
    }

    internal sealed class PathTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3[] waypoints;
        private readonly PathType pathType;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();
        private float total;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType)
        {
            target = transform;
            hasTarget = true;
            this.transform = transform;
            this.waypoints = (Vector3[])waypoints.Clone();
            this.duration = duration;
            this.pathType = pathType;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            var nodes = new List<Vector3> { transform.position };
            foreach (Vector3 w in waypoints)
            {
                if ((w - nodes[nodes.Count - 1]).sqrMagnitude > 1e-8f)
                {
                    nodes.Add(w);
                }
            }
            points.Add(nodes[0]);
            const int steps = 10;
            for (int i = 0; i < nodes.Count - 1; i++)
            {
                for (int k = 1; k <= steps; k++)
                {
                    float u = k / (float)steps;
                    points.Add(pathType == PathType.Linear ? nodes[i] + (nodes[i + 1] - nodes[i]) * u : CatmullRom(nodes, i, u));
                }
            }
            lengths.Add(0f);
            for (int i = 1; i < points.Count; i++)
            {
                total += (points[i] - points[i - 1]).magnitude;
                lengths.Add(total);
            }
        }

        private static Vector3 CatmullRom(List<Vector3> n, int i, float u)
        {
            Vector3 p0 = n[Math.Max(i - 1, 0)];
            Vector3 p1 = n[i];
            Vector3 p2 = n[i + 1];
            Vector3 p3 = n[Math.Min(i + 2, n.Count - 1)];
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        private Vector3 PointAt(float progress)
        {
            if (points.Count == 1 || total <= 0f)
            {
                return points[points.Count - 1];
            }
            float d = Mathf.Clamp(progress, 0f, 1f) * total;
            int i = 1;
            while (i < points.Count - 1 && lengths[i] < d)
            {
                i++;
            }
            float seg = lengths[i] - lengths[i - 1];
            float k = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
            return points[i - 1] + (points[i] - points[i - 1]) * k;
        }

        internal override void MakeFrom()
        {
        }

        internal override void Apply(float progress)
        {
            Vector3 p = PointAt(progress);
            if (lookAhead >= 0f)
            {
                Vector3 ahead = PointAt(progress + Math.Max(lookAhead, 0.0001f));
                Vector3 dir = ahead - p;
                if (progress >= 1f || dir.sqrMagnitude < 1e-10f)
                {
                    dir = p - PointAt(progress - Math.Max(lookAhead, 0.0001f));
                }
                if (dir.sqrMagnitude > 1e-10f)
                {
                    // In this stub only the Z angle is set, so the local x axis points along the
                    // path. DOTween's SetLookAt by default turns the transform's forward axis
                    // toward the look-ahead point.
                    transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
                }
            }
            transform.position = p;
        }

        internal override float Distance()
        {
            return total;
        }
    }
}
