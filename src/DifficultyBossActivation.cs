using UnityEngine;

/// <summary>
/// Holds every difficulty's bosses of a stage, all inactive in the scene, and brings up the set of
/// the selected difficulty: 0 easy, 1 normal, any other value hard. The side bosses can be left
/// empty for a difficulty without sub-bosses. The chosen set also becomes the minion spawner's
/// main, left and right boss.
/// </summary>
public class DifficultyBossActivation : MonoBehaviour
{
    public BossBehaviour easyBoss;
    public BossBehaviour mediumBoss;
    public BossBehaviour hardBoss;
    public BossBehaviour easyLeftBoss;
    public BossBehaviour easyRightBoss;
    public BossBehaviour mediumLeftBoss;
    public BossBehaviour mediumRightBoss;
    public BossBehaviour hardLeftBoss;
    public BossBehaviour hardRightBoss;

    public static DifficultyBossActivation instance;

    private BossBehaviour mainBoss;
    private BossBehaviour leftBoss;
    private BossBehaviour rightBoss;

    /// <summary>
    /// The bosses come up in Awake, before any Start, because the minion pool manager and the
    /// boss skill manager look for the active main boss in their Start.
    /// </summary>
    void Awake()
    {
        instance = this;

        int difficulty = SelectedStage.instance.selectedDifficulty;

        if (difficulty == 0)
        {
            mainBoss = easyBoss;
            leftBoss = easyLeftBoss;
            rightBoss = easyRightBoss;
        }
        else if (difficulty == 1)
        {
            mainBoss = mediumBoss;
            leftBoss = mediumLeftBoss;
            rightBoss = mediumRightBoss;
        }
        else
        {
            mainBoss = hardBoss;
            leftBoss = hardLeftBoss;
            rightBoss = hardRightBoss;
        }

        mainBoss.gameObject.SetActive(true);

        if (leftBoss != null)
        {
            leftBoss.gameObject.SetActive(true);
        }

        if (rightBoss != null)
        {
            rightBoss.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Done in Start, when the minion spawner has set its singleton in Awake.
    /// </summary>
    void Start()
    {
        MinionSpawner.singleton.mainBoss = mainBoss;
        MinionSpawner.singleton.leftBoss = leftBoss;
        MinionSpawner.singleton.rightBoss = rightBoss;
    }
}
