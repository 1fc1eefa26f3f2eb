/*
 * Drives the battle and PvP scenes through the Commands helper and checks soldiers by reading
 * their fields, animator states and the GameManager lists after timed waits. Each test starts a
 * fresh game and may change GameStatic prefs before running a scene, so the soldiers are built
 * from those prefs. Time then advances only through "wait" commands. Summon reconfigures the
 * pooled wolf prefab and spawns it for the hero. Attacks samples the animator once per frame to
 * record which attack clips begin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Soldiers in battle: stats, the march on camp B, attacks, the special attack's cooldown, effects, hypnosis, death.</summary>
public class SoldierTests
{
    static SoldierController Unit(string name)
    {
        return Game.Find(name).GetComponent<SoldierController>();
    }

    /// <summary>A soldier from the pooled wolf prefab with another id and skill cooldown, summoned by the hero at x.</summary>
    static SoldierController Summon(EnumID.SoldierID id, float cdSkill, float x, bool isUnit = false)
    {
        GameObject prefab = Scenes.Prefabs["Wolf90004"];
        // Writes the id, unit flag and stat block onto the prefab itself, with field names and
        // values given in pairs, so every later spawn from that prefab in the same test carries
        // these values. With isUnit true the stats come from the stage number instead, as
        // UnitStatsFollowTheStageNumber shows.
        Scenes.Set(prefab.GetComponent<SoldierController>(), "selfID", id, "isUnit", isUnit, "datable", new SoldierItemBase
        {
            baseHp = 300, baseAtk = 20, baseArmor = 5, atkRange = 1f, rangeSkill = 1.5f, atkSpeed = 1f, moveSpeed = 1.5f, cdSkill = cdSkill,
        });
        PlayerController owner = Game.Find("Hero90001").GetComponent<PlayerController>();
        // The hero is passed as owner, so the summon joins the hero's camp, which the death test
        // checks through listCampA.
        return GameManager.Instance.PoolSpawnSoldier(prefab, new Vector3(x, 0, 0), Quaternion.identity, owner).GetComponent<SoldierController>();
    }

    /// <summary>The attack clips a soldier plays over some seconds, in order.</summary>
    static List<string> Attacks(SoldierController soldier, float seconds)
    {
        List<string> played = new List<string>();
        // Samples once per frame for seconds * 60 frames, so a 5 second watch is 300 frames.
        for (int i = 0; i < seconds * 60; i++)
        {
            Commands.Wait(Commands.Frame);
            string state = new[] { "atk1", "atk2", "skill1" }.FirstOrDefault(s => soldier.animator.GetCurrentAnimatorStateInfo(0).IsName(s));
            // A clip counts as a new attack when it differs from the last recorded one or when the
            // same clip is back near its start, with normalizedTime under 0.02. So atk1 played
            // twice in a row is recorded twice, while one long play is recorded once.
            if (state != null && (played.Count == 0 || played.Last() != state || soldier.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.02f))
            {
                played.Add(state);
            }
        }
        return played;
    }

    [Fact]
    public void SoldiersMarchOnCampBAndFightTheBossOnTheWay()
    {
        Commands game = Game.Start();
        // After eight seconds every soldier must stand between x 1 and 3, and the boss's health
        // must have fallen below 3000.
        game.Run("scene battle", "wait 8");
        Assert.All(new[] { 50001, 51001, 51002, 51003, 51004 }, id => Assert.InRange(Unit("Soldier" + id).transform.position.x, 1f, 3f));
        Assert.True(Game.Find("Boss").GetComponent<BossController>().currentHp < 3000);
    }

    [Theory]
    [InlineData(false, 1417, 108, 98, 119, 16)]
    [InlineData(true, 541, 38, 34, 42, 8)]
    public void SoldierStatsCountAsLevel30UntilStage20IsDone(bool stage20Done, int hp, int atk, int atkMin, int atkMax, int armor)
    {
        Commands game = Game.Start();
        // Soldier 51001 is set to level 12, but while stage 20 (StagePrefs index 19) has level 0
        // its stats are asserted as level 30: hp 1417, against 541 once that stage is done.
        GameStatic.getSoldierPref(51001).m_level = 12;
        GameStatic.StagePrefs[19].level = stage20Done ? 1 : 0;
        game.Run("scene battle");
        SoldierController s = Unit("Soldier51001");
        // hp and currentHp are compared together, so a new soldier must start at full health.
        Assert.Equal(new float[] { hp, hp, atk, atkMin, atkMax, armor }, new float[] { s.hp, s.currentHp, s.atk, s.atkMin, s.atkMax, s.armor });
    }

    [Fact]
    public void RunesRaiseASoldiersStatsAndStartingHealth()
    {
        Commands game = Game.Start();
        // Only a rune marked selected applies. Each block deselects the previous rune and runs the
        // scene again, so the soldier is rebuilt with just the next rune.
        GameStatic.SeedPrefs[(int)EnumID.SeedID.HP].selected = 1;
        GameStatic.SeedPrefs[(int)EnumID.SeedID.HP].level = 5;
        game.Run("scene battle");
        SoldierController s = Unit("Soldier51001");
        // At level 5 the HP rune adds 120 to the 1417 base, and starting health rises with it.
        Assert.Equal(1417 + 120, s.hp);
        Assert.Equal(s.hp, s.currentHp);
        GameStatic.SeedPrefs[(int)EnumID.SeedID.HP].selected = 0;
        GameStatic.SeedPrefs[(int)EnumID.SeedID.ARMOR].selected = 1;
        GameStatic.SeedPrefs[(int)EnumID.SeedID.ARMOR].level = 5;
        game.Run("scene battle");
        Assert.Equal(16 + 5, Unit("Soldier51001").armor);
        GameStatic.SeedPrefs[(int)EnumID.SeedID.ARMOR].selected = 0;
        GameStatic.SeedPrefs[(int)EnumID.SeedID.ATK].selected = 1;
        GameStatic.SeedPrefs[(int)EnumID.SeedID.ATK].level = 5;
        game.Run("scene battle");
        // s is still the first run's soldier, which had only the HP rune, so its attack is the
        // base for the +10 from the ATK rune.
        Assert.Equal(s.atk + 10, Unit("Soldier51001").atk);
    }

    [Fact]
    public void UnitStatsFollowTheStageNumber()
    {
        Commands game = Game.Start();
        // Set before the scene runs, so the summon below reads stage 10.
        GameStatic.curStageNum = 10;
        game.Run("scene battle");
        SoldierController s = Summon(EnumID.SoldierID.ID_50001, 0, -7, true);
        // The result 489/30/7 differs from the 300/20/5 that Summon gave the prefab, so a unit's
        // stats come from the stage, not from the stat block.
        Assert.Equal(new float[] { 489, 30, 7 }, new float[] { s.hp, s.atk, s.armor });
        Assert.InRange(s.rangeNormal, 0.8f, 1.3f);
    }

    [Fact]
    public void SpecialAttackComesFirstThenWaitsForItsCooldown()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        // An 8 s cooldown is longer than the 5 s watched, so skill1 may open the fight but cannot
        // come back.
        SoldierController s = Summon(EnumID.SoldierID.ID_61001, 8, 2.5f);
        List<string> played = Attacks(s, 5);
        Assert.Equal("skill1", played.First());
        // At least three clips shows the soldier kept making normal attacks while the skill
        // waited.
        Assert.True(played.Count >= 3);
        Assert.DoesNotContain("skill1", played.Skip(1));
    }

    [Fact]
    public void TowerGetsANormalAttackInsteadOfTheSpecial()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        // With the boss disabled, the summon at x 6 can only reach CampB, and it never uses the
        // special there even though the cooldown is ready.
        Game.Find("Boss").SetActive(false);
        SoldierController s = Summon(EnumID.SoldierID.ID_61001, 8, 6f);
        List<string> played = Attacks(s, 3);
        Assert.NotEmpty(played);
        Assert.DoesNotContain("skill1", played);
        Assert.True(Game.Find("CampB").GetComponent<BossController>().currentHp < 5000);
    }

    [Fact]
    public void SummonDeathRaisesItsEventAndReturnsItToThePool()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        SoldierController s = Summon(EnumID.SoldierID.ID_61001, 8, -7);
        // The short wait lets the spawned soldier appear in listCampA before it is checked.
        game.Run("wait 0.1");
        Assert.Contains(s.gameObject, GameManager.Instance.listCampA);
        int deaths = 0;
        // The listener is keyed by the soldier id, and the counter checks that the event fires
        // exactly once per death.
        EventManager.RegisterListener(EnumID.SoldierID.ID_61001, p => deaths++);
        s.iHealth.ApplyDamage(1e6f);
        Assert.True(s.isDead);
        Assert.Equal(1, deaths);
        // The soldier leaves listCampA at once but is deactivated only later. A non-null transform
        // after that shows it went back to the pool rather than being destroyed.
        Assert.DoesNotContain(s.gameObject, GameManager.Instance.listCampA);
        game.Run("wait 1");
        Assert.False(s.gameObject.activeSelf);
        Assert.NotNull(s.transform);
    }

    [Fact]
    public void ArmourSoftensHitsAndImmortalityStopsThem()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        SoldierController s = Unit("Soldier51001");
        s.iHealth.ApplyDamage(116);
        // With armor 16, a hit of 116 takes 100 hp: 1417 falls to 1317.
        Assert.Equal(1317f, s.currentHp, 2);
        // Importal(1) blocks hits for one second; after 1.1 s the same hit lands again, 1317 to
        // 1217.
        s.Importal(1);
        s.iHealth.ApplyDamage(116);
        Assert.Equal(1317f, s.currentHp, 2);
        game.Run("wait 1.1");
        s.iHealth.ApplyDamage(116);
        Assert.Equal(1217f, s.currentHp, 2);
    }

    [Fact]
    public void ArmourBreakingAndMistLastTheirTime()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        SoldierController s = Unit("Soldier51001");
        s.ArmorBreaking(1);
        // ArmorBreaking(1) brings 16 down to 8 for one second and Mist(5, 1) adds 5 for one
        // second; both revert to 16.
        Assert.Equal(8, s.armor);
        game.Run("wait 1.1");
        Assert.Equal(16, s.armor);
        s.Mist(5, 1);
        Assert.Equal(21, s.armor);
        game.Run("wait 1.1");
        Assert.Equal(16, s.armor);
    }

    [Fact]
    public void StunHoldsASoldierUntilItExpires()
    {
        Commands game = Game.Start();
        game.Run("scene battle", "wait 1");
        SoldierController s = Unit("Soldier51002");
        // The first second of the scene gets the soldier marching, so standing still for 0.9 s is
        // due to the stun. By 1.4 s it moves again and the stun effect is gone.
        s.Stun(1);
        float x = s.transform.position.x;
        Assert.NotNull(Game.Find("Stun(Clone)"));
        game.Run("wait 0.9");
        Assert.Equal(x, s.transform.position.x);
        game.Run("wait 0.5");
        Assert.True(s.transform.position.x > x);
        Assert.Null(Game.Find("Stun(Clone)"));
    }

    [Fact]
    public void SoldiersHoldOnceTheStageIsDecided()
    {
        Commands game = Game.Start();
        game.Run("scene battle", "wait 1");
        GameStatic.IsWinOrLose = 1;
        // x is read only after this wait, so movement in the same frame as the change is not
        // counted.
        game.Run("wait 0.02");
        float x = Unit("Soldier51002").transform.position.x;
        game.Run("wait 1");
        Assert.Equal(x, Unit("Soldier51002").transform.position.x);
    }

    [Fact]
    public void HypnosisPutsAnEnemySoldierOnThePlayersSideForTenSeconds()
    {
        Commands game = Game.Start();
        game.Run("scene pvp");
        GameManager gm = GameManager.Instance;
        SoldierController s = Unit("EnemySoldier51002");
        // Hypnotize switches the tag and moves the soldier from listPVPEnemy to listPVPPlayer.
        // Counting exactly one entry also checks it was not added twice. After 10.1 s both changes
        // are undone.
        s.Hypnotize();
        Assert.Equal("Soldier", s.tag);
        Assert.Equal(1, gm.listPVPPlayer.Count(g => g == s.gameObject));
        Assert.DoesNotContain(s.gameObject, gm.listPVPEnemy);
        game.Run("wait 10.1");
        Assert.Equal("Monster", s.tag);
        Assert.Equal(1, gm.listPVPEnemy.Count(g => g == s.gameObject));
        Assert.DoesNotContain(s.gameObject, gm.listPVPPlayer);
    }

    [Fact]
    public void AUnitThatDiedUnderEffectsComesBackFromThePoolWithoutThem()
    {
        Commands game = Game.Start();
        game.Run("scene pvp", "wait 1");
        SoldierController s = Summon(EnumID.SoldierID.ID_61001, 8, 3);
        game.Run("wait 0.1");
        // Lock, immortality and life steal are applied before death so the respawned object can be
        // checked for leftovers.
        s.Lock(5);
        s.Importal(5);
        s.LifeSteal();
        // Killing the hero also kills the summon it owns, as isDead shows.
        Game.Find("Hero90001").GetComponent<IHealth>().ApplyDamage(1e6f);
        Assert.True(s.isDead);
        game.Run("wait 2");
        Assert.False(s.gameObject.activeSelf);

        PlayerController foe = Game.Find("EnemyHero90004").GetComponent<PlayerController>();
        // Spawning the same prefab for the enemy hero hands back this very object from the pool.
        // It must come back without life steal, take damage and move, so neither Importal nor Lock
        // survived.
        Assert.Same(s.gameObject, GameManager.Instance.PoolSpawnSoldier(Scenes.Prefabs["Wolf90004"], new Vector3(3, 0, 0), Quaternion.identity, foe));
        Assert.False(s.isLifeSteal);
        s.iHealth.ApplyDamage(116);
        Assert.True(s.currentHp < s.hp);
        float x = s.transform.position.x;
        game.Run("wait 1");
        Assert.NotEqual(x, s.transform.position.x);
    }
}
