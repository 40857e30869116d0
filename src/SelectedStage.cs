using UnityEngine;

/// <summary>
/// The stage chosen on the world map, carried across scene loads into the battle and back home.
/// StageSelectionUI fills it before a match; the battle records the win in wonStage and
/// wonStarRank, which StageSelectionUI applies on the return home and then clears with Reset.
/// </summary>
public class SelectedStage : MonoBehaviour
{
    public static SelectedStage instance { get; private set; }

    public int selectedWorld;
    public int selectedStage;
    // 0 easy, 1 normal, anything else hard.
    public int selectedDifficulty;
    // -1 when the stage's boss casts no summoner skills.
    public int selectedBossIndex = -1;
    public int selectedBossSkillLevel;
    public string stageSceneName;
    public Sprite selectedBossPortrait;

    public bool wonStage;
    public int wonStarRank;

    /// <summary>
    /// The first copy is kept for the whole game; a copy brought in by a later scene load removes
    /// itself, so the choice made at home is the one the battle reads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clears the won match only; the world stays selected so the map reopens on it.
    /// </summary>
    public void Reset()
    {
        wonStage = false;
        wonStarRank = 0;
    }
}
