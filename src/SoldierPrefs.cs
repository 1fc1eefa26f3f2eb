/*
 * Serializable save record of three integers, where Level only reads m_level.
 */
using System;

[Serializable]
public class SoldierPrefs
{
    public int Unlock;
    public int Soul;
    public int m_level;

    public int Level
    {
        get { return m_level; }
    }
}
