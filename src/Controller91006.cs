using UnityEngine;

/// <summary>
/// The summon of hero 90006's skill 4. Every atkSpeed seconds it hits the closest IHealth within
/// range on targetLayerMask (the prefab's mask outside PvP) for damage; it vanishes after timeLife
/// or when the battle has a result.
/// </summary>
public class Controller91006 : MonoBehaviour, IReusable
{
    public LayerMask targetLayerMask;
    [SerializeField] private float damage = 30f;
    [SerializeField] private float atkSpeed = 1f;
    [SerializeField] private float range = 1.5f;
    [SerializeField] private float timeLife = 15f;
    private float timeAlive;
    private float timeAtk;

    private void OnEnable()
    {
        OnObjectReuse();
    }

    public void OnObjectReuse()
    {
        timeAlive = 0;
        timeAtk = 0;
    }

    private void Update()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive >= timeLife || GameStatic.IsWinOrLose != -1)
        {
            Destroy();
            return;
        }

        timeAtk += Time.deltaTime;
        if (timeAtk < atkSpeed)
            return;
        timeAtk = 0;

        IHealth closest = null;
        float closestDistance = range;
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, range, targetLayerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            IHealth health = hits[i].gameObject.GetComponent<IHealth>();
            float distance = Vector2.Distance(transform.position, hits[i].transform.position);
            if (health != null && distance <= closestDistance)
            {
                closest = health;
                closestDistance = distance;
            }
        }
        if (closest != null)
            closest.ApplyDamage(damage);
    }

    public void Destroy()
    {
        gameObject.SetActive(false);
    }
}
