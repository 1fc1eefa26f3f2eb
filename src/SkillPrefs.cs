/*
 * Saved level of one skill; GameStatic starts all four at level 1.
 */
using System;

[Serializable]
public class SkillPrefs
{
    public int level;
}
