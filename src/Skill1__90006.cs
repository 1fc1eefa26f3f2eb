using System.Collections;
using UnityEngine;

/// <summary>
/// Skill 1 of hero 90006: spawned just above the hero, it hits every IHealth within radius on the
/// hero's targetLayerMask for damage, credited to the hero's id, every timeTick until timeLife ends.
/// </summary>
public class Skill1__90006 : MonoBehaviour, IReusable
{
    [HideInInspector] public float damage;
    [HideInInspector] public PlayerController _player;
    [SerializeField] private float radius = 0.75f;
    [SerializeField] private float timeTick = 0.5f;
    [SerializeField] private float timeLife = 3f;
    private Coroutine ctPlay;

    private void OnEnable()
    {
        OnObjectReuse();
    }

    public void OnObjectReuse()
    {
        if (ctPlay != null)
            StopCoroutine(ctPlay);
        ctPlay = StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        // The first tick comes after timeTick, once the spawner has set damage and _player.
        for (float time = timeTick; time <= timeLife; time += timeTick)
        {
            yield return new WaitForSeconds(timeTick);
            if (_player == null)
                continue;
            Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, radius, _player.targetLayerMask);
            for (int i = 0; i < hits.Length; i++)
            {
                IHealth health = hits[i].gameObject.GetComponent<IHealth>();
                if (health != null)
                    health.ApplyDamage((int)_player.selfID, damage);
            }
        }
        Destroy();
    }

    public void Destroy()
    {
        ctPlay = null;
        gameObject.SetActive(false);
    }
}
