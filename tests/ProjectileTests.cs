/*
 * Fires pooled projectiles in battle or PVP scenes and reads the health of what they land on. Shot
 * takes an instance from PoolManager and sets its damage, id and area radius before each launch.
 * Because instances are pooled, the same object can come back on a later Shot, and the last test
 * relies on that. Hp checks BossController first, then SoldierController, then PlayerController.
 */
using UnityEngine;
using Xunit;

/// <summary>Projectiles from their launch calls: flight, hits on landing by tag and side, fading or vanishing, explosions.</summary>
public class ProjectileTests
{
    /// <summary>
    /// The defaults are id 0 and a 0.5 area radius. ReuseObject may hand back an object that was
    /// launched before.
    /// </summary>
    static T Shot<T>(string prefab, float damage, int id = 0, float radius = 0.5f) where T : BulletBaseClass
    {
        T bullet = PoolManager.instance.ReuseObject(Scenes.Prefabs[prefab], Vector3.zero, Quaternion.identity).GetComponent<T>();
        bullet.damage = damage;
        bullet.id = id;
        bullet.radiusAoe = radius;
        return bullet;
    }

    static float Hp(string name)
    {
        GameObject go = Game.Find(name);
        BossController boss = go.GetComponent<BossController>();
        // The null-conditional lets a missing SoldierController fall through to PlayerController.
        return boss != null ? boss.currentHp : go.GetComponent<SoldierController>()?.currentHp ?? go.GetComponent<PlayerController>().CurrentHp;
    }

    static int Mask(params string[] layers)
    {
        return LayerMask.GetMask(layers);
    }

    [Fact]
    public void ArrowLandsOnTheBossAndVanishes()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        Arrow__90002 arrow = Shot<Arrow__90002>("Arrow90002", 130);
        arrow._layerMask = Mask("Monster_Layer");
        arrow.CurveLaunchObject(new Vector2(1, 0), Game.Find("Boss"), 10);
        game.Run("wait 0.1");
        // Partway through the flight the arrow is above the ground, so its path curves.
        Assert.True(arrow.transform.position.y > 0.05f);
        game.Run("wait 0.3");
        // A 130-damage arrow leaves the boss at 2900 and is then deactivated.
        Assert.Equal(2900f, Hp("Boss"), 2);
        Assert.False(arrow.gameObject.activeSelf);
        // The same arrow is reactivated and fired at CampB, which takes damage by 1.5 s.
        arrow.gameObject.SetActive(true);
        arrow.CurveLaunchObject(new Vector2(1, 0), Game.Find("CampB"), 10);
        game.Run("wait 1.5");
        Assert.True(Hp("CampB") < 5000);
    }

    [Fact]
    public void ArrowThatMissesFadesOutThenVanishes()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        Arrow__90002 arrow = Shot<Arrow__90002>("Arrow90002", 130);
        arrow._layerMask = Mask("Monster_Layer");
        // The target is a bare point with nothing to hit. At 1.5 s the arrow is partly faded, and
        // by 3.5 s it is inactive with its alpha back at 1.
        arrow.CurveLaunchObject(new Vector2(1, 0), new GameObject("Spot") { transform = { position = new Vector3(2, 2, 0) } }, 10);
        game.Run("wait 1.5");
        Assert.InRange(arrow.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.8f);
        game.Run("wait 2");
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(1f, arrow.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void PvpArrowHitsOnlyItsTargetTag()
    {
        Commands game = Game.Start();
        game.Run("scene pvp");
        GameObject foe = Game.Find("EnemySoldier51002");
        Game.Find("Soldier51002").transform.position = foe.transform.position;
        Arrow__90002 arrow = Shot<Arrow__90002>("Arrow90002", 107);
        arrow._layerMask = Mask("Monster_Layer", "Soldier_Layer");
        // The own soldier stands in the same spot as the enemy one. Only the Monster-tagged enemy
        // drops from 486 to 386.
        arrow.targetTag = "Monster";
        arrow.CurveLaunchObject(new Vector2(0, 0), foe, 20);
        game.Run("wait 0.4");
        Assert.Equal(new[] { 386f, 486f }, new[] { Hp("EnemySoldier51002"), Hp("Soldier51002") });
    }

    [Fact]
    public void SoldierBulletCreditsMonsterKillsToItsIdButNotCampKills()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        // Both bullets carry id 61001: the first lands at x 4 and the second at x 8, where CampB
        // is. Two kills are counted in total, but only one is credited to soldiers.
        Shot<SoldierBullet>("SoldierBullet", 1e5f, 61001).LinearLaunch(new Vector3(2, 0, 0), new Vector3(4, 0, 0), 20);
        Shot<SoldierBullet>("SoldierBullet", 1e5f, 61001).LinearLaunch(new Vector3(6, 0, 0), new Vector3(8, 0, 0), 20);
        game.Run("wait 0.3");
        Assert.True(Game.Find("CampB").GetComponent<BossController>().isDead);
        Assert.Equal(new[] { 2, 1 }, new[] { GameStatic.TrackingEnemiesDestroyed, GameStatic.TrackingEnemiesDestroyedBySoldier });
    }

    [Fact]
    public void EnemySoldierBulletInPvpHitsOnlySoldiersAndExplodesWithACallback()
    {
        Commands game = Game.Start();
        game.Run("scene pvp");
        Vector3 at = Game.Find("EnemySoldier51002").transform.position;
        Game.Find("Soldier51002").transform.position = at;
        SoldierBullet bullet = Shot<SoldierBullet>("SoldierBullet", 107);
        bullet._soldier = Game.Find("EnemySoldier51001").GetComponent<SoldierController>();
        Vector3 landed = Vector3.zero;
        // The callback receives the landing point, which must equal the target. An explosion is
        // left behind and the bullet is deactivated.
        bullet.CurveLaunch(new Vector2(0, 0), at, 20, 1, p => landed = p);
        game.Run("wait 0.5");
        // A bullet from an enemy soldier hurts only the own soldier, leaving the enemy soldier at
        // the same spot untouched.
        Assert.Equal(new[] { 486f, 386f }, new[] { Hp("EnemySoldier51002"), Hp("Soldier51002") });
        Assert.Equal(at, landed);
        Assert.NotNull(Game.Find("Explosive(Clone)"));
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void PlayerLightBulletInPvpHitsOnlyMonstersThenExplodes()
    {
        Commands game = Game.Start();
        game.Run("scene pvp");
        Vector3 at = Game.Find("EnemySoldier51002").transform.position;
        Game.Find("Soldier51002").transform.position = at;
        LightBullet bullet = Shot<LightBullet>("LightBullet", 107);
        bullet._soldier = Game.Find("Soldier51001").GetComponent<SoldierController>();
        bullet.LinearLaunch(Vector3.zero, at, 20);
        game.Run("wait 0.4");
        Assert.Equal(new[] { 386f, 486f }, new[] { Hp("EnemySoldier51002"), Hp("Soldier51002") });
        // The light bullet is still active at 0.4 s and gone by 1.0 s.
        Assert.True(bullet.gameObject.activeSelf);
        game.Run("wait 0.6");
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void MonsterBulletHurtsAndSlowsSoldiersButHypnotisedHurtsMonsters()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        MonsterBullet bullet = Shot<MonsterBullet>("MonsterBullet", 116, 0, 1f);
        // timeSlow halves the soldier's animator speed. The hit takes the soldier from 1417 to
        // 1317.
        bullet.timeSlow = true;
        bullet.CurveLaunch(new Vector2(-6, 3), new Vector2(-6, 0), 10, 1);
        MonsterBullet turned = Shot<MonsterBullet>("MonsterBullet", 130, 0, 1f);
        // A hypnotised bullet hurts the boss instead, leaving it at 2900.
        turned.isHypnotize = true;
        turned.LinearLaunch(new Vector3(2, 0, 0), new Vector3(4, 0, 0), 10);
        game.Run("wait 0.5");
        Assert.Equal(1317f, Hp("Soldier51002"), 2);
        Assert.Equal(0.5f, Game.Find("Soldier51002").GetComponent<Animator>().speed);
        Assert.Equal(2900f, Hp("Boss"), 2);
        game.Run("wait 0.8");
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void TowerBulletHitsMonstersOnlyAndCountsTowerKills()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        Game.Find("Soldier51002").transform.position = new Vector3(4, 0, 0);
        // A tower bullet with id 7003 kills the boss and counts one tower kill. The soldier moved
        // into the same spot keeps its 1417.
        Shot<TowerBullet>("TowerBullet", 1e5f, 7003).LinearLaunch(new Vector3(2, 0, 0), new Vector3(4, 0, 0), 20);
        game.Run("wait 0.2");
        Assert.True(Game.Find("Boss").GetComponent<BossController>().isDead);
        Assert.Equal(1, GameStatic.TrackingEnemiesDestroyedByTower);
        Assert.Equal(1417f, Hp("Soldier51002"));
    }

    [Fact]
    public void TowerB2BulletHitsSoldiersOnItsMaskAndLeavesABlast()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        TowerB2Bullet bullet = Shot<TowerB2Bullet>("TowerB2Bullet", 116);
        // The bullet drops straight onto the soldier at x -7, then leaves an explosion behind and
        // is deactivated.
        bullet.LinearLaunch(new Vector3(-7, 3, 0), new Vector3(-7, 0, 0), 20);
        game.Run("wait 0.3");
        Assert.Equal(1317f, Hp("Soldier51002"), 2);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.NotNull(Game.Find("Explosive(Clone)"));
    }

    [Fact]
    public void LauncherArcsThroughARaisedMidpointAndHitsItsTargetTag()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        BulletLauncher launcher = PoolManager.instance.ReuseObject(Scenes.Prefabs["BulletLauncher"], Vector3.zero, Quaternion.identity).GetComponent<BulletLauncher>();
        launcher.targetTag = "Monster";
        launcher.atkDamage = 130;
        // The launch goes from x 0 to x 4. 72 steps of 0.016 s (about 1.15 s) record the highest
        // point reached, which is about 1 unit.
        launcher.CurveLaunch(new Vector3(0, 0, 0), new Vector3(4, 0, 0));
        float top = 0;
        for (int i = 0; i < 72; i++)
        {
            game.Run("wait 0.016");
            top = Mathf.Max(top, launcher.transform.position.y);
        }
        Assert.Equal(1f, top, 1);
        Assert.Equal(2900f, Hp("Boss"), 2);
    }

    [Fact]
    public void AReusedBulletForgetsItsLastLaunch()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        SoldierBullet soldierBullet = Shot<SoldierBullet>("SoldierBullet", 1);
        // Both bullets are first launched with a landing callback, and an explosion appears.
        soldierBullet.CurveLaunch(new Vector2(2, 0), new Vector2(4, 0), 20, 1, p => { });
        TowerBullet towerBullet = Shot<TowerBullet>("TowerBullet", 1);
        towerBullet.CurveLaunch(new Vector2(2, 0), new Vector2(4, 0), 20, 1, p => { });
        game.Run("wait 0.3");
        Assert.NotNull(Game.Find("Explosive(Clone)"));
        game.Run("wait 1.5");
        // Both instances come back from the pool, and this time they are launched without a
        // callback.
        Assert.Same(soldierBullet, Shot<SoldierBullet>("SoldierBullet", 1));
        soldierBullet.LinearLaunch(new Vector3(2, 0, 0), new Vector3(4, 0, 0), 20);
        Assert.Same(towerBullet, Shot<TowerBullet>("TowerBullet", 1));
        towerBullet.LinearLaunch(new Vector3(2, 0, 0), new Vector3(4, 0, 0), 20);
        game.Run("wait 0.3");
        // The two 1-damage hits cost the boss 400/130 ≈ 3.08 in total, and no explosion appears,
        // so the earlier callbacks were not kept.
        Assert.Equal(3000f - 4 * 100f / 130, Hp("Boss"), 2);
        Assert.Null(Game.Find("Explosive(Clone)"));

        MonsterBullet bullet = Shot<MonsterBullet>("MonsterBullet", 1);
        bullet.CurveLaunch(new Vector2(-4, 3), new Vector2(-4, 2), 10, 1);
        game.Run("wait 0.6");
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Same(bullet, Shot<MonsterBullet>("MonsterBullet", 1));
        // Relaunched in a straight line with speed 1, the bullet is still flying at 0.9 s and
        // inactive by 1.3 s.
        bullet.LinearLaunch(new Vector3(-4, 3, 0), new Vector3(-4, -3, 0), 1);
        game.Run("wait 0.9");
        Assert.True(bullet.gameObject.activeSelf);
        game.Run("wait 0.4");
        Assert.False(bullet.gameObject.activeSelf);
    }
}
