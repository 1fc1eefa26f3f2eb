/// <summary>
/// A soldier type's base data (an asset the soldier and its icon refer to).
/// </summary>
public class SoldierItemBase : UnityEngine.Object
{
    public int cost;
    public int baseHp;
    public int baseAtk;
    public int baseArmor;
    public float atkRange;
    public float rangeSkill;
    public float atkSpeed;
    public float moveSpeed;
    public float cdSkill;
}
