/*
 * Handles the Escape key for the menu screens by tracking which screen is open in a MenuState
 * value. Each Escape press looks up the current state and runs the matching close method. That
 * method plays the back sound, hides the open panel, reactivates whatever it covered and moves the
 * state one level up, so summonerDetail goes back to summonerOverall. Opening a screen happens
 * elsewhere, so those scripts must call the public setters here to keep the state in step. Other
 * scripts reach this component through the static instance.
 */
using UnityEngine;

public class BackButtonManager : MonoBehaviour
{
    [SerializeField]
    private GameObject quitPanel;
    [SerializeField]
    private GameObject throneHolder;
    [SerializeField]
    private GameObject menuUi;
    [SerializeField]
    private AudioSource backSoundClip;

    // Summoner Menu
    [SerializeField]
    private GameObject summonerPanelBg;
    [SerializeField]
    private GameObject summonerPanel;
    [SerializeField]
    private GameObject summonerOverallPanel;
    [SerializeField]
    private GameObject skillDetailPanel;
    [SerializeField]
    private GameObject minionDetailPanel;
    [SerializeField]
    private GameObject enhancementInventory;
    [SerializeField]
    private GameObject enhancementDetailPanel;
    [SerializeField]
    private GameObject summonerOverallMain;
    [SerializeField]
    private GameObject summonerDetailPanel;

    //Shop Panel
    [SerializeField]
    private GameObject shopPanel;

    //Battle Panel
    [SerializeField]
    private GameObject world;
    [SerializeField]
    private GameObject underworldCards;
    [SerializeField]
    private GameObject hellfireCards;
    [SerializeField]
    private GameObject earthCards;
    [SerializeField]
    private GameObject celestialCards;
    [SerializeField]
    private GameObject heavenCards;

    [SerializeField]
    private GameObject currency;
    [SerializeField]
    private GameObject mainCamera;
    [SerializeField]
    private GameObject towerCamera;
    [SerializeField]
    private GameObject castleHolder;
    [SerializeField]
    private GameObject[] worldStages;
    [SerializeField]
    private GameObject matchPanel;

    /// <summary>
    /// Update reads this to choose what Escape closes, so every open or close has to leave it
    /// matching the visible screen.
    /// </summary>
    private MenuState currentMenuState;

    /// <summary>
    /// Assigned in Awake by InitialiseSingleton so other scripts can find this manager.
    /// </summary>
    public static BackButtonManager instance { get; private set; }

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        InitialiseSingleton();
    }

    // Start is called before the first frame update
    void Start()
    {
        Initialise();
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so each press closes one level.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // From home, Escape shows the quit panel and sets the state to quit. No branch handles
            // quit, so further presses do nothing here.
            if (currentMenuState == MenuState.home)
            {
                backSoundClip.Play();
                quitPanel.SetActive(true);
                ChangeMenuState(MenuState.quit);
            }
            else if (currentMenuState == MenuState.summonerPanel)
            {
                CloseSummonerPanel();
            }
            else if (currentMenuState == MenuState.summonerOverall)
            {
                CloseSummonerOverallPanel();
            }
            else if (currentMenuState == MenuState.summonerDetail)
            {
                CloseSummonerDetailPanel();
            }
            else if (currentMenuState == MenuState.skillDetail)
            {
                CloseSkillDetailPanel();
            }
            else if (currentMenuState == MenuState.minionDetail)
            {
                CloseMinionDetailPanel();
            }
            else if (currentMenuState == MenuState.enhancementInventory)
            {
                CloseEnhancementInventory();
            }
            else if (currentMenuState == MenuState.enhancementDetail)
            {
                CloseEnhancementDetailPanel();
            }
            else if (currentMenuState == MenuState.shop)
            {
                CloseShopPanel();
            }
            else if (currentMenuState == MenuState.battle)
            {
                CloseBattlePanel();
            }
            else if (currentMenuState == MenuState.cardViewing)
            {
                CloseCardPanel();
            }
            else if (currentMenuState == MenuState.levelSelection)
            {
                CloseStageSelectionPanel();
            }
            else if (currentMenuState ==MenuState.levelDetails)
            {
                CloseMatchPanel();
            }
        }
    }

    /// <summary>
    /// In which case we enforce singleton behavious
    /// </summary>
    void InitialiseSingleton()
    {
        // Keeps the first instance that wakes; a later copy leaves instance pointing at the first
        // one.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Initialize data
    /// </summary>
    void Initialise()
    {
        // Assumes the scene starts on the home screen.
        currentMenuState = MenuState.home;
    }

    /// <summary>
    /// The function reverts all back to the initial state
    /// </summary>
    void CloseSummonerPanel()
    {
        // Returns straight to home by restoring the throne and main menu.
        backSoundClip.Play();
        summonerPanelBg.SetActive(false);
        summonerPanel.SetActive(false);
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        currentMenuState = MenuState.home;
    }

    void CloseSummonerOverallPanel()
    {
        backSoundClip.Play();
        // Reshows the summoner panel underneath before stepping back to summonerPanel.
        summonerPanel.SetActive(true);
        summonerOverallPanel.SetActive(false);
        currentMenuState = MenuState.summonerPanel;
    }

    void CloseSummonerDetailPanel()
    {
        backSoundClip.Play();
        summonerDetailPanel.SetActive(false);
        summonerOverallMain.SetActive(true);
        currentMenuState = MenuState.summonerOverall;
    }

    void CloseSkillDetailPanel()
    {
        backSoundClip.Play();
        skillDetailPanel.SetActive(false);
        // The skill panel is also closed through SkillUiManager's instance, so that manager has to
        // exist when this state is reached.
        SkillUiManager.instance.CloseSkillPanel();
        currentMenuState = MenuState.summonerOverall;
    }

    void CloseMinionDetailPanel()
    {
        backSoundClip.Play();
        minionDetailPanel.SetActive(false);
        // The minion, enhancement inventory and enhancement detail closes only hide their own
        // panel and go back to summonerOverall.
        currentMenuState = MenuState.summonerOverall;
    }

    void CloseEnhancementInventory()
    {
        backSoundClip.Play();
        enhancementInventory.SetActive(false);
        currentMenuState = MenuState.summonerOverall;
    }

    void CloseEnhancementDetailPanel()
    {
        backSoundClip.Play();
        enhancementDetailPanel.SetActive(false);
        currentMenuState = MenuState.summonerOverall;
    }

    void CloseCardPanel()
    {
        backSoundClip.Play();
        // All five card groups are hidden whichever one was open, so it does not matter which
        // realm was being viewed.
        underworldCards.SetActive(false);
        earthCards.SetActive(false);
        hellfireCards.SetActive(false);
        celestialCards.SetActive(false);
        heavenCards.SetActive(false);
        currentMenuState = MenuState.battle;
    }

    void CloseShopPanel()
    {
        backSoundClip.Play();
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        shopPanel.SetActive(false);
        currentMenuState = MenuState.home;
    }

    void CloseBattlePanel()
    {
        backSoundClip.Play();
        // Leaving battle swaps the tower camera back to the main camera and restores the home menu
        // objects.
        world.SetActive(false);
        currency.SetActive(true);
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        mainCamera.SetActive(true);
        towerCamera.SetActive(false);
        castleHolder.SetActive(false);
        currentMenuState = MenuState.home;
    }

    void CloseStageSelectionPanel()
    {
        backSoundClip.Play();
        // Hides only the first active stage and stops. For example, if stages 0 and 2 were both
        // active, only stage 0 is hidden.
        for(int i = 0; i < worldStages.Length; i++)
        {
            if(worldStages[i].activeInHierarchy)
            {
                worldStages[i].SetActive(false);
                break;
            }
        }
        currentMenuState = MenuState.battle;
    }

    void CloseMatchPanel()
    {
        backSoundClip.Play();
        matchPanel.SetActive(false);
        // Reactivates castleHolder, which CloseBattlePanel hides, and steps back to level
        // selection.
        castleHolder.SetActive(true);
        currentMenuState = MenuState.levelSelection;
    }

    /// <summary>
    /// Used for external changing of the state, usually in conjunctiong with close/open panel
    /// </summary>
    public void ChangeHomeState()
    {
        // These setters only record the state; the caller shows or hides the panels itself.
        currentMenuState = MenuState.home;
    }

    public void ChangeSummonerPanelState()
    {
        currentMenuState = MenuState.summonerPanel;
    }

    public void ChangeSummonerOverallState()
    {
        currentMenuState = MenuState.summonerOverall;
    }

    public void ChangeBattleState()
    {
        currentMenuState = MenuState.battle;
    }

    public void ChangeLevelSelectionState()
    {
        currentMenuState = MenuState.levelSelection;
    }

    public void OpenShopPanel()
    {
        currentMenuState = MenuState.shop;
    }

    public void OpenSummonerPanel()
    {
        currentMenuState = MenuState.summonerPanel;
    }

    /// <summary>
    /// This function is to used for configurating/jumping to a certain state
    /// </summary>
    /// <param name="_newMenuState"></param>
    public void ChangeMenuState(MenuState _newMenuState)
    {
        // Accepts any MenuState, including ones with no Escape branch such as quit.
        currentMenuState = _newMenuState;
    }

    public void QuitGame()
    {
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }
}
