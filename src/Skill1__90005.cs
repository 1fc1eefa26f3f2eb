using System.Collections;
using UnityEngine;

/// <summary>
/// Skill 1 of hero 90005: spawned on the target, it hits every IHealth within radius on
/// targetLayerMask once, for damage credited to id, then vanishes.
/// </summary>
public class Skill1__90005 : MonoBehaviour, IReusable
{
    public LayerMask targetLayerMask;
    [HideInInspector] public int id;
    [HideInInspector] public float damage;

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
                Hit(health);
        }
        yield return new WaitForSeconds(timeLife - timeHit);
        Destroy();
    }

    protected virtual void Hit(IHealth health)
    {
        health.ApplyDamage(id, damage);
    }

    public void Destroy()
    {
        ctPlay = null;
        gameObject.SetActive(false);
    }
}
