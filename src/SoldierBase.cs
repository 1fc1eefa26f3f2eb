using System;
using UnityEngine;

/// <summary>
/// Base of the hero (PlayerController) and the soldiers (SoldierController): the shared state,
/// the looked-up behaviour interfaces and the effects every unit can receive.
/// </summary>
public abstract class SoldierBase : MonoBehaviour, IEffect, IReusable
{
    [HideInInspector] public Transform selfTransform;
    [HideInInspector] public IHealth iHealth;
    [HideInInspector] public IEffect iEffect;
    protected IAttack iAttack;
    protected IDeath iDeath;
    protected IReusable iReusable;
    protected GameManager gameManager;

    public bool isDead;
    public bool isTower;
    public bool isUnit;
    public bool isReflect;
    public bool isLifeSteal;
    [HideInInspector] public bool isImportal;
    protected bool isRecoverHp;
    protected bool isRope;
    protected bool isHypnotize;
    protected float useableHeight;
    protected float useableWidth;

    public abstract event Action OnKilled;

    public abstract Vector2 centerPoint { get; }

    public virtual void OnObjectReuse()
    {
    }

    /// <summary>
    /// Returns the unit to its pool: it is deactivated, not destroyed.
    /// </summary>
    public void Destroy()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the damage back to the attacker.
    /// </summary>
    public virtual void ReflectDamage(GameObject attacker, float damage)
    {
        if (attacker == null) return;
        IHealth health = attacker.GetComponent<IHealth>();
        if (health != null)
        {
            health.ApplyDamage(damage);
        }
    }

    public abstract void PushAndStun(float time, bool isDir);

    public abstract void PushAndSlow(bool isDir);

    public abstract void Stun(float time);

    public abstract void Slow();

    public abstract void SpeedUp();

    public abstract void BuffDragon(float time);

    public abstract void Wrath();

    public abstract void RecoverHp();

    public abstract void RecoverHp(float time, float rate, int hpPerTick);

    public abstract void ArmorBreaking(float time);

    public abstract void Silent(float time);

    public abstract void Lock(float time);

    public abstract void LifeSteal();

    public abstract void Poison(float health);

    public abstract void Rope(float time, float damagePer, GameObject effect);

    public virtual void Hypnotize()
    {
    }

    public virtual void Mist(int armorBonus, float time)
    {
    }

    public virtual void Importal(float time)
    {
    }
}
