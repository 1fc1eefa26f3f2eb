/*
 * Serializable container that groups five arrays of preference records into one save object.
 */
using System;

[Serializable]
public class UserSavePVPData
{
    public HeroPrefs[] HeroPrefs;
    public SoldierPrefs[] SoldierPrefs;
    public SkillPrefs[] SkillPrefs;
    public ItemBagPrefs[] ItemBagPrefs;
    public SeedPrefs[] SeedPrefs;
}
