/// <summary>
/// Skill 2 of hero 90006 spawns six of these around the hero: each hits every IHealth within
/// radius on targetLayerMask (the prefab's mask outside PvP) once, for damage credited to id.
/// </summary>
public class Skill3__90006 : Skill1__90005
{
    [UnityEngine.HideInInspector] public PlayerController _player;
}
