/// <summary>
/// Who a SkillBuff acts on.
/// </summary>
public enum BuffTarget
{
    EnemyBoss,
    EnemyMinion,
    Summoner,
    AllyMinion,
    Player
}
