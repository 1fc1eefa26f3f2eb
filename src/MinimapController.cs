/*
 * Keeps a list of marked objects without duplicates, pruning destroyed ones on every add and
 * remove.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects marked on the battle minimap.
/// </summary>
public class MinimapController : MonoBehaviour
{
    public List<GameObject> objects = new List<GameObject>();

    public void AddObjectAToMap(GameObject obj)
    {
        // Destroyed objects compare equal to null in Unity, so stale entries are dropped before
        // the duplicate check.
        objects.RemoveAll(o => o == null);
        if (obj != null && !objects.Contains(obj))
        {
            objects.Add(obj);
        }
    }

    public void RemoveObjectInMap(GameObject obj)
    {
        objects.Remove(obj);
        objects.RemoveAll(o => o == null);
    }
}
