/// <summary>
/// Attack and skill actions a fighter exposes: three attacks and four skills, each called with no
/// arguments.
/// </summary>
public interface IAttack
{
    void Attack1();

    void Attack2();

    void Attack3();

    void Skill1();

    void Skill2();

    void Skill3();

    void Skill4();
}
