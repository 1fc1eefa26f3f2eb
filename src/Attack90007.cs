/*
 * Runs the melee attacks and four skills of a character with a 30-second dragon form. Each
 * override calls its base method first. AnimationTransition toggles isDragon and animator layer 1,
 * and fires events that block or unblock skills. While isDragon is true, Attack3 hits every target
 * on the facing side within a widened range. Skill4 enters the form by making range four times
 * larger and silencing the player for 30 seconds, then afterwards fires "dead_1" and shrinks the
 * range again.
 */
using System;
using UnityEngine;

public class Attack90007 : PlayerAttackBase
{
    [SerializeField]
    GameObject skill1Prefab;

    [SerializeField]
    GameObject skill3Prefab;

    /// <summary>
    /// Skill3 reads player.selfLayerMask, not this field.
    /// </summary>
    [SerializeField]
    LayerMask selfLayerMask;

    [HideInInspector]
    public bool isDragon = false;

    public override void Start()
    {
        base.Start();
        PoolManager.instance.CreatePool(skill1Prefab, 3);
        PoolManager.instance.CreatePool(skill3Prefab, 3, player.selfTransform);
    }

    public override void Attack1()
    {
        base.Attack1();
        if (GameStatic.isPVPMode)
        {
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                // Attack1 hits the target and its neighbours, while Attack2 hits the single
                // target.
                player._soldierBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.15f);
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player.monsterBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.15f);
            }
        }

    }

    public override void Attack2()
    {
        base.Attack2();
        if (GameStatic.isPVPMode)
        {
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player._soldierBase.iHealth.ApplyDamage((int)player.selfID, damage);
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                SoundManager.Play("MeleeAttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player.monsterBase.iHealth.ApplyDamage((int)player.selfID, damage);
            }
        }

    }

    public override void Attack3()
    {
        base.Attack3();
        // Attack3 does nothing outside dragon form.
        if (isDragon)
        {
            SoundManager.Play("90007AttackSFXDragon");
            Vector2 direction = !player.isFacing ? Vector2.right : -Vector2.right;
            // The radius is 1.1 times atkRange. In dragon form atkRange is four times larger, so a
            // base range of 0.5 gives 2.0 and a radius of 2.2.
            Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, player.atkRange * 1.1f, player.targetLayerMask);
            for (int i = 0; i < hits.Length; i++)
            {
                // Drops hits behind the player on the facing side; a hit at exactly the player's x
                // is kept.
                if (direction == Vector2.right && hits[i].gameObject.transform.position.x < transform.position.x)
                    continue;
                if (direction == -Vector2.right && hits[i].gameObject.transform.position.x > transform.position.x)
                    continue;
                hits[i].gameObject.GetComponent<IHealth>().ApplyDamage((int)player.selfID, player.atkMax);
            }

        }

    }

    public override void Skill1()
    {
        base.Skill1();
        var effectSkin = PoolManager.instance.ReuseObject(skill1Prefab, player.selfTransform.position, Quaternion.identity);
        Skill1__90007 controller = effectSkin.GetComponent<Skill1__90007>();
        if (GameStatic.isPVPMode)
        {
            // The mask is set only in PVP; otherwise the prefab's own mask stays.
            controller.targetLayerMask = player.targetLayerMask;
        }
        controller.damage = player.atkMax * 1.5f;
    }

    public override void Skill2()
    {
        base.Skill2();
        if (player.target)
        {
            SoundManager.Play("90007Skill2SFX");
            Vector2 direction = !player.isFacing ? Vector2.right : -Vector2.right;
            for (int i = 0; i < 3; i++)
            {
                Vector2 raycastOrigin = new Vector2(player.selfTransform.position.x, player.selfTransform.position.y + i * player.verticalDistanceBetweenRays);
                // Three rays of length 2 forward. Each collider takes 2 times atkMax for every ray
                // that crosses it.
                RaycastHit2D[] hits = Physics2D.RaycastAll(raycastOrigin, direction, 2f, player.targetLayerMask);

                foreach (RaycastHit2D hit in hits)
                {
                    if (hit)
                    {
                        // In PVP a hit needs a SoldierBase; otherwise it needs a MonsterBase that
                        // is not a tower.
                        if (GameStatic.isPVPMode)
                        {
                            if (hit.collider.gameObject.GetComponent<SoldierBase>() != null)
                                hit.collider.gameObject.GetComponent<IHealth>().ApplyDamage((int)player.selfID, (player.atkMax * 2));
                        }
                        else
                        {
                            if (hit.collider.gameObject.GetComponent<MonsterBase>() != null && !hit.collider.gameObject.GetComponent<MonsterBase>().isTower)
                                hit.collider.gameObject.GetComponent<IHealth>().ApplyDamage((int)player.selfID, (player.atkMax * 2));
                        }
                    }
                }
            }
        }
    }

    public override void Skill3()
    {
        base.Skill3();
        SoundManager.Play("90007Skill3SFX");
        PoolManager.instance.ReuseObject(skill3Prefab, player.selfTransform.position, Quaternion.identity);
        // Looks for allies within lookRange on player.selfLayerMask and gives each non-tower
        // SoldierBase a 20-second BuffDragon.
        Collider2D[] hits = Physics2D.OverlapCircleAll((Vector2)player.centerPivot.position, player.lookRange, player.selfLayerMask);
        foreach (Collider2D hit in hits)
        {
            if (hit && hit.gameObject.GetComponent<SoldierBase>() != null && !hit.gameObject.GetComponent<SoldierBase>().isTower)
                hit.gameObject.GetComponent<IEffect>().BuffDragon(20f);
        }
    }

    public override void Skill4()
    {
        base.Skill4();
        SoundManager.Play("90007Skill4SFX");
        // AnimationTransition only toggles, so calling it while in dragon form leaves the form,
        // yet atkRange is still multiplied by 4.
        AnimationTransition();
        player.atkRange *= 4;
        player.Silent(30f);
        StartCoroutine(CoroutineUtils.WaitSeconds(30, () =>
        {
            // Dividing by 4 restores the range only if nothing else changed it. For example, 0.5
            // becomes 2 and then 0.5 again. isDragon is not changed here.
            player.animator.SetTrigger("dead_1");
            player.atkRange /= 4;
        }));
    }

    public void AnimationTransition()
    {
        if (!isDragon)
        {
            isDragon = true;
            player.animator.SetLayerWeight(1, 1f);
            EventManager.TriggerEvent(EventID.Player.SKILL_BLOCK);
        }
        else
        {
            isDragon = false;
            player.animator.SetLayerWeight(1, 0f);
            EventManager.TriggerEvent(EventID.Player.SKILL_UNBLOCK);
        }
        // If the player is dead after the toggle, Dead is called only when the toggle has just
        // entered dragon form.
        if (player.isDead)
        {
            if (isDragon)
            player.Dead();
            return;
        }
    }
}
