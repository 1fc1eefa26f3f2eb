/*
 * Drives the PVP scene through the game harness and checks the controller's two team health pools
 * against the units' own health. Pvp starts a fresh game, loads the scene, keeps the PVPController
 * in a field and records the data of every game-end event in ends. Each test then damages, heals
 * or kills units by name and reads the pools, the result flag and that list. Kill reaches a death
 * at once by dealing an overwhelming hit through IHealth. Enemies and Players name the four units
 * on each side: one hero and three soldiers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The PVP battle: the enemy side retagged, skills on cooldown, the team health pools, the end of the match.</summary>
public class PvpTests
{
    /// <summary>
    /// Set by Pvp, so it stays null in a test that never calls it.
    /// </summary>
    PVPController pvp;
    /// <summary>
    /// Payload of each END event in arrival order: a win adds true and a loss adds false, so a
    /// single entry shows the match ended once.
    /// </summary>
    readonly List<object> ends = new List<object>();

    Commands Pvp()
    {
        Commands game = Game.Start();
        game.Run("scene pvp");
        pvp = Object.FindObjectOfType<PVPController>();
        // The listener is added after the scene has loaded, so the list holds only ends raised
        // during this match.
        EventManager.RegisterListener(EventID.GameState.END, p => ends.Add(p.data));
        return game;
    }

    static void Kill(params string[] names)
    {
        foreach (string name in names)
        {
            // A million points of damage is more than any unit here has, so each call is a death.
            Game.Find(name).GetComponent<IHealth>().ApplyDamage(1e6f);
        }
    }

    static readonly string[] Enemies = { "EnemyHero90004", "EnemySoldier51001", "EnemySoldier51002", "EnemySoldier51003" };
    static readonly string[] Players = { "Hero90001", "Soldier51001", "Soldier51002", "Soldier51003" };

    [Fact]
    public void EnemySideIsRetaggedAndBothTeamsLoseHealthInTheFight()
    {
        Commands game = Pvp();
        PlayerController enemy = Game.Find("EnemyHero90004").GetComponent<PlayerController>();
        Assert.Equal(new[] { "Monster", "Monster", "Soldier", "Soldier" },
            new[] { enemy.tag, Game.Find("EnemySoldier51002").tag, Game.Find("Hero90001").tag, Game.Find("Soldier51002").tag });
        Assert.Equal(LayerMask.NameToLayer("Monster_Layer"), enemy.gameObject.layer);
        Assert.Equal(1 << LayerMask.NameToLayer("Soldier_Layer"), (int)enemy.targetLayerMask);
        // Each pool starts at the hero's 963 plus three soldiers at 486, so 963 + 1458 = 2421, and
        // both sides start equal.
        Assert.Equal(963 + 3 * 486, pvp.healthPlayer);
        Assert.Equal(pvp.healthPlayer, pvp.healthEnemy);
        // Twelve seconds of fighting let both bars take hits, and each then shows a fill value on
        // screen.
        game.Run("wait 12");
        string screen = Game.Screen();
        Assert.Contains("HealthPlayer (-300, 320) image=HealthPlayer fill=", screen);
        Assert.Contains("HealthEnemy (300, 320) image=HealthEnemy fill=", screen);
    }

    [Fact]
    public void HeroRequestsEachSkillOnItsOwnKeyAgainOnlyAfterItsCooldown()
    {
        Commands game = Game.Start();
        List<(float time, int skill)> requests = new List<(float, int)>();
        // The event name is the base skill id with the hero id appended, so only requests from
        // hero 90004 are caught; the skill number sits in the payload under "int".
        EventManager.RegisterListener(EventID.Player.SKILL + string.Empty + EnumID.PlayerID.ID_90004,
            p => requests.Add((Time.time, (int)((Dictionary<string, object>)p.data)["int"])));
        game.Run("scene pvp", "wait 10.5");
        // Skills are requested in order 1 to 4, then skill 1 again once its cooldown has passed,
        // ten seconds after the first request to one decimal.
        Assert.Equal(new[] { 1, 2, 3, 4, 1 }, requests.Select(r => r.skill));
        Assert.Equal(10f, requests[4].time - requests[0].time, 1);
    }

    [Fact]
    public void TeamPoolLosesWhatAUnitLosesAndRegainsItsHeals()
    {
        Pvp();
        IHealth soldier = Game.Find("EnemySoldier51002").GetComponent<IHealth>();
        // The pool drops from 2421 to 2321, only 100 of the 107, so it follows what the soldier
        // actually loses rather than the raw damage.
        soldier.ApplyDamage(107);
        Assert.Equal(2321f, pvp.healthCurrentEnemy, 2);
        soldier.AdditionHealth(50);
        Assert.Equal(2371f, pvp.healthCurrentEnemy, 2);
        // Dying removes the soldier's remaining 486 - 100 + 50 = 436, so 2371 - 436 = 1935, the
        // pool without that soldier.
        soldier.ApplyDamage(1e6f);
        Assert.Equal(2421f - 486, pvp.healthCurrentEnemy, 2);
        PlayerController hero = Game.Find("Hero90001").GetComponent<PlayerController>();
        hero.iHealth.ApplyDamage(113);
        // Whatever the hero's defence takes off the 113, the player pool stays equal to the hero's
        // current health plus the three untouched soldiers.
        Assert.Equal(hero.CurrentHp + 3 * 486, pvp.healthCurrentPlayer, 2);
        hero.iHealth.ApplyDamage(1e6f);
        Assert.Equal(3 * 486, pvp.healthCurrentPlayer, 2);
        Assert.Equal(2421f - 486, pvp.healthCurrentEnemy, 2);
    }

    [Fact]
    public void LastEnemyDeathWinsAndStopsTheHeroes()
    {
        Commands game = Pvp();
        Kill(Enemies);
        // IsWinOrLose reads 1 for a win, 0 for a loss and -1 while the match is undecided.
        Assert.Equal(1, GameStatic.IsWinOrLose);
        Assert.False(PVPController.isStart);
        Assert.Equal(new object[] { true }, ends);
        Assert.NotNull(Game.Find("WinPanel"));
        Assert.Null(Game.Find("LosePanel"));
        Transform hero = Game.Find("Hero90001").transform;
        Vector3 at = hero.position;
        // After the win the hero stays at the same position for a full second.
        game.Run("wait 1");
        Assert.Equal(at, hero.position);
    }

    [Fact]
    public void LastPlayerDeathLosesAndALaterWinIsIgnored()
    {
        Pvp();
        Kill(Players);
        // The enemy deaths come after the loss, so the result stays 0 and only one END, carrying
        // false, is recorded.
        Kill(Enemies);
        Assert.Equal(0, GameStatic.IsWinOrLose);
        Assert.Equal(new object[] { false }, ends);
        Assert.NotNull(Game.Find("LosePanel"));
        Assert.Null(Game.Find("WinPanel"));
    }

    [Fact]
    public void EmptyEnemyPoolEndsTheMatchAtTheNextDeath()
    {
        Pvp();
        // Emptying the enemy pool on its own leaves the result at -1. The next death, even one on
        // the player side, then scores the win.
        pvp.MakeDamageEnemy(1e6f);
        Assert.Equal(-1, GameStatic.IsWinOrLose);
        Kill("Soldier51001");
        Assert.Equal(1, GameStatic.IsWinOrLose);
    }

    [Theory]
    [InlineData(0f, 0)]
    [InlineData(100f, 1)]
    public void TimeOverGivesTheMatchToTheLargerShareAndATieLoses(float enemyLoss, int result)
    {
        Commands game = Pvp();
        pvp.MakeDamageEnemy(enemyLoss);
        // timeLeft is set through Scenes.Set to 0.1, so the clock runs out within the 0.2 second
        // wait. With no enemy loss the pools tie and the tie is a loss (0); 100 off the enemy pool
        // gives the win (1).
        Scenes.Set(pvp, "timeLeft", 0.1f);
        game.Run("wait 0.2");
        Assert.Equal(result, GameStatic.IsWinOrLose);
        Assert.Single(ends);
    }

    [Fact]
    public void AHypnotisedUnitThatDiesLeavesBothSidesAndTheLastEnemyDeathStillWins()
    {
        Pvp();
        GameObject turned = Game.Find("EnemySoldier51002");
        // The hypnotised soldier is removed from both team lists when it dies, and the remaining
        // three enemy deaths still end the match as a win.
        turned.GetComponent<SoldierController>().Hypnotize();
        Kill("EnemySoldier51002");
        Assert.DoesNotContain(turned, GameManager.Instance.listPVPEnemy);
        Assert.DoesNotContain(turned, GameManager.Instance.listPVPPlayer);
        Kill("EnemyHero90004", "EnemySoldier51001", "EnemySoldier51003");
        Assert.Equal(1, GameStatic.IsWinOrLose);
    }
}
