// Stand-in for UniRate (app rating prompt plug-in): a singleton whose rating prompt goes to the console.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private static UniRate instance;

    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UniRate>();
            }
            if (instance == null)
            {
                var go = new GameObject("UniRate");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UniRate>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Only prints a line: no network check is made and no rating dialog appears.
    /// </summary>
    public void RateIfNetworkAvailable()
    {
        Console.WriteLine("[UniRate] asking the player to rate " + Application.identifier);
    }
}
