using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialogue, found by its key, one line at a time on the dialogue panel. The panel's
/// next button shows the following line; after the last line the panel closes and OnDialogueEnd
/// is raised. Starting a dialogue while another is open replaces it.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// One dialogue: the key callers start it by and the lines in order.
    /// </summary>
    [System.Serializable]
    public class Dialogue
    {
        public string key;
        public string[] lines;
    }

    [SerializeField]
    private List<Dialogue> dialogues;
    [SerializeField]
    private GameObject dialoguePanel;
    [SerializeField]
    private Text dialogueText;

    public static DialogueManager instance;

    /// <summary>
    /// Raised each time a dialogue closes after its last line.
    /// </summary>
    public event System.Action OnDialogueEnd;

    private Dialogue currentDialogue;
    private int currentLine;

    private void Awake()
    {
        instance = this;
    }

    public void StartDialogue(string key)
    {
        currentDialogue = dialogues.Find(d => d.key == key);
        currentLine = 0;

        dialogueText.text = currentDialogue.lines[0];
        dialoguePanel.SetActive(true);
    }

    /// <summary>
    /// The wait is on scaled time and runs on the object that started the coroutine.
    /// </summary>
    public IEnumerator StartDialogueWithDelay(string key, float delay)
    {
        yield return new WaitForSeconds(delay);
        StartDialogue(key);
    }

    /// <summary>
    /// The dialogue panel's next button.
    /// </summary>
    public void BtnNextLine()
    {
        currentLine++;

        if (currentLine < currentDialogue.lines.Length)
        {
            dialogueText.text = currentDialogue.lines[currentLine];
            return;
        }

        // Cleared before the event, so a handler can start the next dialogue at once.
        currentDialogue = null;
        dialoguePanel.SetActive(false);

        if (OnDialogueEnd != null)
        {
            OnDialogueEnd();
        }
    }
}
