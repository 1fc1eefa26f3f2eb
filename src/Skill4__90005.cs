using DG.Tweening;
using UnityEngine;

/// <summary>
/// Skill 4 of hero 90005: DoMove flies the effect to toPosition at speed; on landing every target
/// within radius on targetLayerMask is stunned for timeStun and takes damage credited to id.
/// </summary>
public class Skill4__90005 : MonoBehaviour, IReusable
{
    public LayerMask targetLayerMask;
    [HideInInspector] public int id;
    [HideInInspector] public float damage;
    [HideInInspector] public float timeStun;
    [HideInInspector] public PlayerController player;
    [HideInInspector] public Vector3 toPosition;
    [SerializeField] private float speed = 8f;
    [SerializeField] private float radius = 0.4f;
    [SerializeField] private float timeLife = 0.5f;

    public void OnObjectReuse()
    {
    }

    public void DoMove()
    {
        transform.DOMove(toPosition, speed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
        {
            Hit();
            StartCoroutine(CoroutineUtils.WaitSeconds(timeLife, () => { Destroy(); }));
        });
    }

    void Hit()
    {
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, radius, targetLayerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            IEffect effect = hits[i].gameObject.GetComponent<IEffect>();
            if (effect != null)
                effect.Stun(timeStun);
            IHealth health = hits[i].gameObject.GetComponent<IHealth>();
            if (health != null)
                health.ApplyDamage(id, damage);
        }
    }

    public void Destroy()
    {
        gameObject.SetActive(false);
    }
}
