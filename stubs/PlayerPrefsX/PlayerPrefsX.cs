// Stand-in for PlayerPrefsX (ArrayPrefs2 helper): int and string arrays kept as one string in PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
    // Ints are joined with commas.
    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
        return true;
    }

    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(s))
        {
            return new int[0];
        }
        return Array.ConvertAll(s.Split(','), int.Parse);
    }

    // Strings are stored length-prefixed ("3:abc2:de") so any character may appear in them.
    public static bool SetStringArray(string key, string[] stringArray)
    {
        var sb = new StringBuilder();
        foreach (string item in stringArray)
        {
            string s = item ?? string.Empty;
            sb.Append(s.Length).Append(':').Append(s);
        }
        PlayerPrefs.SetString(key, sb.ToString());
        return true;
    }

    public static string[] GetStringArray(string key)
    {
        string s = PlayerPrefs.GetString(key);
        var items = new System.Collections.Generic.List<string>();
        int i = 0;
        while (!string.IsNullOrEmpty(s) && i < s.Length)
        {
            int colon = s.IndexOf(':', i);
            int length = int.Parse(s.Substring(i, colon - i));
            items.Add(s.Substring(colon + 1, length));
            i = colon + 1 + length;
        }
        return items.ToArray();
    }
}
