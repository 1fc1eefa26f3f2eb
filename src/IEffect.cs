/// <summary>
/// Status effects a unit can receive; Stun and BuffDragon take a duration.
/// </summary>
public interface IEffect
{
    void Slow();

    void Stun(float time);

    void BuffDragon(float time);

    void LifeSteal();
}
