/*
 * Applies damage and healing to the SoldierController on the same object, found and cached on
 * first use. Damage is reduced by the soldier's armor, mirrored into the PVP side totals, then
 * subtracted and clamped at zero, which calls Dead. Area damage goes to DamageNeighbours around
 * the soldier's centerPoint on selfLayerMask.
 */
using UnityEngine;

/// <summary>
/// A soldier's health (SoldierController). While the soldier is immortal (Importal) hits do no
/// damage; in PVP the soldier's side pool loses what the soldier loses.
/// </summary>
public class SoldierHealth : HealthBase
{
    private SoldierController _soldier;

    private SoldierController soldier
    {
        get
        {
            if (_soldier == null) _soldier = GetComponent<SoldierController>();
            return _soldier;
        }
    }

    public override void ApplyDamage(float damage)
    {
        base.ApplyDamage(damage);
        // Dead or immortal soldiers return before armor, the PVP totals or hp change.
        if (soldier.isDead || soldier.isImportal) return;
        damage = ReduceByArmor(damage, soldier.armor);

        if (GameStatic.isPVPMode && soldier._pvpController != null && damage > 0)
        {
            // Caps the side-total loss at the remaining hp: with 20 hp left, 35 damage takes 20.
            float lost = Mathf.Min(damage, soldier.currentHp);
            if (soldier.isEnemy)
            {
                soldier._pvpController.MakeDamageEnemy(lost);
            }
            else
            {
                soldier._pvpController.MakeDamagePlayer(lost);
            }
        }

        // Subtracts first and then clamps, so a hit that brings hp to exactly 0 also kills.
        soldier.currentHp -= damage;
        if (soldier.currentHp <= 0)
        {
            soldier.currentHp = 0;
            soldier.Dead();
        }
    }

    public override void ApplyDamage(int id, float damage)
    {
        // The attacker id is not used for soldiers.
        ApplyDamage(damage);
    }

    public override void ApplyDamageToNeighbourOject(float damage, float radius)
    {
        base.ApplyDamageToNeighbourOject(damage, radius);
        DamageNeighbours(soldier.centerPoint, radius, soldier.selfLayerMask, gameObject.tag, null, damage);
    }

    public override void ApplyDamageToNeighbourOject(int id, float damage, float radius)
    {
        DamageNeighbours(soldier.centerPoint, radius, soldier.selfLayerMask, gameObject.tag, id, damage);
    }

    /// <summary>
    /// Heals up to max hp.
    /// </summary>
    public override void AdditionHealth(int health)
    {
        if (soldier.isDead || health <= 0) return;
        // With hp 80 and currentHp 75, a heal of 10 adds 5; a soldier already at full hp returns
        // early.
        float healed = Mathf.Min(health, soldier.hp - soldier.currentHp);
        if (healed <= 0) return;
        if (GameStatic.isPVPMode && soldier._pvpController != null)
        {
            if (soldier.isEnemy)
            {
                soldier._pvpController.healthCurrentEnemy += healed;
            }
            else
            {
                soldier._pvpController.healthCurrentPlayer += healed;
            }
        }

        soldier.currentHp += healed;
    }
}
