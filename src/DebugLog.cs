/*
 * Passes error messages straight to Unity's Debug.LogError.
 */
using UnityEngine;

public static class DebugLog
{
    public static void Error(string message)
    {
        Debug.LogError(message);
    }
}
