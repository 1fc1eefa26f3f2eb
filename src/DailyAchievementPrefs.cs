using System;

/// <summary>
/// locked is 1 once the daily goal is reached, earned is 1 once its reward is taken; both are
/// cleared when a new day starts.
/// </summary>
[Serializable]
public class DailyAchievementPrefs : AchievementPrefs
{
}
