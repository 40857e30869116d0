using UnityEngine;

/// <summary>
/// Carries the result of a battle to the win and lose scenes. The first copy survives scene loads;
/// a copy that a later scene brings in destroys itself.
/// </summary>
public class EndGameDetails : MonoBehaviour
{
    public static EndGameDetails instance;

    /// <summary>
    /// The player's HP share at the end, from 0 to 1, the scale of WinMenuController's star2HpRate
    /// and star3HpRate.
    /// </summary>
    public float HPrate;

    /// <summary>
    /// Seconds from the battle's start to the stop of the clock.
    /// </summary>
    public float useTime { get; set; }

    public Sprite BossImage { get; set; }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// For example 150 HP left of 200 gives 0.75.
    /// </summary>
    public void CalculateHPRate()
    {
        HPrate = PlayerStat.instance.health / PlayerStat.instance.maxHealth;
    }
}
