/*
 * Applies damage and healing to the PlayerController on the same object, found and cached on first
 * use. Damage is reduced by the hero's def, mirrored into the PVP side totals and subtracted, and
 * the hero dies at zero. Area damage goes to DamageNeighbours around the hero's centerPoint on
 * selfLayerMask.
 */
using UnityEngine;

/// <summary>
/// The hero's health. Every change goes through PlayerController.CurrentHp, which raises
/// HP_CHANGED; in PVP the hero's side pool loses what the hero loses.
/// </summary>
public class PlayerHealth : HealthBase
{
    private PlayerController _player;

    private PlayerController player
    {
        get
        {
            if (_player == null) _player = GetComponent<PlayerController>();
            return _player;
        }
    }

    public override void ApplyDamage(float damage)
    {
        base.ApplyDamage(damage);
        // Returns for a dead hero before armor, the regeneration timer or the PVP totals are
        // touched.
        if (player.isDead) return;
        damage = ReduceByArmor(damage, player.def);
        // A hit restarts the 5 s wait before regeneration.
        player.timeWaitAutoHP = 0;

        if (GameStatic.isPVPMode && player._pvpController != null && damage > 0)
        {
            // The side total loses at most the hp the hero still has: with 30 hp left, a 50-damage
            // hit takes 30.
            float lost = Mathf.Min(damage, player.CurrentHp);
            if (player.isEnemy)
            {
                player._pvpController.MakeDamageEnemy(lost);
            }
            else
            {
                player._pvpController.MakeDamagePlayer(lost);
            }
        }

        // Only a result strictly above zero survives; a hit that leaves exactly 0 sets hp to 0 and
        // calls Dead.
        if (player.CurrentHp - damage > 0)
        {
            player.CurrentHp -= damage;
        }
        else
        {
            player.CurrentHp = 0;
            player.Dead();
        }
    }

    public override void ApplyDamage(int id, float damage)
    {
        // The attacker id is not used for the hero.
        ApplyDamage(damage);
    }

    public override void ApplyDamageToNeighbourOject(float damage, float radius)
    {
        base.ApplyDamageToNeighbourOject(damage, radius);
        DamageNeighbours(player.centerPoint, radius, player.selfLayerMask, gameObject.tag, null, damage);
    }

    public override void ApplyDamageToNeighbourOject(int id, float damage, float radius)
    {
        DamageNeighbours(player.centerPoint, radius, player.selfLayerMask, gameObject.tag, id, damage);
    }

    /// <summary>
    /// Heals up to max hp.
    /// </summary>
    public override void AdditionHealth(int health)
    {
        if (player.isDead || health <= 0) return;
        // Caps the heal at the missing hp: with hp 100 and CurrentHp 90, a heal of 25 adds 10, and
        // the PVP total receives the same 10.
        float healed = Mathf.Min(health, player.hp - player.CurrentHp);
        if (healed <= 0) return;
        if (GameStatic.isPVPMode && player._pvpController != null)
        {
            if (player.isEnemy)
            {
                player._pvpController.healthCurrentEnemy += healed;
            }
            else
            {
                player._pvpController.healthCurrentPlayer += healed;
            }
        }

        player.CurrentHp += healed;
    }
}
