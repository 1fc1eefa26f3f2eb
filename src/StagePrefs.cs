/*
 * Serializable save record of three plain integers, with no logic of its own.
 */
using System;

[Serializable]
public class StagePrefs
{
    public int unlock;
    public int starCondition;
    public int level;
}
