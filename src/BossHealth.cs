/*
 * Applies hits to a boss. Damage is reduced by armor and taken off the BossController's currentHp,
 * and a health bar canvas shows for half a second if it was hidden. A hit that brings hp to zero
 * or below calls Dead, empties the bar and raises the destroyed counters in GameStatic. The id
 * overload also credits a source counter chosen by id. The area overloads pass the damage on to
 * each IHealth found around the boss's centerPoint on its own layer mask and tag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BossHealth : HealthBase
{
    /// <summary>
    /// Set in Awake, and every method reads hp, armor and death state from it, so a BossController
    /// must sit on the same object.
    /// </summary>
    private BossController boss;
    public GameObject canvasHealth;
    public Image imgFill;

    private void Awake()
    {
        boss = GetComponent<BossController>();
    }

    public override void ApplyDamage(float damage)
    {
        base.ApplyDamage(damage);
        // Hits on a dead boss stop here, after the base call has already run.
        if (boss.isDead)
            return;
        // Armor scales damage by 100 / (100 + armor): 30 damage against 50 armor becomes 30 × 100
        // / 150 = 20, and zero armor leaves it unchanged.
        damage = damage * (100f / (100 + boss.armor));
        boss.currentHp -= damage;
        if (boss.currentHp > 0)
        {
            SetHealthBar(boss.currentHp, boss.hp);
        }
        else
        {
            boss.Dead();
            SetHealthBar(0, boss.hp);

            // TrackingDes
            GameStatic.TrackingEnemiesDestroyed++;
            GameStatic.TrackingEnemiesDailyDestroyed++;
        }
    }

    public override void ApplyDamage(int id, float damage)
    {
        if (boss.isDead)
            return;
        damage = damage * (100f / (100 + boss.armor));
        boss.currentHp -= damage;
        if (boss.currentHp > 0)
        {
            SetHealthBar(boss.currentHp, boss.hp);
        }
        else
        {
            // Only the listed ids credit one of the three source counters; any other id still
            // counts toward the two totals below.
            if (id == 61001 || id == 61002 || id == 61003 || id == 61004 || id == 61005
                || id == 62001 || id == 62002 || id == 62003 || id == 62004 || id == 62005
                || id == 63001 || id == 63002 || id == 63003 || id == 63004 || id == 63005)
            {
                GameStatic.TrackingEnemiesDestroyedBySoldier++;
            }
            else if (id == 7003)
            {
                GameStatic.TrackingEnemiesDestroyedByTower++;
            }
            else if(id == 90001 || id == 90002 || id == 90003 || id == 90004 || id == 90005 || id == 90006 || id == 90007)
            {
                GameStatic.TrackingEnemiesDestroyedByHero++;
            }
            GameStatic.TrackingEnemiesDestroyed++;
            GameStatic.TrackingEnemiesDailyDestroyed++;

            boss.Dead();
            SetHealthBar(0, boss.hp);
        }
    }

    public override void ApplyDamageToNeighbourOject(float damage, float radius)
    {
        base.ApplyDamageToNeighbourOject(damage, radius);
        // Each matching collider is hit separately, so an object with several colliders in range
        // takes the damage once per collider.
        Collider2D[] cols = Physics2D.OverlapCircleAll(boss.centerPoint, radius, boss.selfLayerMask);
        foreach (Collider2D col in cols)
        {
            if (col.gameObject.CompareTag(boss.selfTag))
            {
                if (col.gameObject.GetComponent<IHealth>() != null)
                {
                    col.gameObject.GetComponent<IHealth>().ApplyDamage(damage);
                }
            }
        }
    }

    public override void ApplyDamageToNeighbourOject(int id, float damage, float radius)
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(boss.centerPoint, radius, boss.selfLayerMask);
        foreach (Collider2D col in cols)
        {
            if (col.gameObject.CompareTag(boss.selfTag))
            {
                if (col.gameObject.GetComponent<IHealth>() != null)
                {
                    col.gameObject.GetComponent<IHealth>().ApplyDamage(id, damage);
                }
            }
        }
    }

    public void Active()
    {
        canvasHealth.SetActive(true);
    }

    public void DeActive()
    {
        canvasHealth.SetActive(false);
    }

    void SetHealthBar(float current, float total)
    {
        // The fill is a plain ratio, e.g. 150 of 600 hp gives 0.25.
        imgFill.fillAmount = current / total;
        // Only a hidden bar is shown and scheduled to hide 0.5 s later. Hits while it is visible
        // update the fill but do not push the hide back. Invoke finds DeActive by its string name,
        // so renaming that method breaks the hide.
        if (!canvasHealth.activeSelf)
        {
            Active();
            CancelInvoke("DeActive");
            Invoke("DeActive", .5f);
        }
    }
}
