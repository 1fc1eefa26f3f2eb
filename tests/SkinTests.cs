/*
 * Checks the four skin heroes in the campaign battle by raising their skill events directly and
 * reading hero, foe and boss stats afterward. Battle selects the hero from the skin id, loads the
 * scene and sets the private isStop on the soldiers, so only the hero and the foe made by Foe act.
 * Foe puts soldier 51002 on the monsters' side by tag and layer and places it, which gives a
 * target of known health. Skill raises the skill event with a number and no action, then waits for
 * its effects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The hero skins 90004-90007 in the campaign battle: their attacks and skills.</summary>
public class SkinTests
{
    PlayerController hero;

    /// <summary>The battle with the hero of a skin; the soldiers (and, unless it fights, the hero) hold still.</summary>
    Commands Battle(int skin, bool heroFights = false)
    {
        Commands game = Game.Start();
        // heroSelected is an index, so skin 90004 selects 90004 - 90001 = 3.
        GameStatic.heroSelected = skin - 90001;
        game.Run("scene battle");
        hero = Game.Find("Hero" + skin).GetComponent<PlayerController>();
        // When heroFights is false the hero also holds still, so only skills and direct attack
        // calls deal damage.
        Scenes.Set(hero, "isStop", !heroFights);
        foreach (int id in new[] { 50001, 51001, 51002, 51003, 51004 })
        {
            Scenes.Set(Game.Find("Soldier" + id).GetComponent<SoldierController>(), "isStop", true);
        }
        return game;
    }

    /// <summary>A foe in front of the hero: soldier 51002 turned to the monsters' side.</summary>
    static SoldierController Foe(float x, float y = 0)
    {
        GameObject go = Game.Find("Soldier51002");
        go.tag = "Monster";
        go.layer = LayerMask.NameToLayer("Monster_Layer");
        go.transform.position = new Vector3(x, y, 0);
        return go.GetComponent<SoldierController>();
    }

    static void Skill(Commands game, int type, float wait = 1f)
    {
        // The payload has the same shape a hero's skill request carries: the skill number under
        // "int" and a null action.
        EventManager.TriggerEvent(EventID.Player.SKILL, new Dictionary<string, object> { { "int", type }, { "action", null } });
        game.Run("wait " + wait);
    }

    [Fact]
    public void WolfSkinStunsALineSummonsTwoWolvesSharesLifeStealAndTurnsWolf()
    {
        Commands game = Battle(90004);
        SoldierController foe = Foe(-3.5f);
        Skill(game, 1);
        // Skill one hits the foe at x = -3.5 for the expected amount and stops its animator.
        Assert.Equal(1417f - 40 * 100f / 116, foe.currentHp, 2);
        Assert.Equal(0f, foe.animator.speed);
        Skill(game, 2);
        Assert.Equal(2, GameManager.Instance.listCampA.Count(g => g.name == "Wolf90004(Clone)" && g.activeSelf));
        // Skill two brings up two active wolves in camp A and adds both to the hero's summoners.
        Assert.Equal(2, hero.summoners.Count);
        Skill(game, 3);
        Assert.True(hero.isLifeSteal);
        Assert.True(Game.Find("Soldier51001").GetComponent<SoldierController>().isLifeSteal);
        // Life steal reaches the hero and its own soldiers but not the turned foe.
        Assert.False(foe.isLifeSteal);
        hero.iHealth.ApplyDamage(110);
        Skill(game, 4);
        // Wolf form sets these attack and range figures, and after the 110 damage the hero's
        // health reads 600.
        Assert.Equal(new float[] { 54, 49, 59, 0.5f, 600 }, new float[] { hero.atk, hero.atkMin, hero.atkMax, hero.atkRange, hero.CurrentHp });
    }

    [Fact]
    public void WolfSkillOneStunsAndHitsTheCampaignBoss()
    {
        Commands game = Battle(90004, true);
        BossController boss = Game.Find("Boss").GetComponent<BossController>();
        game.Run("touch 928 360", "wait 5");
        float before = boss.currentHp;
        Skill(game, 1, 0.5f);
        // Skill one parents a stun to the boss, freezes its animator and damages it. Two seconds
        // later the animator runs again and the stun is gone or inactive.
        Assert.Equal(boss.transform, Game.Find("Stun(Clone)").transform.parent);
        Assert.Equal(0f, boss.animator.speed);
        Assert.True(boss.currentHp < before);
        game.Run("wait 2");
        Assert.Equal(1f, boss.animator.speed);
        Assert.False(Game.Find("Stun(Clone)")?.activeSelf ?? false);
    }

    [Fact]
    public void TheWolfFormSplashesItsFirstAttackAndEndsWithTheStatsFromBeforeIt()
    {
        Commands game = Battle(90004);
        Attack90004 wolf = hero.GetComponent<Attack90004>();
        BossController boss = Game.Find("Boss").GetComponent<BossController>();
        SoldierController foe = Foe(boss.centerPoint.x, boss.centerPoint.y);
        hero.transform.position = new Vector3(3.2f, 0, 0);
        hero.target = boss.gameObject;
        hero.monsterBase = boss;
        float[] before = { hero.atk, hero.atkMin, hero.atkMax, hero.moveSpeed };
        wolf.Attack1();
        // Before wolf form an attack on the boss leaves the foe at the boss's centre untouched;
        // the first attack in wolf form splashes it.
        Assert.Equal(foe.hp, foe.currentHp);
        Skill(game, 4);
        wolf.Attack1();
        Assert.True(foe.currentHp < foe.hp);
        float hit = foe.currentHp;
        game.Run("wait 20");
        // After 20 seconds the form has ended with the earlier attack and move speed, but the
        // range stays at 0.35. Even with the range raised to 1.2, another attack no longer
        // splashes the foe.
        Assert.Equal(before, new float[] { hero.atk, hero.atkMin, hero.atkMax, hero.moveSpeed });
        Assert.Equal(0.35f, hero.atkRange);
        hero.atkRange = 1.2f;
        wolf.Attack1();
        Assert.Equal(hit, foe.currentHp);
    }

    [Fact]
    public void FireSkinShootsFromRangeAndSendsThreeStunningBlasts()
    {
        Commands game = Battle(90005, true);
        BossController boss = Game.Find("Boss").GetComponent<BossController>();
        boss.transform.position = new Vector3(-3.2f, 0, 0);
        game.Run("wait 3");
        Assert.True(boss.currentHp < 3000);
        // The hero shoots from range: it stays near x = -6 while the boss at x = -3.2 loses
        // health.
        Assert.Equal(-6f, hero.transform.position.x, 1);
        float before = boss.currentHp;
        Skill(game, 3);
        // Skill three takes between 203 and 265 off the boss, and skill four spawns at least three
        // blast clones, the third named with "#3".
        Assert.InRange(before - boss.currentHp, 203f, 265f);
        Skill(game, 4, 0.5f);
        Assert.NotNull(Game.Find("Skill4_90005(Clone)#3"));
    }

    [Fact]
    public void SkinNinetyThousandSixBurnsAroundItselfAndSummonsAHelper()
    {
        Commands game = Battle(90006);
        SoldierController foe = Foe(-5.6f, 0.2f);
        Skill(game, 1, 3.5f);
        // After 3.5 seconds the burn has taken the expected amount off the foe and its effect
        // object is gone.
        Assert.Equal(1417f - 6 * 4 * 100f / 116, foe.currentHp, 1);
        Assert.Null(Game.Find("Skill1_90006(Clone)"));
        Skill(game, 4, 0.5f);
        Assert.NotNull(Game.Find("Skill4_90006(Clone)"));
    }

    [Fact]
    public void DragonSkinBuffsItsSideThenTakesDragonFormWithWideBreath()
    {
        Commands game = Battle(90007);
        int blocks = 0;
        EventManager.RegisterListener(EventID.Player.SKILL_BLOCK, p => blocks++);
        Skill(game, 3);
        Assert.Equal(new float[] { 20, 0.5f, 32 }, new float[] { hero.def, hero.atkSpeed, Game.Find("Soldier51001").GetComponent<SoldierController>().armor });
        Skill(game, 4);
        Assert.True(hero.GetComponent<Attack90007>().isDragon);
        Assert.Equal(4.8f, hero.atkRange, 3);
        // Skills three and four raise two SKILL_BLOCK events between them.
        Assert.Equal(2, blocks);
        BossController boss = Game.Find("Boss").GetComponent<BossController>();
        boss.transform.position = new Vector3(-2f, 0, 0);
        Scenes.Set(hero, "isStop", false);
        game.Run("wait 2");
        // In dragon form the hero breathes on the boss at x = -2 from near x = -6 and damages it.
        Assert.Equal(-6f, hero.transform.position.x, 1);
        Assert.True(boss.currentHp < 3000);
    }

    [Fact]
    public void FireSkinsBlastsStopSearchingWhereNoPointAheadIsOnTheMap()
    {
        Battle(90005);
        hero.transform.position = new Vector3(10, 0, 0);
        if (hero.isFacing)
        {
            hero.Flip();
        }
        // Skill4 runs on a worker task, so a search that never ends fails the five-second wait
        // instead of hanging the run. The hero stands at x = 10, turned by Flip when isFacing is
        // set.
        Task cast = Task.Run(() => hero.GetComponent<Attack90005>().Skill4());
        Assert.True(cast.Wait(5000));
        // No blast is spawned when there is no point ahead on the map.
        Assert.Null(Game.Find("Skill4_90005(Clone)"));
    }
}
