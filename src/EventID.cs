/// <summary>
/// Declares event names as nested enums whose members take implicit values from 0 in declaration
/// order.
/// </summary>
public class EventID
{
    public enum GameState
    {
        START, END, LAST_WAVE
    }

    public enum SceneWidget
    {
        OnFlag, OnClickFlag
    }

    public enum Player
    {
        /// <summary>
        /// Because the event bus compares keys by type and value, Player.SKILL and Support.SKILL
        /// act as separate keys.
        /// </summary>
        ACTIVE, DEAD,
        SKILL, SKILL_PICKED, SKILL_BLOCK, SKILL_UNBLOCK,
        SHOW, HIDE,
        HP_CHANGED, RE_SKIN
    }

    public enum Bag 
    {
        PICK, UNPICK, ACTION
    }

    public enum CampA
    {
        OPEN_UI, CLOSE_UI, UPGRADE_SUCCESS, HP_CHANGED, CURRENT_HP_CHANGED
    }

    public enum Currency
    {
        /// <summary>
        /// Lowercase member names make ToString() return lowercase text, such as gold.
        /// </summary>
        gold, diamond, star 
    }

    public enum Notification
    {
        Hero, Soldier, Skill, Achievement
    }

    public enum Support 
    {
        SKILL, SKILL_PICKED, SKILL_BLOCK, SKILL_UNBLOCK
    }
}
