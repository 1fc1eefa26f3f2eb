/*
 * Runs the melee attacks and four skills of a character that can switch into a wolf form. Start
 * picks a target layer mask from player.isEnemy and fills object pools for the three skill
 * prefabs. Attack1 and Attack2 roll damage from the player's attack range and apply it to
 * _soldierBase in PVP or to monsterBase otherwise, with optional life steal. In wolf form, Attack1
 * also hits neighbours instead of one target. Skill4 raises attack and speed, heals to full, and
 * puts the stats back after 20 seconds. AnimationTransition is the only method that flips the wolf
 * flag and the animator layer.
 */
using System;
using UnityEngine;

public class Attack90004 : PlayerAttackBase
{
    [SerializeField]
    LayerMask targetLayerMask;

    [SerializeField]
    GameObject skill1Prefab;

    [SerializeField]
    GameObject skill2Prefab;
    
    [SerializeField]
    GameObject skill3Prefab;

    /// <summary>
    /// When true, Attack1 damages neighbours and animator layer 1 has weight 1; only
    /// AnimationTransition changes it.
    /// </summary>
    bool isWolf;

    public override void Start()
    {
        
        // The shift turns the layer index into a one-layer mask. Only Skill3 uses this field;
        // Skill1 uses player.targetLayerMask.
        if (player.isEnemy)
        {
            targetLayerMask = 1 << LayerMask.NameToLayer("Monster_Layer");
        }
        else
        {
            targetLayerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");
        }
        PoolManager.instance.CreatePool(skill1Prefab, 2);
        PoolManager.instance.CreatePool(skill2Prefab, 5);
        PoolManager.instance.CreatePool(skill3Prefab, 10);
    }

    public override void Attack1()
    {
        if (GameStatic.isPVPMode)
        {
            Debug.Log(" ray " + player.RaycastChecking());
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                // With int arguments, Random.Range leaves out the maximum; for example, atkMin 10
                // and atkMax 20 roll 10 to 19 before the 1.1 multiplier.
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                if (!isWolf)
                    player._soldierBase.iHealth.ApplyDamage((int)player.selfID, damage * 1.1f);
                else
                    player._soldierBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage * 1.1f, 0.15f);
                // Life steal heals a quarter of the roll before the 1.1 multiplier. For example, a
                // roll of 18 gives 4.5, and Mathf.RoundToInt rounds that to the even 4.
                if (player.isLifeSteal)
                    player.iHealth.AdditionHealth(Mathf.RoundToInt(damage / 4f));
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                if (!isWolf)
                    player.monsterBase.iHealth.ApplyDamage((int)player.selfID, damage * 1.1f);
                else
                    player.monsterBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage * 1.1f, 0.15f);
                if (player.isLifeSteal)
                    player.iHealth.AdditionHealth(Mathf.RoundToInt(damage / 4f));
            }
        }

    }

    public override void Attack2()
    {
        if (GameStatic.isPVPMode)
        {
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                // Attack2 always hits neighbours, with no 1.1 multiplier, and life steal takes a
                // third of the roll instead of a quarter.
                player._soldierBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.15f);
                if (player.isLifeSteal)
                    player.iHealth.AdditionHealth(Mathf.RoundToInt(damage / 3f));
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player.monsterBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.15f);
                if (player.isLifeSteal)
                    player.iHealth.AdditionHealth(Mathf.RoundToInt(damage / 3f));
            }
        }
    }

    public override void Skill1()
    {
        SoundManager.Play("90004Skill1SFX");
        // isFacing true means facing left, so the rays go in -x; the effect is mirrored through
        // its x scale.
        Vector2 direction = !player.isFacing ? Vector2.right : -Vector2.right;
        var effectSkin = PoolManager.instance.ReuseObject(skill1Prefab, player.selfTransform.position, Quaternion.identity);
        effectSkin.transform.localScale = new Vector3(direction.x, 1, 1);
        for (int i = 0; i < 3; i++)
        {
            // Three rays stacked upward, verticalDistanceBetweenRays apart. A collider crossed by
            // several rays is stunned and damaged once for each ray.
            Vector2 raycastOrigin = new Vector2(player.selfTransform.position.x, player.selfTransform.position.y + i * player.verticalDistanceBetweenRays);

            RaycastHit2D[] hits = Physics2D.RaycastAll(raycastOrigin, direction, 3f, player.targetLayerMask);

            foreach (RaycastHit2D hit in hits)
            {
                if (hit)
                {
                    // Targets tagged CampB are skipped; any other hit is expected to have both
                    // IEffect and IHealth.
                    if (!hit.collider.CompareTag("CampB"))
                    {
                        hit.collider.gameObject.GetComponent<IEffect>().Stun(2f);
                        hit.collider.gameObject.GetComponent<IHealth>().ApplyDamage((int)player.selfID, player.atk);
                    }
                }
            }
        }

    }

    public override void Skill2()
    {
        SoundManager.Play("90004Skill2SFX");
        // j walks vertical offsets from -0.6 to 2.7 in steps of 0.3, and i counts down, so the
        // loop stops after two valid positions. If fewer points are valid, fewer soldiers spawn.
        for (int i = 2, j = -2; j < 10 && i > 0; j++)
        {
            // The x offset is +0.1 when isFacing is true, which is the opposite sign from the ray
            // direction in Skill1.
            Vector3 spawnPos = player.selfTransform.position + new Vector3(0.1f * (player.isFacing ? 1 : -1), j * 0.3f, 0);
            if (player.navAgent.map.PointIsValid(spawnPos))
            {
                GameManager.Instance.PoolSpawnSoldier(skill2Prefab, spawnPos, Quaternion.identity, player);
                i--;
            }
        }
    }

    public override void Skill3()
    {
        SoundManager.Play("90004Skill3SFX");
        // Uses the mask set in Start, with radius 3 around centerPivot.
        Collider2D[] hits = Physics2D.OverlapCircleAll(player.centerPivot.position, 3, targetLayerMask);
        foreach (Collider2D hit in hits)
        {
            // In PVP the ally tag depends on player.isEnemy ("Monster" or "Soldier"). Outside PVP
            // only non-tower "Soldier" objects get life steal. The player always gets it after the
            // loop.
            if (GameStatic.isPVPMode)
            {
                if (player.isEnemy)
                {
                    if (hit.gameObject.CompareTag("Monster"))
                    {
                        SoldierBase soldierBase = hit.gameObject.GetComponent<SoldierBase>();
                        if (soldierBase != null)
                            soldierBase.iEffect.LifeSteal();
                    }
                }
                else 
                {
                    if (hit.gameObject.CompareTag("Soldier"))
                    {
                        SoldierBase soldierBase = hit.gameObject.GetComponent<SoldierBase>();

                        if (soldierBase != null)
                            soldierBase.iEffect.LifeSteal();
                    }
                }
            }
            else 
            {
                if (hit.gameObject.CompareTag("Soldier"))
                {
                    SoldierBase soldierBase = hit.gameObject.GetComponent<SoldierBase>();
                    if (soldierBase != null && !soldierBase.isTower)
                        soldierBase.iEffect.LifeSteal();
                }
            }
        }
        player.iEffect.LifeSteal();

    }

    public override void Skill4()
    {
        SoundManager.Play("90004Skill4SFX");
        // Saves the stats before the buff so the callback can restore them.
        int atk = player.atk, atkMin = player.atkMin, atkMax = player.atkMax; float moveSpeed = player.moveSpeed;
        // Each attack stat rises by 35%, rounded; for example, atk 40 gains 14 and becomes 54.
        // moveSpeed rises by 30% without rounding.
        player.atk += Mathf.RoundToInt((player.atk * 35 / 100f));
        player.atkMin += Mathf.RoundToInt((player.atkMin * 35 / 100f));
        player.atkMax += Mathf.RoundToInt((player.atkMax * 35 / 100f));
        player.moveSpeed += player.moveSpeed * 30 / 100f;
        player.atkRange = 0.5f;
        // Heals by the missing amount, hp minus CurrentHp, which brings health to full.
        player.iHealth.AdditionHealth((int)(player.hp - player.CurrentHp));
        player.GetComponent<PlayerHealth>().ApplyDamage(0);

        // After 20 seconds, the wolf trigger is fired and atk, atkMin, atkMax and move speed go back
        // to their values from before the form. Range goes back to 0.35.
        StartCoroutine(CoroutineUtils.WaitSeconds(20, () =>
        {
            player.animator.SetTrigger("skill4_wolf");
            // The saved values are written back outright, so any other change to these stats
            // during the 20 seconds is overwritten.
            player.atk = atk;
            player.atkMin = atkMin;
            player.atkMax = atkMax;
            player.moveSpeed = moveSpeed;
            player.atkRange = 0.35f;

        }));


    }

 
    /// <summary>
    /// Toggles wolf form by flipping isWolf and setting animator layer 1 weight to 1 or 0 to match.
    /// </summary>
    public void AnimationTransition()
    {
        if (!isWolf)
        {
            isWolf = true;
            player.animator.SetLayerWeight(1, 1f);
        }
        else
        {
            isWolf = false;
            player.animator.SetLayerWeight(1, 0f);
        }
    }
}
