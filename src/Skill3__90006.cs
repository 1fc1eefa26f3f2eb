using System.Collections;
using UnityEngine;

/// <summary>
/// Skill 2 of hero 90006 spawns six of these around the hero: each hits every IHealth within
/// radius on targetLayerMask (the prefab's mask outside PvP) once, for damage credited to id.
/// </summary>
public class Skill3__90006 : MonoBehaviour, IReusable
{
    public LayerMask targetLayerMask;
    [HideInInspector] public int id;
    [HideInInspector] public float damage;
    [HideInInspector] public PlayerController _player;
    [SerializeField] private float radius = 0.5f;
    [SerializeField] private float timeHit = 0.2f;
    [SerializeField] private float timeLife = 1f;
    private Coroutine ctPlay;

    private void OnEnable()
    {
        OnObjectReuse();
    }

    /// <summary>
    /// The spawner sets the fields after ReuseObject returns, so the hit waits timeHit first.
    /// </summary>
    public void OnObjectReuse()
    {
        if (ctPlay != null)
            StopCoroutine(ctPlay);
        ctPlay = StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(timeHit);
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, radius, targetLayerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            IHealth health = hits[i].gameObject.GetComponent<IHealth>();
            if (health != null)
                health.ApplyDamage(id, damage);
        }
        yield return new WaitForSeconds(timeLife - timeHit);
        Destroy();
    }

    public void Destroy()
    {
        ctPlay = null;
        gameObject.SetActive(false);
    }
}
