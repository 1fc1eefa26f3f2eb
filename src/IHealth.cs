/// <summary>
/// Damage and healing a target accepts, with an optional source id and area variants that take a
/// radius.
/// </summary>
public interface IHealth
{
    void ApplyDamage(float damage);

    void ApplyDamage(int id, float damage);

    void ApplyDamageToNeighbourOject(float damage, float radius);

    void ApplyDamageToNeighbourOject(int id, float damage, float radius);

    void AdditionHealth(int health);
}
