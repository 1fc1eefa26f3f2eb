using UnityEngine;

/// <summary>
/// Base of a soldier's attack script: finds its SoldierController; each soldier type overrides
/// the attacks it has.
/// </summary>
public class SoldierAttackBase : MonoBehaviour, IAttack
{
    private SoldierController _soldier;

    protected SoldierController soldier
    {
        get
        {
            if (_soldier == null) _soldier = GetComponent<SoldierController>();
            return _soldier;
        }
    }

    public virtual void Attack1()
    {
    }

    public virtual void Attack2()
    {
    }

    public virtual void Attack3()
    {
    }

    public virtual void Skill1()
    {
    }

    public virtual void Skill2()
    {
    }

    public virtual void Skill3()
    {
    }

    public virtual void Skill4()
    {
    }
}
