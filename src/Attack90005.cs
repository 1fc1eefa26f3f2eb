/*
 * Runs the ranged attacks and four skills of a caster whose skill damage scales from atkMax. Start
 * calls the base Start and then fills pools for the projectile and each skill prefab. Attack1 and
 * Attack2 take a pooled projectile, set its owner id, player and rolled damage, and launch it in a
 * straight line at the current target at speed 7. Skill1 and Skill2 place an area effect at the
 * target's position, and Skill3 casts three rays forward. Skill4 sends up to three moving stun
 * effects toward random valid points in front of the player.
 */
using System;
using UnityEngine;

public class Attack90005 : PlayerAttackBase
{
    [SerializeField]
    GameObject firePrefab;

    [SerializeField]
    Transform atk1Pos;

    [SerializeField]
    Transform atk2Pos;

    [SerializeField]
    GameObject skill1Prefab;

    [SerializeField]
    GameObject skill2Prefab;

    [SerializeField]
    GameObject skill3Prefab;

    [SerializeField]
    GameObject skill4Prefab;

    public override void Start()
    {
        // The base Start runs before the pools are created.
        base.Start();

        PoolManager.instance.CreatePool(firePrefab, 4);

        PoolManager.instance.CreatePool(skill1Prefab, 3);
        PoolManager.instance.CreatePool(skill2Prefab, 3);
        PoolManager.instance.CreatePool(skill3Prefab, 3);
        PoolManager.instance.CreatePool(skill4Prefab, 6);

    }

    public override void Attack1()
    {
        if (GameStatic.isPVPMode)
        {
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                // The pooled projectile gets its id, player and damage before LinearLaunchObject
                // is called.
                GameObject fire = PoolManager.instance.ReuseObject(firePrefab, atk1Pos.position, Quaternion.identity);
                BulletBase bulletBase = fire.GetComponent<BulletBase>();
                bulletBase.id = (int)player.selfID;
                bulletBase.GetComponent<Fire__90005>()._player = player;
                // The int roll leaves out atkMax, so the value falls between atkMin and atkMax
                // minus one.
                bulletBase.damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                // The target object is _soldierBase in PVP and monsterBase otherwise; the target
                // must be present, or the guard skips the attack.
                bulletBase.LinearLaunchObject(atk1Pos.position, player._soldierBase.gameObject, 7f);
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                GameObject fire = PoolManager.instance.ReuseObject(firePrefab, atk1Pos.position, Quaternion.identity);
                BulletBase bulletBase = fire.GetComponent<BulletBase>();
                bulletBase.id = (int)player.selfID;
                bulletBase.GetComponent<Fire__90005>()._player = player;
                bulletBase.damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                bulletBase.LinearLaunchObject(atk1Pos.position, player.monsterBase.gameObject, 7f);
            }
        }
    }

    public override void Attack2()
    {
        if (GameStatic.isPVPMode)
        {
            if (player.target && player._soldierBase && player.RaycastChecking())
            {
                // Same as Attack1, but the projectile spawns at atk2Pos.
                GameObject fire = PoolManager.instance.ReuseObject(firePrefab, atk2Pos.position, Quaternion.identity);
                BulletBase bulletBase = fire.GetComponent<BulletBase>();
                bulletBase.id = (int)player.selfID;
                bulletBase.GetComponent<Fire__90005>()._player = player;
                bulletBase.damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                bulletBase.LinearLaunchObject(atk2Pos.position, player._soldierBase.gameObject, 7f);
            }
        }
        else
        {
            if (player.target && player.monsterBase && player.RaycastChecking())
            {
                GameObject fire = PoolManager.instance.ReuseObject(firePrefab, atk2Pos.position, Quaternion.identity);
                BulletBase bulletBase = fire.GetComponent<BulletBase>();
                bulletBase.id = (int)player.selfID;
                bulletBase.GetComponent<Fire__90005>()._player = player;
                bulletBase.damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                bulletBase.LinearLaunchObject(atk2Pos.position, player.monsterBase.gameObject, 7f);
            }
        }
    }

    public override void Skill1()
    {
        if (player.target)
        {
            SoundManager.Play("90005Skill1SFX");
            // Spawns at the target's current position; for example, atkMax 50 gives this effect
            // 100 damage.
            var skillEffect1 = PoolManager.instance.ReuseObject(skill1Prefab, player.target.transform.position, Quaternion.identity);
            Skill1__90005 controller = skillEffect1.GetComponent<Skill1__90005>();
            controller.targetLayerMask = player.targetLayerMask;
            controller.id = (int)player.selfID;
            controller.damage = player.atkMax * 2;
        }
    }

    public override void Skill2()
    {
        if (player.target)
        {
            SoundManager.Play("90005Skill2SFX");
            var skillEffect2 = PoolManager.instance.ReuseObject(skill2Prefab, player.target.transform.position, Quaternion.identity);
            Skill2__90005 controller = skillEffect2.GetComponent<Skill2__90005>();
            controller.targetLayerMask = player.targetLayerMask;
            controller.id = (int)player.selfID;
            // 2.5 times atkMax; for example, atkMax 50 gives 125.
            controller.damage = player.atkMax * 2.5f;
        }
    }

    public override void Skill3()
    {
        if (player.target)
        {
            SoundManager.Play("90005Skill2SFX");
            // isFacing true sends the rays and the mirrored effect in -x.
            Vector2 direction = !player.isFacing ? Vector2.right : -Vector2.right;
            var effectSkin = PoolManager.instance.ReuseObject(skill3Prefab, player.selfTransform.position, Quaternion.identity);
            effectSkin.transform.localScale = new Vector3(direction.x, 1, 1);

            // Three rays of length 3, with no tag filter. Each collider takes 3 times atkMax for
            // every ray that crosses it.
            for (int i = 0; i < 3; i++)
            {
                Vector2 raycastOrigin = new Vector2(player.selfTransform.position.x, player.selfTransform.position.y + i * player.verticalDistanceBetweenRays);
                RaycastHit2D[] hits = Physics2D.RaycastAll(raycastOrigin, direction, 3f, player.targetLayerMask);

                foreach (RaycastHit2D hit in hits)
                {
                    if (hit)
                    {

                        hit.collider.gameObject.GetComponent<IHealth>().ApplyDamage((int)player.selfID, player.atkMax * 3);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends three stun effects (3 s, atkMax * 1.5 damage) from 3 left of and 3 above the player
    /// to random valid points ahead of it, or fewer where fewer valid points are found.
    /// </summary>
    public override void Skill4()
    {
        SoundManager.Play("90005Skill2SFX");
        // i advances only when a sampled point passes PointIsValid. The loop keeps sampling until
        // three are found, or for 100 samples where no point ahead is valid (against a wall).
        for (int i = 0, samples = 0; i < 3 && samples < 100; samples++)
        {
            // insideUnitCircle returns a Vector2, so z becomes 0.
            Vector3 randomSpawnPoint = UnityEngine.Random.insideUnitCircle;
            // Taking the absolute value of x times 2 puts the point 0 to 2 units ahead. The facing
            // flip negates x and y. For example, sample (-0.5, 0.3) gives (1.0, 0.3), or (-1.0,
            // -0.3) when isFacing is true.
            Vector3 spawnPos = player.selfTransform.position + new Vector3(Mathf.Abs(randomSpawnPoint.x) * 2f, randomSpawnPoint.y, randomSpawnPoint.z) * (player.isFacing ? -1 : 1);

            if (player.navAgent.map.PointIsValid(spawnPos))
            {
                // The effect always starts at a fixed (-3, 3) offset from the player, whatever the
                // facing. It travels to spawnPos only when DoMove runs, after all fields are set.
                var effectSkin = PoolManager.instance.ReuseObject(skill4Prefab, player.selfTransform.position + new Vector3(-3, 3, 0), Quaternion.identity);
                Skill4__90005 controller = effectSkin.GetComponent<Skill4__90005>();
                controller.damage = player.atkMax * 1.5f;
                controller.timeStun = 3f;
                controller.player = player;
                controller.id = (int)player.selfID;
                controller.targetLayerMask = player.targetLayerMask;
                controller.toPosition = spawnPos;
                controller.DoMove();
                i++;
            }
        }

    }

}
