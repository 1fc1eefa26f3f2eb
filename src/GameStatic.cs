/*
 * Holds the player's whole game state as static fields: currencies, stage, hero, soldier, skill,
 * item, rune and quest records, and the running counters the quests read. NewArray fills the
 * record arrays with starting values. Diamond and Star raise currency events on every assignment
 * so listeners update. getSoldierPref links a soldier ID to its SoldierPrefs slot through
 * soldierIDs, so the two arrays must share one order.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's data for the running game. The initial values are a new player's starting data;
/// DataManager saves and loads them.
/// </summary>
public static class GameStatic
{
    public const int StageCount = 61;
    public const int TutorialCount = 32;

    /// <summary>
    /// Soldier IDs in SoldierPrefs order: the fifteen summonable soldiers first (the order of the
    /// reward soul prefabs), then every other soldier ID.
    /// </summary>
    private static readonly int[] soldierIDs = BuildSoldierIDs();

    public static ObscuredInt DaySaved = 0;
    public static ObscuredInt heroSelected = 0;
    public static ObscuredInt Vip = 0;
    public static ObscuredInt diamondIAPCount = 0;
    public static ObscuredInt Potion = 0;
    public static ObscuredInt vipExpire = 0;
    public static ObscuredInt DayViking = 0;
    public static ObscuredInt blockUser = 0;
    public static ObscuredInt curStageNum = 0;
    public static int curStageMode;

    private static ObscuredInt diamond = 0;
    private static int star;

    public static ObscuredInt Diamond
    {
        get { return diamond; }
        set
        {
            diamond = value;
            // Every assignment, including += and -=, raises the diamond event once with the new
            // total as a plain int, even when the value is unchanged.
            EventManager.TriggerEvent(EventID.Currency.diamond, (int)value);
        }
    }

    public static int Star
    {
        get { return star; }
        set
        {
            star = value;
            // Like Diamond, this raises the star event on every assignment.
            EventManager.TriggerEvent(EventID.Currency.star, value);
        }
    }

    public static StagePrefs[] StagePrefs = NewStages();
    public static HeroPrefs[] HeroPrefs = NewHeroes();
    /// <summary>
    /// Static initializers run in textual order, so soldierIDs, declared above, is built before
    /// NewSoldiers reads its length; moving soldierIDs below this line would leave it null here and
    /// make initialization throw.
    /// </summary>
    public static SoldierPrefs[] SoldierPrefs = NewSoldiers();
    public static SkillPrefs[] SkillPrefs = NewArray<SkillPrefs>(4, (s, i) => s.level = 1);
    public static ItemBagPrefs[] ItemBagPrefs = NewArray<ItemBagPrefs>(6, (b, i) => b.Quantity = 3);
    public static SeedPrefs[] SeedPrefs = NewArray<SeedPrefs>(3, (s, i) => s.type = i);
    /// <summary>
    /// Sized by MainCount and DailyAchievement.Count so that each quest index has exactly one
    /// record.
    /// </summary>
    public static AchievementPrefs[] AchievementPrefs = NewArray<AchievementPrefs>(Dialog_Achievement.MainCount, null);
    public static DailyAchievementPrefs[] DailyAchievementPrefs = NewArray<DailyAchievementPrefs>(DailyAchievement.Count, null);
    public static int[] _packageSale = new int[5];
    public static int[] _valuesSale = new int[5];
    public static int[] Tutorials = new int[TutorialCount];

    public static int TrackingEnemiesDestroyed;
    public static int TrackingEnemiesDestroyedBySoldier;
    public static int TrackingEnemiesDestroyedByTower;
    public static int TrackingEnemiesDestroyedByHero;
    public static int TrackingTowerDestroyed;
    public static int TrackingHeroUpgrade;
    public static int TrackingStarEarned;
    public static int TrackingBossDestroyed;
    public static int TrackingGoldEarned;
    public static int TrackingCastleUpgrade;
    public static int TrackingWined;
    public static int TrackingLosed;
    public static int TrackingDailySoldierCalled;
    public static int TrackingDailyUsedItemMap;
    public static int TrackingDailyUsedSkillMap;
    public static int TrackingDailyVideoWatched;
    public static int TrackingDailyWined;
    public static int TrackingEnemiesDailyDestroyed;

    public static int rate;
    public static int coutAds;
    public static int refreshPVP;
    public static int isLoginPVP;
    public static int PVPCoin;
    public static int isRefresh;
    public static int PVPEnergy = 5;
    public static int IsWinOrLose = -1;
    public static float countInappMoney;
    public static DateTime DayVIP;
    public static DateTime DayVipPurchase;
    public static bool isPVPMode;
    public static bool isArenaMode;
    public static EnumID.Language language = EnumID.Language.EN;

    /// <summary>
    /// Returns null for an ID that is not a soldier's.
    /// </summary>
    public static SoldierPrefs getSoldierPref(int id)
    {
        int index = Array.IndexOf(soldierIDs, id);
        // The length check also returns null instead of throwing when SoldierPrefs holds fewer
        // entries than soldierIDs.
        return index < 0 || index >= SoldierPrefs.Length ? null : SoldierPrefs[index];
    }

    /// <summary>
    /// The equipped rune, or null when none is.
    /// </summary>
    public static SeedPrefs GetSeedPrefSelected()
    {
        // Array.Find returns the first entry with selected equal to 1, so if several are marked
        // only the first counts.
        return Array.Find(SeedPrefs, s => s.selected == 1);
    }

    private static int[] BuildSoldierIDs()
    {
        int[] summons =
        {
            61001, 61002, 61003, 61004, 61005,
            62001, 62002, 62003, 62004, 62005,
            63001, 63002, 63003, 63004, 63005
        };
        // The fifteen summonable IDs take slots 0-14, and the enum values are then appended in
        // Enum.GetValues order, skipping any already listed so each ID appears once; slot 0, ID
        // 61001, is the only soldier unlocked at the start.
        var ids = new System.Collections.Generic.List<int>(summons);
        foreach (EnumID.SoldierID id in Enum.GetValues(typeof(EnumID.SoldierID)))
        {
            if (!ids.Contains((int)id))
            {
                ids.Add((int)id);
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// Stage 0 is open; from stage 10 on each ten stages need 20 more stars.
    /// </summary>
    private static StagePrefs[] NewStages()
    {
        return NewArray<StagePrefs>(StageCount, (s, i) =>
        {
            s.unlock = i == 0 ? 1 : 0;
            // Integer division groups stages by tens: stages 0-9 need 0 stars, 10-19 need 20,
            // stage 35 needs 60 and stage 60 needs 120.
            s.starCondition = i / 10 * 20;
        });
    }

    /// <summary>
    /// Heroes 90001-90007 in order; the first is unlocked.
    /// </summary>
    private static HeroPrefs[] NewHeroes()
    {
        return NewArray<HeroPrefs>(7, (h, i) =>
        {
            h.Unlock = i == 0 ? 1 : 0;
            // Every hero starts at level 1, whether unlocked or not.
            h.m_level = 1;
        });
    }

    private static SoldierPrefs[] NewSoldiers()
    {
        return NewArray<SoldierPrefs>(soldierIDs.Length, (s, i) =>
        {
            s.Unlock = i == 0 ? 1 : 0;
            s.m_level = 1;
        });
    }

    /// <summary>
    /// Creates each element with new T() and then runs init with its index; a null init leaves the
    /// default values.
    /// </summary>
    private static T[] NewArray<T>(int length, Action<T, int> init) where T : new()
    {
        var items = new T[length];
        for (int i = 0; i < length; i++)
        {
            items[i] = new T();
            if (init != null)
            {
                init(items[i], i);
            }
        }
        return items;
    }
}
