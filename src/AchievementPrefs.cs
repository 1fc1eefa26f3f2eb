using System;

/// <summary>
/// locked is 1 once the achievement's goal is reached, earned is 1 once its reward is taken.
/// </summary>
[Serializable]
public class AchievementPrefs
{
    public int earned;
    public int locked;
}
