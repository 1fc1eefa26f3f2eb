using System;
using UnityEngine;

/// <summary>
/// A daily quest: a counter measured against a goal, with its flags in
/// GameStatic.DailyAchievementPrefs[Id] (cleared when a new day starts).
/// </summary>
public class BaseAchievementDaily
{
    private readonly Func<int> counter;
    private readonly int goal;

    public int Id { get; private set; }
    public string Icon { get; private set; }
    public string IconReward { get; private set; }
    public int RewardValue { get; private set; }

    public BaseAchievementDaily(int id, string icon, Func<int> counter, int goal, string iconReward, int rewardValue)
    {
        Id = id;
        Icon = icon;
        this.counter = counter;
        this.goal = goal;
        IconReward = iconReward;
        RewardValue = rewardValue;
    }

    private DailyAchievementPrefs Prefs
    {
        get { return GameStatic.DailyAchievementPrefs[Id]; }
    }

    public string ProgressText()
    {
        return Mathf.Min(counter(), goal) + "/" + goal;
    }

    public float Progress()
    {
        return Mathf.Clamp01((float)counter() / goal);
    }

    /// <summary>
    /// Measures the counter again and marks the quest complete once it reaches the goal.
    /// </summary>
    public void Update()
    {
        if (counter() >= goal)
        {
            Prefs.locked = 1;
        }
    }

    public bool Locked()
    {
        Update();
        return Prefs.locked == 1;
    }

    public bool Earned()
    {
        return Prefs.earned == 1;
    }

    public void Reward()
    {
        if (!Locked() || Earned())
        {
            return;
        }
        Prefs.earned = 1;
        BaseAchievement.Grant(IconReward, RewardValue);
    }
}
