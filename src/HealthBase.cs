using UnityEngine;

/// <summary>
/// Base of a unit's health. The two untyped hooks run first in every override (BossHealth calls
/// them before its dead check); the id overloads are each unit's own.
/// </summary>
public abstract class HealthBase : MonoBehaviour, IHealth
{
    public virtual void ApplyDamage(float damage)
    {
    }

    public abstract void ApplyDamage(int id, float damage);

    public virtual void ApplyDamageToNeighbourOject(float damage, float radius)
    {
    }

    public abstract void ApplyDamageToNeighbourOject(int id, float damage, float radius);

    public virtual void AdditionHealth(int health)
    {
    }

    /// <summary>
    /// Armour scales damage by 100/(100+armor), as BossHealth does.
    /// </summary>
    protected static float ReduceByArmor(float damage, float armor)
    {
        return damage * (100f / (100 + armor));
    }

    /// <summary>
    /// Every collider within radius of center that is on layerMask and tagged tag, this unit
    /// included, takes the damage (with the attacker id when id is not null).
    /// </summary>
    protected static void DamageNeighbours(Vector2 center, float radius, int layerMask, string tag, int? id, float damage)
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(center, radius, layerMask);
        foreach (Collider2D col in cols)
        {
            if (col.gameObject.CompareTag(tag))
            {
                IHealth health = col.gameObject.GetComponent<IHealth>();
                if (health != null)
                {
                    if (id.HasValue)
                    {
                        health.ApplyDamage(id.Value, damage);
                    }
                    else
                    {
                        health.ApplyDamage(damage);
                    }
                }
            }
        }
    }
}
