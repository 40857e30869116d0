/// <summary>
/// How a SkillNEW works; its name is shown to the player.
/// </summary>
public enum SkillType
{
    Passive,
    Buff,
    Projectile,
    Direct,
    SpawnMinion
}
