using UnityEngine;

/// <summary>
/// Hero 90001's attacks: melee hits on the current target. Its ghost shows where the hero
/// reflects damage (PlayerController.ReflectDamage).
/// </summary>
public class Attack90001 : PlayerAttackBase
{
    public GameObject ghostPrefab;

    public override void Start()
    {
        base.Start();
        PoolManager.instance.CreatePool(ghostPrefab, 3);
    }

    public override void Attack1()
    {
        Hit(false);
    }

    public override void Attack2()
    {
        Hit(true);
    }

    /// <summary>
    /// A roll from atkMin to atkMax on the target (or splashed around it), if still in range.
    /// </summary>
    private void Hit(bool splash)
    {
        if (!player.target || !player.RaycastChecking()) return;
        IHealth health = GameStatic.isPVPMode
            ? (player._soldierBase ? player._soldierBase.iHealth : null)
            : (player.monsterBase ? player.monsterBase.iHealth : null);
        if (health == null) return;
        SoundManager.Play("MeleeAttackSFX");
        float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
        if (splash)
        {
            health.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.15f);
        }
        else
        {
            health.ApplyDamage((int)player.selfID, damage);
        }

        if (player.isLifeSteal)
        {
            player.iHealth.AdditionHealth(Mathf.RoundToInt(damage / 4f));
        }
    }
}
