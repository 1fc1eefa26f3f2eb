using System;
using UnityEngine;

/// <summary>
/// A main quest: a GameStatic tracking counter measured against a goal. Its flags live in
/// GameStatic.AchievementPrefs[Id]: locked once the goal is reached, earned once the reward is
/// taken.
/// </summary>
public class BaseAchievement
{
    public const string DiamondReward = "diamond";
    public const string PotionReward = "potion";

    private readonly Func<int> counter;
    private readonly int goal;

    public int Id { get; private set; }
    public string Icon { get; private set; }
    public string IconReward { get; private set; }
    public int RewardValue { get; private set; }

    public BaseAchievement(int id, string icon, Func<int> counter, int goal, string iconReward, int rewardValue)
    {
        Id = id;
        Icon = icon;
        this.counter = counter;
        this.goal = goal;
        IconReward = iconReward;
        RewardValue = rewardValue;
    }

    protected virtual AchievementPrefs Prefs
    {
        get { return GameStatic.AchievementPrefs[Id]; }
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
        Grant(IconReward, RewardValue);
    }

    /// <summary>
    /// Adds a quest reward, diamonds or skill potions, to the player's data.
    /// </summary>
    public static void Grant(string iconReward, int value)
    {
        if (iconReward == PotionReward)
        {
            GameStatic.Potion += value;
        }
        else
        {
            GameStatic.Diamond += value;
        }
    }
}
