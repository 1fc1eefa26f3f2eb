using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools copies of prefabs: a reused copy is an inactive one (or a new one when all are in use),
/// placed, activated and told through IReusable.OnObjectReuse.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    private readonly Dictionary<GameObject, Transform> parents = new Dictionary<GameObject, Transform>();

    private void Awake()
    {
        instance = this;
    }

    public void CreatePool(GameObject prefab, int poolSize)
    {
        CreatePool(prefab, poolSize, null);
    }

    /// <summary>
    /// Makes sure the pool holds at least poolSize copies, inactive, under parent.
    /// </summary>
    public void CreatePool(GameObject prefab, int poolSize, Transform parent)
    {
        if (prefab == null) return;
        List<GameObject> pool = GetPool(prefab);
        if (parent != null)
        {
            parents[prefab] = parent;
        }

        while (pool.Count < poolSize)
        {
            pool.Add(CreateCopy(prefab));
        }
    }

    public GameObject ReuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return null;
        List<GameObject> pool = GetPool(prefab);
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = CreateCopy(prefab);
            pool.Add(obj);
        }

        obj.transform.parent = parents[prefab];
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);

        foreach (IReusable reusable in obj.GetComponents<IReusable>())
        {
            reusable.OnObjectReuse();
        }

        return obj;
    }

    private List<GameObject> GetPool(GameObject prefab)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
            parents[prefab] = null;
        }

        // Copies destroyed with their parent (or by hand) leave the pool.
        pool.RemoveAll(o => o == null);
        return pool;
    }

    private GameObject CreateCopy(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.SetActive(false);
        obj.transform.parent = parents[prefab];
        return obj;
    }
}
