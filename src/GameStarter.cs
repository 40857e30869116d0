using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the battle's start sequence: a countdown on the HUD while the bosses play their intro.
/// Minions, bosses and sub summoners wait for gameIsReady, which turns on when the countdown ends.
/// </summary>
public class GameStarter : MonoBehaviour
{
    [SerializeField]
    private int countdownSeconds = 3;
    [SerializeField]
    private Text countdownText;

    public static GameStarter singleton;

    public bool gameIsReady { get; private set; }

    void Awake()
    {
        singleton = this;
    }

    void Start()
    {
        StartCoroutine(IEnCountdown());
    }

    /// <summary>
    /// Shows each number for one second of scaled time, so a pause also holds the countdown.
    /// </summary>
    IEnumerator IEnCountdown()
    {
        countdownText.gameObject.SetActive(true);

        for (int i = countdownSeconds; i > 0; i--)
        {
            countdownText.text = i.ToString();

            yield return new WaitForSeconds(1f);
        }

        countdownText.gameObject.SetActive(false);

        gameIsReady = true;
    }
}
