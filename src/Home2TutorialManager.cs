using UnityEngine;

/// <summary>
/// The second home tutorial. The free gold is made ready at once and an arrow points at it;
/// collecting it (RewardObjectBehaviour.OnTab) hides the arrow and points at a minion, and
/// opening a minion's details (ViewMinionDetailButton) hides that pointer.
/// </summary>
public class Home2TutorialManager : MonoBehaviour
{
    [SerializeField]
    private RewardObjectBehaviour rewardObject;
    [SerializeField]
    private GameObject goldArrow;
    [SerializeField]
    private GameObject minionIndicator;

    public static Home2TutorialManager singleton;

    private void Awake()
    {
        singleton = this;
    }

    private void Start()
    {
        // The tutorial skips the reward's countdown, so the gold is ready without waiting.
        rewardObject.ReadyReward();
        goldArrow.SetActive(true);
    }

    public void DisableGoldArrow()
    {
        goldArrow.SetActive(false);
        minionIndicator.SetActive(true);
    }

    public void BtnDisableMinionIndicator()
    {
        minionIndicator.SetActive(false);
    }
}
