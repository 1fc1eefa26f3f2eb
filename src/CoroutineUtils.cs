using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    public static IEnumerator WaitSeconds(float time, Action onComplete)
    {
        yield return new WaitForSeconds(time);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Calls onUpdate once a frame with the value eased linearly from from to to over time
    /// seconds, the last call with to itself, then onComplete.
    /// </summary>
    public static IEnumerator Lerp(float time, float from, float to, Action<float> onUpdate, Action onComplete)
    {
        float elapsed = 0f;
        while (elapsed < time)
        {
            onUpdate(Mathf.Lerp(from, to, elapsed / time));
            yield return null;
            elapsed += Time.deltaTime;
        }
        onUpdate(to);
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Calls onBlink every rate seconds for time seconds, alternating true and false (starting
    /// with true), then onComplete. Example: time 3, rate 0.5 gives six calls.
    /// </summary>
    public static IEnumerator Blink(float time, float rate, Action<bool> onBlink, Action onComplete)
    {
        bool on = true;
        for (float elapsed = 0f; elapsed < time; elapsed += rate)
        {
            onBlink(on);
            on = !on;
            yield return new WaitForSeconds(rate);
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
