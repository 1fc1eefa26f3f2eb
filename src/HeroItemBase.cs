/// <summary>
/// A hero's base data (an asset the scene's hero refers to).
/// </summary>
public class HeroItemBase : UnityEngine.Object
{
    public int baseHp;
    public int baseAtk;
    public int baseArmor;
    public float baseHpRatio;
    public float baseAtkRatio;
    public float atkSpeed;
    public float moveSpeed;
    public float atkRange;
    public float rangeSkill;
    public float lookRange;
    public float chanceOfAtk1;
    public float chanceOfAtk2;
    public float chanceOfAtk3;
}
