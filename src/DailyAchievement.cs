/*
 * Defines the sixteen daily quests; each reads its progress through a lambda over a GameStatic
 * daily counter, compares it with a target, and pays diamonds or potions. The final quest takes
 * its progress from CountEarned, which reads the earned field of the other quests'
 * DailyAchievementPrefs entries, so those entries must use the same indexes as this list.
 */
using System.Collections.Generic;

/// <summary>
/// The daily quests. The last one (index 15) counts the other daily rewards taken today.
/// </summary>
public class DailyAchievement
{
    /// <summary>
    /// Must equal the list length, because GameStatic sizes DailyAchievementPrefs by it and
    /// CountEarned uses it to find the last quest.
    /// </summary>
    public const int Count = 16;
    private const string Diamond = BaseAchievement.DiamondReward;
    private const string Potion = BaseAchievement.PotionReward;

    /// <summary>
    /// The progress lambdas read GameStatic each time they are called, so a quest's progress is
    /// current whenever it is asked for and is not fixed at construction.
    /// </summary>
    private readonly List<BaseAchievementDaily> achievements = new List<BaseAchievementDaily>
    {
        new BaseAchievementDaily(0, "enemy", () => GameStatic.TrackingEnemiesDailyDestroyed, 50, Diamond, 5),
        new BaseAchievementDaily(1, "enemy", () => GameStatic.TrackingEnemiesDailyDestroyed, 150, Diamond, 10),
        new BaseAchievementDaily(2, "enemy", () => GameStatic.TrackingEnemiesDailyDestroyed, 300, Diamond, 20),
        new BaseAchievementDaily(3, "soldier", () => GameStatic.TrackingDailySoldierCalled, 10, Diamond, 5),
        new BaseAchievementDaily(4, "soldier", () => GameStatic.TrackingDailySoldierCalled, 30, Diamond, 10),
        new BaseAchievementDaily(5, "soldier", () => GameStatic.TrackingDailySoldierCalled, 60, Potion, 10),
        new BaseAchievementDaily(6, "item", () => GameStatic.TrackingDailyUsedItemMap, 1, Diamond, 5),
        new BaseAchievementDaily(7, "item", () => GameStatic.TrackingDailyUsedItemMap, 3, Diamond, 10),
        new BaseAchievementDaily(8, "skill", () => GameStatic.TrackingDailyUsedSkillMap, 3, Diamond, 5),
        new BaseAchievementDaily(9, "skill", () => GameStatic.TrackingDailyUsedSkillMap, 10, Potion, 10),
        new BaseAchievementDaily(10, "video", () => GameStatic.TrackingDailyVideoWatched, 1, Diamond, 10),
        new BaseAchievementDaily(11, "video", () => GameStatic.TrackingDailyVideoWatched, 3, Diamond, 20),
        new BaseAchievementDaily(12, "win", () => GameStatic.TrackingDailyWined, 1, Diamond, 5),
        new BaseAchievementDaily(13, "win", () => GameStatic.TrackingDailyWined, 3, Diamond, 10),
        new BaseAchievementDaily(14, "win", () => GameStatic.TrackingDailyWined, 5, Diamond, 20),
        new BaseAchievementDaily(15, "daily", CountEarned, 10, Diamond, 50)
    };

    /// <summary>
    /// Returns the list itself, so every later caller sees any change a caller makes to it.
    /// </summary>
    public List<BaseAchievementDaily> GetDailyAchievements
    {
        get { return achievements; }
    }

    private static int CountEarned()
    {
        int earned = 0;
        // Stops at Count - 1 to leave out quest 15, which would otherwise count its own reward; if
        // quests 0, 3 and 6 each hold earned 1, the result is 3 of the 10 needed.
        for (int i = 0; i < Count - 1; i++)
        {
            earned += GameStatic.DailyAchievementPrefs[i].earned;
        }
        return earned;
    }
}
