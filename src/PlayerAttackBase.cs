using UnityEngine;

/// <summary>
/// Base of a hero skin's attack script: finds its PlayerController; the attacks and skills are
/// the skin's own (the base bodies do nothing, subclasses call them first).
/// </summary>
public class PlayerAttackBase : MonoBehaviour, IAttack
{
    private PlayerController _player;

    protected PlayerController player
    {
        get
        {
            if (_player == null) _player = GetComponent<PlayerController>();
            return _player;
        }
    }

    public virtual void Start()
    {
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
