using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the battle's start wait while the bosses play their intro.
/// Minions, bosses and sub summoners wait for gameIsReady, which turns on when the wait ends.
/// </summary>
public class GameStarter : MonoBehaviour
{
    [SerializeField]
    private float startSeconds = 3f;

    public static GameStarter singleton;

    public bool gameIsReady { get; private set; }

    void Awake()
    {
        singleton = this;
    }

    /// <summary>
    /// Waits in scaled time, so a pause also holds the start.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(startSeconds);

        gameIsReady = true;
    }
}
