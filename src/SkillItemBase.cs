/// <summary>
/// A hero skill's data: its cooldown in seconds.
/// </summary>
public class SkillItemBase : UnityEngine.Object
{
    public int cooldown;
}
