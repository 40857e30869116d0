/*
 * Drives the battle scene's end-of-stage flow, pause menu and back-story land scroll, and
 * publishes itself through a static instance set in Awake. CheckWin and CheckLose stop the stage
 * timer, show a result panel and despawn pooled bosses. Chained Invoke delays then show Transition
 * and load a scene chosen by winGame, loseGame or the tutorial flag. Retry and quit share
 * SceneChange, which isQuit switches. While moveLand is set, Update eases LandHolder toward the
 * marker indexed by StageCur.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour {
	public static UIController instance { get; private set; }

    public int Score;
    public Text scoreBoard;
    public int StageCur;
    public int MaxStage;
    public Image BossPic;
    public Text StageBoard;
    public Text LevelShowText;
    public int Level;
    public GameObject Transition;
    public string winLoadLevel;
    public string loseLoadLevel;

    public RectTransform LandHolder;
    public RectTransform[] LandMovePosition;
    [HideInInspector]
    public bool moveLand;

    public GameObject pauseMenu;
    private bool isQuit;

    public GameObject WinPanel;
    public GameObject LosePanel;
    public InGameTime GameTime;
    public GameObject SpawnLand;

    private bool winGame;
    private bool loseGame;

    void Awake () {
		instance = this;
	}

    void Start () {
	}

	void Update () {
		
		if(moveLand){
            MoveLand();
        }

    }

    public void CheckWin(){
        GameTime.StopStageTimer();
        if(!MinionSpawner.singleton.isTutorial)
        {
            EndGameDetails.instance.CalculateHPRate();

            //activate win panel
            WinPanel.SetActive(true);

            //all monster killed
            PoolBoss.DespawnAllPrefabs();

            winGame = true;
            SelectedStage.instance.wonStage = true;
            // Timing on a win: the panel shows at once, Transition shows at 3 s, and the scene
            // loads at 6.2 s (3 plus LoadNextLevel's 3.2).
            Invoke("CallTransition", 3f);
        }else
        {
            DialogueManager.instance.StartDialogue("Tutorial 15");
            TSAnalytic.ReportLevelComplete("Tutorial_Battle", 0);
            // In tutorial mode the win dialogue starts first, and the panel follows 0.1 s later.
            Invoke("TutorialWin", 0.1f);
        }
    }

    public void TutorialWin()
    {
        WinPanel.SetActive(true);
        Invoke("CallTransition", 3f);
    }

    public void CheckLose()
    {
        EndGameDetails.instance.BossImage = BossPic.sprite;
        GameTime.StopStageTimer();
        //activate lose panel
        LosePanel.SetActive(true);

        //despawn boss that have been spawned
        PoolBoss.DespawnAllPrefabs();
        SpawnLand.SetActive(false);

        loseGame = true;
        // Timing on a loss: Transition shows at 3.2 s and the scene loads at 6.4 s.
        Invoke("CallTransition", 3.2f);
    }

    void CallTransition(){
        Transition.SetActive(true);
        Invoke("LoadNextLevel", 3.2f);
    }

    void LoadNextLevel(){
        // Outside the tutorial, a scene loads only if winGame or loseGame was set by CheckWin or
        // CheckLose. With neither flag set, nothing loads.
        if(!MinionSpawner.singleton.isTutorial)
        {
            if (winGame)
            {
                SceneLoader.singleton.LoadScene(winLoadLevel);
            }
            if (loseGame)
            {
                SceneLoader.singleton.LoadScene(loseLoadLevel);
            }
        }else
        {
            SceneLoader.singleton.LoadScene("Tutorial_Win");
        }
    }

    // move camera land, only for showing back story
    public void MoveLand(){
        // With t = deltaTime*2, each frame covers a fixed fraction of the remaining gap, about
        // 3.3% at 60 fps, so the motion eases out. The Lerp never lands exactly, so the 1-unit
        // check below ends the move. StageCur must be a valid index into LandMovePosition.
        LandHolder.anchoredPosition = Vector3.Lerp(LandHolder.anchoredPosition, LandMovePosition[StageCur].anchoredPosition, Time.deltaTime * 2);
        if(Vector3.Distance(LandHolder.anchoredPosition, LandMovePosition[StageCur].anchoredPosition) <= 1f)
            moveLand = false;
    }

    public void pausebtn(){
        pauseMenu.SetActive(true);
        // A timeScale of 0 freezes scaled time, including pending Invoke timers.
        Time.timeScale = 0;
    }

    public void resumeBtn(){
        pauseMenu.SetActive(false);
        // Resuming sets 1.1, not 1, so play runs 10% faster than real time.
        Time.timeScale = 1.1f;
    }

    public void retryBtn(){
        Transition.SetActive(true);
        isQuit = false;
        // The 2.5 s Invoke waits on scaled time. Restoring timeScale on the next line is what lets
        // it fire when this is pressed from the paused menu.
        Invoke("SceneChange", 2.5f);
        Time.timeScale = 1.1f;
    }

    public void quitBtn(){
        Transition.SetActive(true);
        isQuit = true;
        Invoke("SceneChange", 2.5f);
        Time.timeScale = 1.1f;
    }

    void SceneChange(){
        if(isQuit){
            SceneLoader.singleton.LoadScene("Home");
        } else {
            // Retry reloads the active scene by its name.
            SceneLoader.singleton.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
