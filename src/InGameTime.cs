using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle clock, on "HUDCanvas". It counts from the end of the start sequence until
/// StopStageTimer. The clock text stays hidden during the boss fight and shows only for the
/// seconds given to CheckTimerDisplay.
/// </summary>
public class InGameTime : MonoBehaviour
{
    [SerializeField]
    private Text timerText;

    private float elapsedTime;
    private bool timerStopped;
    private float displayTimer;

    void Start()
    {
        timerText.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!GameStarter.singleton.gameIsReady || timerStopped)
        {
            return;
        }

        // Scaled time, so a pause (time scale 0) stops the clock.
        elapsedTime += Time.deltaTime;

        if (displayTimer > 0f)
        {
            displayTimer -= Time.deltaTime;

            UpdateTimerText();

            if (displayTimer <= 0f)
            {
                timerText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stops the clock and hands the elapsed seconds to the end of game details.
    /// </summary>
    public void StopStageTimer()
    {
        timerStopped = true;

        EndGameDetails.instance.useTime = elapsedTime;
    }

    /// <summary>
    /// Shows the clock for the given seconds; a new call restarts that span.
    /// </summary>
    public void CheckTimerDisplay(int _seconds)
    {
        displayTimer = _seconds;

        UpdateTimerText();
        timerText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Minutes and seconds, as the win screen shows the time: 125.4 seconds gives "02:05".
    /// </summary>
    void UpdateTimerText()
    {
        TimeSpan timespan = TimeSpan.FromSeconds(elapsedTime);

        timerText.text = string.Format("{0:D2}:{1:D2}", timespan.Minutes, timespan.Seconds);
    }
}
