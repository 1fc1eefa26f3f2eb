/*
 * Drives the hero, PlayerController with its health component, against the boss in the battle
 * scene with the soldiers turned off. It uses host touches and waits, direct effect calls and
 * SKILL events. The expected numbers fit damage cut by armour as d * 100 / (100 + def). A level-1
 * hero has 600 hp and 10 armour, so a 110 hit costs 100; the boss has 3000 hp and loses 100 to a
 * 130 hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The hero in the campaign battle: stats, taps, targets, the skill queue, effects, death.</summary>
public class HeroTests
{
    PlayerController hero;
    BossController boss;

    /// <summary>The battle scene with the hero and the boss only (the soldiers sent off).</summary>
    Commands Battle(int heroLevel = 1, int runeType = -1)
    {
        Commands game = Game.Start();
        // Level and rune choice are set before the scene loads; Battle(11, n) shows their effect
        // on the stats.
        GameStatic.HeroPrefs[0].m_level = heroLevel;
        if (runeType >= 0)
        {
            GameStatic.SeedPrefs[runeType].selected = 1;
            GameStatic.SeedPrefs[runeType].level = 5;
        }
        // The scene command's output must contain no error text.
        Assert.DoesNotContain("error", game.Run("scene battle"));
        foreach (int id in new[] { 50001, 51001, 51002, 51003, 51004 })
        {
            // Turns off the five soldiers so that no other fighter takes targets or lands hits.
            Game.Find("Soldier" + id).SetActive(false);
        }
        hero = Game.Find("Hero90001").GetComponent<PlayerController>();
        boss = Game.Find("Boss").GetComponent<BossController>();
        return game;
    }

    /// <summary>A campaign skill request, as the skill buttons send it; returns the cooldowns it reported.</summary>
    static List<int> Skill(int type)
    {
        List<int> cooldowns = new List<int>();
        // The payload carries the skill number under "int" and a callback under "action". Each
        // call the hero makes to the callback appends a cooldown to the returned list, which stays
        // empty while the skill waits.
        EventManager.TriggerEvent(EventID.Player.SKILL, new Dictionary<string, object> { { "int", type }, { "action", new Action<int>(cooldowns.Add) } });
        return cooldowns;
    }

    [Fact]
    public void TapSendsTheHeroThereThenItFightsTheBossInSight()
    {
        Commands game = Battle();
        // The hero walks toward the touch: within 4 s it is between x 1.5 and 3, and 6 s later it
        // has the boss in sight and is hitting it.
        game.Run("touch 784 360", "wait 4");
        Assert.InRange(hero.transform.position.x, 1.5f, 3f);
        game.Run("wait 6");
        Assert.Same(boss.gameObject, hero.target);
        Assert.True(boss.currentHp < 3000);
    }

    [Fact]
    public void ATapOnTheSoldierIconIsNotATapOnTheBattlefield()
    {
        Commands game = Battle();
        // This touch lands on the soldier icon, so no move marker may appear.
        game.Run("touch 140 60", "wait 0.1");
        Assert.Null(Game.Find("NavYes(Clone)"));
    }

    [Theory]
    [InlineData(-1, 1015, 68, 61, 75, 14)]
    [InlineData(0, 1015, 78, 71, 85, 14)]
    [InlineData(1, 1015, 68, 61, 75, 19)]
    [InlineData(2, 1135, 68, 61, 75, 14)]
    public void HeroStatsFollowItsLevelAndRune(int runeType, int hp, int atk, int atkMin, int atkMax, int def)
    {
        // At level 11 the base stats are 1015 hp, 68 attack (61 to 75) and 14 armour. Rune 0 adds
        // 10 to each attack value, rune 1 adds 5 armour, and rune 2 adds 120 hp.
        Battle(11, runeType);
        Assert.Equal(new[] { hp, atk, atkMin, atkMax, def }, new[] { hero.hp, hero.atk, hero.atkMin, hero.atkMax, hero.def });
        Assert.Equal(hp, hero.CurrentHp);
    }

    [Fact]
    public void ArmourSoftensHitsAndALethalHitEndsTheHero()
    {
        Commands game = Battle();
        int deaths = 0;
        EventManager.RegisterListener(EventID.Player.DEAD, p => deaths++);
        // 110 * 100 / 110 = 100, so hp drops from 600 to 500.
        hero.iHealth.ApplyDamage(110);
        Assert.Equal(500f, hero.CurrentHp, 2);
        // Death must clear an active poison. The lethal hit must raise DEAD exactly once, leave hp
        // at 0 and drop the hero from listCampA, and the body is gone 1.2 s later.
        hero.Poison(5);
        hero.iHealth.ApplyDamage(10000);
        Assert.True(hero.isDead);
        Assert.Equal(0f, hero.CurrentHp);
        Assert.Equal(1, deaths);
        Assert.DoesNotContain(hero.gameObject, GameManager.Instance.listCampA);
        Assert.Null(Game.Find("Poison(Clone)"));
        game.Run("wait 1.2");
        Assert.Null(Game.Find("Hero90001"));
    }

    [Fact]
    public void RegenerationWaitsFiveSecondsAfterAHitThenHealsATenthEveryTwo()
    {
        Commands game = Battle();
        // 165 * 100 / 110 = 150, leaving 450. Nothing heals by 6.8 s; the first tenth (60) lands
        // before 7.2 s, giving 510, and two more ticks by 11.2 s stop at the 600 cap.
        hero.iHealth.ApplyDamage(110 * 1.5f);
        game.Run("wait 6.8");
        Assert.Equal(450f, hero.CurrentHp, 2);
        game.Run("wait 0.4");
        Assert.Equal(510f, hero.CurrentHp, 2);
        game.Run("wait 4");
        Assert.Equal(600f, hero.CurrentHp, 2);
    }

    [Fact]
    public void HeroLeavesFoesBeyondLookRangeButTakesTheClosestInSight()
    {
        Commands game = Battle();
        game.Run("wait 1");
        Assert.Null(hero.target);
        // Standing at -6 with the boss out of look range, the hero keeps no target. Once moved,
        // the boss at x -1 is 5 away and the clone at (-3, 1) about 3.16 away, so the hero takes
        // the clone.
        Assert.Equal(-6f, hero.transform.position.x, 2);
        boss.transform.position = new Vector3(-1, 0, 0);
        GameObject near = UnityEngine.Object.Instantiate(boss.gameObject, new Vector3(-3, 1, 0), Quaternion.identity);
        game.Run("wait 0.5");
        Assert.Same(near, hero.target);
    }

    [Fact]
    public void TappedBossBecomesTheTargetEvenBeyondLookRange()
    {
        Commands game = Battle();
        // This touch lands on the boss, which becomes the target, marked, even though it is beyond
        // look range. By 9 s the hero has reached it and hit it.
        game.Run("touch 928 360");
        Assert.Same(boss.gameObject, hero.target);
        Assert.NotNull(Game.Find("NavTarget(Clone)"));
        game.Run("wait 9");
        Assert.True(boss.currentHp < 3000);
    }

    [Fact]
    public void CampaignSkillFiresAtOnceAndStartsItsCooldown()
    {
        Commands game = Battle();
        // Skill 2 does not wait for a foe: it reports cooldown 15 at once, plays skill2 within 0.1
        // s and clears skill2bool within 1.1 s.
        List<int> cooldowns = Skill(2);
        Assert.Equal(new[] { 15 }, cooldowns);
        game.Run("wait 0.1");
        Assert.True(hero.animator.GetCurrentAnimatorStateInfo(0).IsName("skill2"));
        game.Run("wait 1");
        Assert.False(hero.animator.GetBool("skill2bool"));
    }

    [Fact]
    public void FirstSkillWaitsInTheQueueUntilAFoeIsInReach()
    {
        Commands game = Battle();
        // Skill 1 needs a foe in reach, so nothing is reported while the boss is far. Moved to x
        // -2, 4 from the hero, the boss is in reach and the skill fires within 2 s with cooldown
        // 10.
        List<int> cooldowns = Skill(1);
        game.Run("wait 1");
        Assert.Empty(cooldowns);
        boss.transform.position = new Vector3(-2, 0, 0);
        game.Run("wait 2");
        Assert.Equal(new[] { 10 }, cooldowns);
    }

    [Fact]
    public void NewerSkillRequestReplacesTheQueuedOne()
    {
        Commands game = Battle();
        List<int> older = Skill(1);
        // The second request takes the queue slot, so only its callback hears the cooldown.
        List<int> newer = Skill(1);
        boss.transform.position = new Vector3(-2, 0, 0);
        game.Run("wait 2");
        Assert.Empty(older);
        Assert.Equal(new[] { 10 }, newer);
    }

    [Fact]
    public void RequestWithoutDataDropsTheQueuedSkill()
    {
        Commands game = Battle();
        List<int> cooldowns = Skill(1);
        // A SKILL event without a payload clears the queue. The hero still attacks normally, so
        // the boss is hurt but no cooldown is reported.
        EventManager.TriggerEvent(EventID.Player.SKILL);
        boss.transform.position = new Vector3(-2, 0, 0);
        game.Run("wait 6");
        Assert.Empty(cooldowns);
        Assert.True(boss.currentHp < 3000);
    }

    [Fact]
    public void QueuedSkillIsNotSpentOnATower()
    {
        Commands game = Battle();
        // With the boss turned off and the hero at x 3, the only foe is CampB. The hero hits it,
        // yet the queued skill is never fired on it.
        boss.gameObject.SetActive(false);
        hero.transform.position = new Vector3(3, 0, 0);
        List<int> cooldowns = Skill(1);
        game.Run("wait 4");
        Assert.Empty(cooldowns);
        Assert.True(Game.Find("CampB").GetComponent<BossController>().currentHp < 5000);
    }

    [Fact]
    public void StunFreezesTheHeroUntilItExpires()
    {
        Commands game = Battle();
        // Stun(1) sets animation speed and move speed to 0 and shows its effect; after 1.1 s the
        // speeds are back to 1 and 2. Slow then halves the move speed to 1 for about 3 s.
        hero.Stun(1);
        Assert.Equal(0f, hero.animator.speed);
        Assert.Equal(0f, hero.navAgent.maxSpeed);
        Assert.NotNull(Game.Find("Stun(Clone)"));
        game.Run("wait 1.1");
        Assert.Equal(1f, hero.animator.speed);
        Assert.Equal(2f, hero.navAgent.maxSpeed);
        Assert.Null(Game.Find("Stun(Clone)"));
        hero.Slow();
        Assert.Equal(1f, hero.navAgent.maxSpeed);
        game.Run("wait 3.1");
        Assert.Equal(2f, hero.navAgent.maxSpeed);
    }

    [Fact]
    public void SpeedUpWrathAndTimedHealsLastTheirTimeAndCanBeCastAgain()
    {
        Commands game = Battle();
        hero.SpeedUp();
        hero.Wrath();
        // Speed-up makes the attack interval 1/1.5, and Wrath doubles 36-44 to 72-88. Both still
        // hold at 7.9 s and are gone by 8.1 s along with their effect objects, and both can then
        // be cast again.
        Assert.Equal(1f / 1.5f, hero.atkSpeed, 3);
        Assert.Equal(new[] { 72, 88 }, new[] { hero.atkMin, hero.atkMax });
        game.Run("wait 7.9");
        Assert.Equal(88, hero.atkMax);
        game.Run("wait 0.2");
        Assert.Equal(1f, hero.atkSpeed, 3);
        Assert.Equal(new[] { 36, 44 }, new[] { hero.atkMin, hero.atkMax });
        Assert.Null(Game.Find("SpeedUp(Clone)"));
        Assert.Null(Game.Find("Wrath(Clone)"));
        hero.SpeedUp();
        hero.Wrath();
        Assert.Equal(1f / 1.5f, hero.atkSpeed, 3);
        Assert.Equal(new[] { 72, 88 }, new[] { hero.atkMin, hero.atkMax });

        // A 310 hit costs about 281.8 after armour, leaving about 318.2 hp; a second RecoverHp
        // right after the first must still add hp.
        hero.iHealth.ApplyDamage(310);
        hero.RecoverHp(1, 0.5f, 20);
        game.Run("wait 1.1");
        float healed = hero.CurrentHp;
        Assert.True(healed > 300);
        hero.RecoverHp(1, 0.5f, 20);
        game.Run("wait 1.1");
        Assert.True(hero.CurrentHp > healed);
    }

    [Fact]
    public void ArmourBreakingHalvesArmourForItsTime()
    {
        Commands game = Battle();
        // With armour halved to 5, a 105 hit costs 105 * 100 / 105 = 100, the same as 110 did
        // before; after 2.1 s the armour is back to 10.
        hero.ArmorBreaking(2);
        Assert.Equal(5, hero.def);
        hero.iHealth.ApplyDamage(105);
        Assert.Equal(500f, hero.CurrentHp, 2);
        game.Run("wait 2.1");
        Assert.Equal(10, hero.def);
        // The boss loses 28 cut by its armour: 28 * 100 / 130, about 21.54.
        hero.ReflectDamage(boss.gameObject, 0);
        Assert.Equal(3000f - 28 * 100f / 130, boss.currentHp, 2);
    }

    [Fact]
    public void PoisonHurtsSixTimesOverThreeSeconds()
    {
        Commands game = Battle();
        // Each tick of 11 costs 10 after armour. Four ticks have landed by 1.8 s (560) and all six
        // by 3.8 s (540), by which point the effect object is gone.
        hero.Poison(11);
        game.Run("wait 1.8");
        Assert.Equal(560f, hero.CurrentHp, 2);
        game.Run("wait 2");
        Assert.Equal(540f, hero.CurrentHp, 2);
        Assert.Null(Game.Find("Poison(Clone)"));
    }

    [Fact]
    public void LockHoldsTheHeroAndBlocksSkillsUntilItExpires()
    {
        Commands game = Battle();
        List<object> events = new List<object>();
        EventManager.RegisterListener(EventID.Player.SKILL_BLOCK, p => events.Add(p.key));
        EventManager.RegisterListener(EventID.Player.SKILL_UNBLOCK, p => events.Add(p.key));
        // Lock(2) sends SKILL_BLOCK at once and ignores touches, so the hero stays at -6. After
        // 2.1 s SKILL_UNBLOCK follows, animation runs at speed 1, and touches move the hero again.
        hero.Lock(2);
        game.Run("touch 784 360", "wait 1");
        Assert.Equal(-6f, hero.transform.position.x, 2);
        Assert.Equal(new object[] { EventID.Player.SKILL_BLOCK }, events);
        game.Run("wait 1.1");
        Assert.Equal(new object[] { EventID.Player.SKILL_BLOCK, EventID.Player.SKILL_UNBLOCK }, events);
        Assert.Equal(1f, hero.animator.speed);
        game.Run("touch 784 360", "wait 1");
        Assert.True(hero.transform.position.x > -5);
    }

    [Fact]
    public void RopeHoldsTheHeroAndHurtsEveryHalfSecond()
    {
        Commands game = Battle();
        // Rope stops movement and shows the given prefab. Four half-second ticks of 11, each
        // costing 10 after armour, leave 560 by 2.1 s, when the move speed is back to 2.
        hero.Rope(2, 11, Scenes.Prefabs["Slow"]);
        Assert.Equal(0f, hero.navAgent.maxSpeed);
        Assert.NotNull(Game.Find("Slow(Clone)"));
        game.Run("wait 2.1");
        Assert.Equal(560f, hero.CurrentHp, 2);
        Assert.Equal(2f, hero.navAgent.maxSpeed);
        Assert.Null(Game.Find("Slow(Clone)"));
    }

    [Fact]
    public void InArenaModeAQueuedSkillFiresOnTheFoeInReach()
    {
        Commands game = Battle();
        // The flag is a static field, so finally turns it back off even if an assertion fails.
        GameStatic.isArenaMode = true;
        try
        {
            boss.transform.position = new Vector3(-2, 0, 0);
            // With the boss already in reach, the arena-mode skill fires within 2 s and reports
            // cooldown 10.
            List<int> cooldowns = Skill(1);
            game.Run("wait 2");
            Assert.Equal(new[] { 10 }, cooldowns);
        }
        finally
        {
            GameStatic.isArenaMode = false;
        }
    }
}
