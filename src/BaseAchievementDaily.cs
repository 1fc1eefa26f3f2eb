using System;

/// <summary>
/// A daily quest: a counter measured against a goal, with its flags in
/// GameStatic.DailyAchievementPrefs[Id] (cleared when a new day starts).
/// </summary>
public class BaseAchievementDaily : BaseAchievement
{
    public BaseAchievementDaily(int id, string icon, Func<int> counter, int goal, string iconReward, int rewardValue)
        : base(id, icon, counter, goal, iconReward, rewardValue)
    {
    }

    protected override AchievementPrefs Prefs
    {
        get { return GameStatic.DailyAchievementPrefs[Id]; }
    }
}
