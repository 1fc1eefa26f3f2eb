using System;

/// <summary>
/// A rune: type is an EnumID.SeedID value, seed the runes owned, level its upgrade. selected is 1 on
/// the rune the player has equipped (GameStatic.GetSeedPrefSelected).
/// </summary>
[Serializable]
public class SeedPrefs
{
    public int type;
    public int seed;
    public int level;
    public int selected;
}
