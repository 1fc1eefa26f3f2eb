/// <summary>
/// Skill 2 of hero 90005: spawned on the target, it hits every IHealth within radius on
/// targetLayerMask once, for damage credited to id, then vanishes, as skill 1 does.
/// </summary>
public class Skill2__90005 : Skill1__90005
{
}
