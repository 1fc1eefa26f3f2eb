/*
 * Runs the attacks and four skills of a character that uses pooled and instantiated effects.
 * Attack1 hits the single target and Attack2 hits it and its neighbours, using _soldierBase in PVP
 * or monsterBase otherwise. In PVP the skills pass player.targetLayerMask to their effects;
 * otherwise each prefab keeps its own mask. Skill2 reuses skill3Prefab, while Skill3 creates a new
 * skill2Prefab object with Instantiate on each cast.
 */
using System;
using UnityEngine;

public class Attack90006 : PlayerAttackBase
{
    public GameObject skill1Prefab;

    public GameObject skill2Prefab;

    public GameObject skill3Prefab;

    public GameObject skill4Prefab;

    public override void Start()
    {
        base.Start();
        PoolManager.instance.CreatePool(skill1Prefab, 3);
        PoolManager.instance.CreatePool(skill2Prefab, 6);
        PoolManager.instance.CreatePool(skill4Prefab, 3);

    }

    public override void Attack1()
    {
        if (GameStatic.isPVPMode)
        {
            // Uses explicit != null checks; the target must be present and the line-of-sight
            // raycast must pass.
            if (player.target != null && player._soldierBase != null && player.RaycastChecking())
            {
                SoundManager.Play("90006AttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player._soldierBase.iHealth.ApplyDamage((int)player.selfID, damage);

            }
        }
        else
        {
            if (player.target != null && player.monsterBase != null && player.RaycastChecking())
            {
                SoundManager.Play("90006AttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player.monsterBase.iHealth.ApplyDamage((int)player.selfID, damage);
            }
        }

    }

    public override void Attack2()
    {
        if (GameStatic.isPVPMode)
        {
            if (player.target != null && player._soldierBase != null && player.RaycastChecking())
            {
                SoundManager.Play("90006AttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player._soldierBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.1f);
            }
        }
        else
        {
            if (player.target != null && player.monsterBase != null && player.RaycastChecking())
            {
                SoundManager.Play("90006AttackSFX");
                float damage = UnityEngine.Random.Range(player.atkMin, player.atkMax);
                player.monsterBase.iHealth.ApplyDamageToNeighbourOject((int)player.selfID, damage, 0.1f);
            }
        }
    }

    public override void Skill1()
    {
        SoundManager.Play("90006Skill1SFX");
        // The point sits 0.25 up in the player's local space; the effect deals 10% of atk.
        var effectSkin = PoolManager.instance.ReuseObject(skill1Prefab, player.selfTransform.TransformPoint(0, 0.25f, 0), Quaternion.identity);
        effectSkin.GetComponent<Skill1__90006>().damage = player.atk * 0.1f;
        effectSkin.GetComponent<Skill1__90006>()._player = player;
    }

    public override void Skill2()
    {
        SoundManager.Play("90006Skill2SFX");
        for (int i = 0; i < 6; i++)
        {
            // The six points fall within 0.75 of this component's transform, not
            // player.selfTransform.
            Vector3 spawnPos = (UnityEngine.Random.insideUnitCircle * 0.75f) + (Vector2)transform.position;
            var effectSkin = PoolManager.instance.ReuseObject(skill3Prefab, spawnPos, Quaternion.identity);
            Skill3__90006 controller = effectSkin.GetComponent<Skill3__90006>();
            // The mask is set only in PVP; outside PVP the prefab's own mask stays.
            if (GameStatic.isPVPMode)
            {
                controller.targetLayerMask = player.targetLayerMask;
            }
            controller._player = player;
            controller.id = (int)player.selfID;
            // Each of the six effects deals 1.5 times atk.
            controller.damage = player.atk * 1.5f;
        }


    }

    public override void Skill3()
    {
        GameObject go = Instantiate(skill2Prefab, player.selfTransform.position, Quaternion.identity);
        if (GameStatic.isPVPMode)
        {
            go.GetComponent<Controller__90006_2>().targetLayerMask = player.targetLayerMask;

        }
        // Initialize receives this GameObject as the caster, the current target and 1.2 times atk.
        go.GetComponent<Controller__90006_2>().Initialize(gameObject, player.target, player.atk * 1.2f);

    }

    public override void Skill4()
    {
        SoundManager.Play("90006Skill4SFX");
        Vector3 spawnPos = player.selfTransform.position + new Vector3(0.25f, 0, 0);
        var effectSkin = PoolManager.instance.ReuseObject(skill4Prefab, spawnPos, Quaternion.identity);
        if (GameStatic.isPVPMode)
        {
            effectSkin.GetComponent<Controller91006>().targetLayerMask = player.targetLayerMask;
            // The summon is recorded in player.summoners only in PVP.
            player.summoners.Add(effectSkin);
        }

    }

}
