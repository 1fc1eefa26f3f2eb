/*
 * Each test boots a fresh game into the battle scene, takes the boss's BossController and
 * BossHealth, and hits the boss through ApplyDamage, with or without an attacker id, or through
 * its splash call. The assertions read the boss's hp, the bar fill, the screen text, the
 * GameStatic kill counters and the hero's target. Together they check the health script along with
 * the UI and the tracking it drives.
 */
using UnityEngine;
using Xunit;

/// <summary>Hits on the battle's boss: armour, its health bar, death, kill counters by attacker id, splash.</summary>
public class BossTests
{
    BossController boss;
    BossHealth health;

    /// <summary>
    /// Fills boss and health, so every test calls this before it uses either field.
    /// </summary>
    Commands Battle()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        boss = Game.Find("Boss").GetComponent<BossController>();
        health = boss.GetComponent<BossHealth>();
        return game;
    }

    [Fact]
    public void HitShowsTheBossBarForHalfASecondFromItsFirstHit()
    {
        Commands game = Battle();
        Assert.Null(Game.Find("BossHealthBar"));
        health.ApplyDamage(130);
        // A 130 hit costs 100 of the boss's 3000 hp, which fits 130 * 100 / 130. The bar then
        // reads 2900 / 3000, shown rounded as 0.97.
        Assert.Equal(2900f, boss.currentHp, 2);
        Assert.Contains("BossHealthFill (4, 1.2) image=BossHealthFill fill=0.97", Game.Screen());
        game.Run("wait 0.3");
        // This second hit at 0.3 s does not restart the bar's timer, because the bar is gone at
        // 0.6 s.
        health.ApplyDamage(61001, 130);
        Assert.Equal(2800f / 3000f, health.imgFill.fillAmount, 3);
        game.Run("wait 0.3");
        Assert.Null(Game.Find("BossHealthBar"));
    }

    [Theory]
    [InlineData(61001, 1, 0, 0)]
    [InlineData(7003, 0, 1, 0)]
    [InlineData(90004, 0, 0, 1)]
    [InlineData(51001, 0, 0, 0)]
    [InlineData(-1, 0, 0, 0)]
    public void KillCountsGoByTheAttackerId(int id, int bySoldier, int byTower, int byHero)
    {
        Battle();
        // A negative id stands for a hit with no attacker, which must count only toward the
        // totals.
        if (id < 0) health.ApplyDamage(5000);
        else health.ApplyDamage(id, 5000);
        // 5000 is more than the boss's 3000, so every case kills it. The total and daily counters
        // always reach 1; 61001, 7003 and 90004 each credit one attacker kind, while 51001 credits
        // none.
        Assert.True(boss.isDead);
        Assert.Equal(new[] { 1, 1, bySoldier, byTower, byHero }, new[] { GameStatic.TrackingEnemiesDestroyed, GameStatic.TrackingEnemiesDailyDestroyed,
            GameStatic.TrackingEnemiesDestroyedBySoldier, GameStatic.TrackingEnemiesDestroyedByTower, GameStatic.TrackingEnemiesDestroyedByHero });
    }

    [Fact]
    public void DeadBossTakesNoMoreHitsFreesItsAttackersAndGoes()
    {
        Commands game = Battle();
        PlayerController hero = Game.Find("Hero90001").GetComponent<PlayerController>();
        // This touch makes the hero target the boss, so the kill must then clear the hero's
        // target.
        game.Run("touch 928 360");
        Assert.Same(boss.gameObject, hero.target);
        health.ApplyDamage(90001, 5000);
        Assert.Null(hero.target);
        Assert.False(boss.GetComponent<Collider2D>().enabled);
        Assert.Equal(0f, health.imgFill.fillAmount);
        // Hits on a dead boss, with an attacker or without one, must not count the kill a second
        // time.
        health.ApplyDamage(90001, 5000);
        health.ApplyDamage(5000);
        Assert.Equal(1, GameStatic.TrackingEnemiesDestroyed);
        Assert.Equal(1, GameStatic.TrackingEnemiesDestroyedByHero);
        // The dead boss stays in the scene until about a second has passed.
        game.Run("wait 1");
        Assert.Null(Game.Find("Boss"));
    }

    [Fact]
    public void SplashHitsTheBossAndNeighboursOfItsTagOnly()
    {
        Battle();
        // Instantiate copies the boss along with its tag, placing clones at x 4.8 and x 7. With a
        // 0.5 splash, only the boss and near lose 100; far and CampB keep full hp.
        BossController near = Object.Instantiate(boss.gameObject, new Vector3(4.8f, 0, 0), Quaternion.identity).GetComponent<BossController>();
        BossController far = Object.Instantiate(boss.gameObject, new Vector3(7f, 0, 0), Quaternion.identity).GetComponent<BossController>();
        GameObject camp = Game.Find("CampB");
        camp.transform.position = new Vector3(4.5f, 1, 0);
        Commands.Wait(0.02f);
        health.ApplyDamageToNeighbourOject(130, 0.5f);
        Assert.Equal(new[] { 2900f, 2900f, 3000f, 5000f }, new[] { boss.currentHp, near.currentHp, far.currentHp, camp.GetComponent<BossController>().currentHp });
    }
}
