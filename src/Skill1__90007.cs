/// <summary>
/// Skill 1 of hero 90007: spawned on the hero, it hits every IHealth within radius on
/// targetLayerMask (the prefab's mask outside PvP) once, for damage with no attacker id, then
/// vanishes.
/// </summary>
public class Skill1__90007 : Skill1__90005
{
    protected override void Hit(IHealth health)
    {
        health.ApplyDamage(damage);
    }
}
