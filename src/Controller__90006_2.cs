using UnityEngine;

/// <summary>
/// Skill 3 of hero 90006, instantiated on the hero: it flies at its target, following it while it
/// moves, and on arrival hits every IHealth within radius on targetLayerMask (the prefab's mask
/// outside PvP) for damage credited to the owner's id, then destroys itself. Without a target it
/// strikes where it stands.
/// </summary>
public class Controller__90006_2 : MonoBehaviour
{
    public LayerMask targetLayerMask;
    [SerializeField] private float speed = 5f;
    [SerializeField] private float radius = 0.5f;
    private GameObject owner;
    private GameObject target;
    private float damage;
    private int id;
    private bool isFlying;

    public void Initialize(GameObject owner, GameObject target, float damage)
    {
        this.owner = owner;
        this.target = target;
        this.damage = damage;
        PlayerController player = owner != null ? owner.GetComponent<PlayerController>() : null;
        id = player != null ? (int)player.selfID : 0;
        isFlying = true;
    }

    private void Update()
    {
        if (!isFlying)
            return;

        Vector3 position = transform.position;
        Vector3 end = target != null && target.activeSelf ? target.transform.position : position;
        float distance = Vector3.Distance(position, end);
        float step = speed * Time.deltaTime;
        if (step < distance)
        {
            transform.position = position + (end - position) * (step / distance);
            return;
        }

        transform.position = end;
        isFlying = false;
        Collider2D[] hits = Physics2D.OverlapCircleAll(end, radius, targetLayerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].gameObject == owner)
                continue;
            IHealth health = hits[i].gameObject.GetComponent<IHealth>();
            if (health != null)
                health.ApplyDamage(id, damage);
        }
        Destroy(gameObject);
    }
}
