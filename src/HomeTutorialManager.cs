/*
 * Runs the home-screen tutorial as a chain of dialogues, each of which reveals one indicator
 * object when it ends. Start plays "Tutorial 1" after a 1-second delay, and each button handler
 * plays the next dialogue after 0.5 seconds. Before starting a dialogue, a handler subscribes a
 * Show method to DialogueManager's OnDialogueEnd. That Show method unsubscribes itself on the next
 * dialogue end. The last button reports the tutorial as complete and loads the battle scene.
 */
using UnityEngine;

public class HomeTutorialManager : MonoBehaviour
{
    [SerializeField]
    private GameObject battleIndicator;
    [SerializeField]
    private GameObject worldIndicator;
    [SerializeField]
    private GameObject stageIndicator;
    [SerializeField]
    private GameObject startIndicator;

    private void Start()
    {
        // The handler is attached before the delayed dialogue starts, so it is already listening
        // when that dialogue finishes.
        DialogueManager.instance.OnDialogueEnd += ShowBattleIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 1", 1));
    }

    public void BtnShowWorldIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowWorldIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 2", 0.5f));
    }

    public void BtnShowStageIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowStageIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 3", 0.5f));
    }


    public void BtnShowStartIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowStartIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 4", 0.5f));
    }

    public void BtnLoadBattleScene()
    {
        TSAnalytic.ReportLevelComplete("Tutorial_Home", 0);
        // Invoke finds the method by its string name, so renaming LoadBattleScene silently stops
        // the scene load. The 3-second delay runs on scaled time.
        Invoke("LoadBattleScene", 3);
    }

    private void LoadBattleScene()
    {
        SceneLoader.singleton.LoadScene("Tutorial_Battle");
    }

    private void ShowBattleIndicator()
    {
        battleIndicator.SetActive(true);
        // Removing itself keeps any later dialogue's end from activating this indicator again.
        DialogueManager.instance.OnDialogueEnd -= ShowBattleIndicator;
    }

    private void ShowWorldIndicator()
    {
        worldIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowWorldIndicator;
    }

    private void ShowStageIndicator()
    {
        stageIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowStageIndicator;
    }

    private void ShowStartIndicator()
    {
        startIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowStartIndicator;
    }
}
