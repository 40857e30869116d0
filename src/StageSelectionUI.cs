/*
 * Runs the stage-selection menu. It tracks which world is on screen, which throne room is chosen,
 * and which stage and difficulty are picked in the match panel, and it copies progress between the
 * scene's StageDetails and ThroneSummoner objects and SaveDataManager.saveData. Start caches the
 * shared SelectedStage and SaveDataManager singletons and loads saved progress when
 * SummonerManager reports its first load. If SelectedStage says the last stage was won, Start also
 * records that result, unlocks the follow-up stage and difficulties, and saves. Menu buttons call
 * the public methods, which show and hide world castles, paths, cards and panels and report the
 * menu state to BackButtonManager. StartMatch writes the chosen stage, difficulty and boss data
 * into SelectedStage before LoadLevel loads the stage scene, and world indexes 0 to 4 select the
 * underworld, hellfire, earth, freeze and celestial stage arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance to wake. Later instances leave it unchanged, so with
    /// duplicates it keeps pointing at the first one.
    /// </summary>
    public static StageSelectionUI instance { get; private set; }

    /// <summary>
    /// Index of the world on screen. It indexes worldIcons, worldCastles, worldPaths, worldCards
    /// and worldNames in parallel, and it picks the stage array in SetNextStageName. It is read
    /// from SelectedStage in Start and written back in StartMatch.
    /// </summary>
    int currentWorld;

    [Header("World")]
    [SerializeField] Text worldName;
    /// <summary>
    /// Shows the name of the first stage flagged isNext in the current world, or "Completed" when
    /// SetNextStageName finds none.
    /// </summary>
    [SerializeField] Text nextUnlockStageName;
    /// <summary>
    /// These world arrays share the world index, so each one needs an entry for every value
    /// currentWorld can take.
    /// </summary>
    [SerializeField] GameObject[] worldCastles;
    [SerializeField] GameObject[] worldCards;
    [SerializeField] Image[] worldButtons;
    [SerializeField] Image[] worldIcons;
    [SerializeField] string[] worldNames;
    /// <summary>
    /// Its length sets how many entries are copied from the save and which index counts as the last
    /// world in WorldCompleted. OpenMatchPanel reads entries 1 and 2 to gate the side buttons.
    /// </summary>
    [SerializeField] bool[] worldUnlocked;
    [SerializeField] GameObject[] worldPaths;

    [Header("Throne Room")]
    [SerializeField] GameObject throneRoomUiParent;
    /// <summary>
    /// Indexed by throneRoomSelected. ToggleCurrentThroneRoom switches only the entry for the
    /// current room.
    /// </summary>
    [SerializeField] GameObject[] openThroneRoomUiButtons;
    [SerializeField] Button[] throneRoomPickerButtons;
    [SerializeField] GameObject[] throneRoomObject;
    /// <summary>
    /// WorldCompleted sets entry n+1 when world n is finished, so throne room n+1 opens together
    /// with world n+1. Each entry gates the picker button at the same index.
    /// </summary>
    [SerializeField] bool[] throneUnlocked;

    /// <summary>
    /// The four arrays belong to throne rooms 0 to 3. A summoner's model is switched on once
    /// SummonerManager reports that summoner unlocked, and nothing in this class switches a model
    /// off again.
    /// </summary>
    [SerializeField] ThroneSummoner[] throne0Summoners;
    [SerializeField] ThroneSummoner[] throne1Summoners;
    [SerializeField] ThroneSummoner[] throne2Summoners;
    [SerializeField] ThroneSummoner[] throne3Summoners;

    [Header("World Stages")]
    [SerializeField] StageDetails[] underworldStages;
    [SerializeField] StageDetails[] hellfireStages;
    [SerializeField] StageDetails[] earthStages;
    [SerializeField] StageDetails[] freezeStages;
    [SerializeField] StageDetails[] celestialStages;

    [Header("Match Panel")]
    [SerializeField] GameObject matchPanel;
    [SerializeField] GameObject CastleHolder;
    [SerializeField] Text matchName;
    [SerializeField] Text matchDescription;
    [SerializeField] Image matchIcon;

    [SerializeField] Image drop1Icon;
    [SerializeField] Image drop2Icon;

    [SerializeField] Button buttonEasy;
    [SerializeField] Button buttonMedium;
    [SerializeField] Button buttonHard;
    [SerializeField] Button buttonLeftSub;
    [SerializeField] Button buttonRightSub;
    [SerializeField] Button buttonLeftMode;
    [SerializeField] Button buttonRightMode;

    /// <summary>
    /// Entries 0 and 1 cover the left and right side buttons while worlds 1 and 2 respectively are
    /// still locked.
    /// </summary>
    [SerializeField] GameObject[] lockGO;

    [SerializeField] Image buttonEasyImg;
    [SerializeField] Image buttonMediumImg;
    [SerializeField] Image buttonHardImg;

    /// <summary>
    /// For the chosen difficulty, the first highestStar images are lit and the rest are dimmed. For
    /// example, a best of 2 lights stars[0] and stars[1] and leaves stars[2] dark.
    /// </summary>
    [SerializeField] Image[] stars;

    [SerializeField] LoadLevel loadLevel;

    /// <summary>
    /// Cached SelectedStage singleton. It carries the player's choice into the battle scene and the
    /// battle result back to this menu.
    /// </summary>
    SelectedStage selectedStageSing;

    /// <summary>
    /// Stage last opened in the match panel. ChangeDifficulty and StartMatch read it, so
    /// OpenMatchPanel has to run before them.
    /// </summary>
    StageDetails selectedStageDetail;

    SaveDataManager saveDataManager;

    /// <summary>
    /// 0 is easy, 1 medium and 2 hard. It is reset to 0 every time the match panel opens.
    /// </summary>
    int selectedDifficulty;
    /// <summary>
    /// Index of the throne room on display. It stays 0 until the saved choice is read.
    /// </summary>
    int throneRoomSelected;

    public Animator FadeScreenEffect;

    /// <summary>
    /// Cleared at the end of GetStageProgressionFromSaveFile.
    /// </summary>
    bool firstTimeLoad = true;
    /// <summary>
    /// Recomputed from the save at the start of each UnlockNewStageAfterWon call.
    /// </summary>
    bool firstTimeCompleteAll = true;
    bool firstTimeLoaded;

    /// <summary>
    /// Awake runs before any Start, so other scripts can use instance in their own Start.
    /// </summary>
    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both singletons have to be cached before the calls below, because those methods read
        // saveDataManager and selectedStageSing.
        selectedStageSing = SelectedStage.instance;
        saveDataManager = SaveDataManager.singleton;

        // Saved progress is copied into the scene objects only when
        // SummonerManager.firstTimeLoaded is set. Otherwise the inspector values of the arrays
        // stand.
        if (SummonerManager.singleton.firstTimeLoaded)
        {
            GetStageProgressionFromSaveFile();
        }

        // This runs after the load, so the win is applied on top of the restored StageDetails
        // values rather than being overwritten by them.
        if (selectedStageSing.wonStage)
        {
            UnlockNewStageAfterWon();
        }

        // Read after UnlockNewStageAfterWon, which calls selectedStageSing.Reset(), so it takes
        // whatever selectedWorld holds at that point.
        currentWorld = SelectedStage.instance.selectedWorld;
    }

    //saved data loaded
    public void GetStageProgressionFromSaveFile()
    {
        // Copies entry by entry into the existing inspector array, so its length stays fixed by
        // the scene.
        for(int i=0; i<worldUnlocked.Length; i++)
        {
            worldUnlocked[i] = saveDataManager.saveData.worldUnlocked[i];
        }

        // Starts at index 1, so throne room 0's unlocked flag and picker button keep their
        // inspector state.
        for(int i=1; i<throneRoomPickerButtons.Length; i++)
        {
            throneUnlocked[i] = saveDataManager.saveData.throneUnlocked[i]; //get the data from saved data
            throneRoomPickerButtons[i].interactable = throneUnlocked[i]; // set button interact
            
        }

        // Hides the room shown so far, before the saved choice replaces throneRoomSelected.
        ToggleCurrentThroneRoom(false);

        throneRoomSelected = saveDataManager.saveData.throneChosen;

        // Shows the opener button of the saved room. ChooseThroneRoom below sets it active again
        // and also writes throneChosen back and saves the file.
        openThroneRoomUiButtons[throneRoomSelected].SetActive(true);

        // Shows the saved room and its unlocked summoners and closes the picker panel, using the
        // same path as a player's choice.
        ChooseThroneRoom(throneRoomSelected);

        // Each stage takes its completed, isNext and difficulty-unlock flags and its best star
        // count per difficulty from the save arrays at the same index. The save's "Normal" arrays
        // feed highestStarMedium.
        for(int i = 0; i<underworldStages.Length; i++)
        {
            underworldStages[i].completed = saveDataManager.saveData.underworldStageCompleted[i];
            underworldStages[i].isNext = saveDataManager.saveData.underworldStageIsNext[i];
            underworldStages[i].mediumUnlocked = saveDataManager.saveData.underworldStageMediumUnlocked[i];
            underworldStages[i].hardUnlocked = saveDataManager.saveData.underworldStageHardUnlocked[i];

            underworldStages[i].highestStarEasy = saveDataManager.saveData.underworldStageStarEasy[i];
            underworldStages[i].highestStarMedium = saveDataManager.saveData.underworldStageStarNormal[i];
            underworldStages[i].highestStarHard = saveDataManager.saveData.underworldStageStarHard[i];
        }

        for (int i = 0; i < hellfireStages.Length; i++)
        {
            hellfireStages[i].completed = saveDataManager.saveData.hellfireStageCompleted[i];
            hellfireStages[i].isNext = saveDataManager.saveData.hellfireStageIsNext[i];
            hellfireStages[i].mediumUnlocked = saveDataManager.saveData.hellfireStageMediumUnlocked[i];
            hellfireStages[i].hardUnlocked = saveDataManager.saveData.hellfireStageHardUnlocked[i];

            hellfireStages[i].highestStarEasy = saveDataManager.saveData.hellfireStageStarEasy[i];
            hellfireStages[i].highestStarMedium = saveDataManager.saveData.hellfireStageStarNormal[i];
            hellfireStages[i].highestStarHard = saveDataManager.saveData.hellfireStageStarHard[i];
        }

        for (int i = 0; i < earthStages.Length; i++)
        {
            earthStages[i].completed = saveDataManager.saveData.earthStageCompleted[i];
            earthStages[i].isNext = saveDataManager.saveData.earthStageIsNext[i];
            earthStages[i].mediumUnlocked = saveDataManager.saveData.earthStageMediumUnlocked[i];
            earthStages[i].hardUnlocked = saveDataManager.saveData.earthStageHardUnlocked[i];

            earthStages[i].highestStarEasy = saveDataManager.saveData.earthStageStarEasy[i];
            earthStages[i].highestStarMedium = saveDataManager.saveData.earthStageStarNormal[i];
            earthStages[i].highestStarHard = saveDataManager.saveData.earthStageStarHard[i];
        }

        // The summoner flags come from SummonerManager, not from the save. This loop and the three
        // after it do the same work as CheckThroneSummoner.
        for(int i=0; i<throne0Summoners.Length; i++)
        {
            throne0Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne0Summoners[i].summonerId).unlocked;
            if (throne0Summoners[i].unlocked)
            {
                throne0Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne1Summoners.Length; i++)
        {
            throne1Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne1Summoners[i].summonerId).unlocked;
            if (throne1Summoners[i].unlocked)
            {
                throne1Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne2Summoners.Length; i++)
        {
            throne2Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne2Summoners[i].summonerId).unlocked;
            if (throne2Summoners[i].unlocked)
            {
                throne2Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne3Summoners.Length; i++)
        {
            throne3Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne3Summoners[i].summonerId).unlocked;
            if (throne3Summoners[i].unlocked)
            {
                throne3Summoners[i].modelObj.SetActive(true);
            }
        }

        firstTimeLoad = false;
        // Same call and index that ChooseThroneRoom just made.
        RewardManager.singleton.SetCurrentChest(throneRoomSelected);
    }

    /// <summary>
    /// Brightens the current world's icon to full colour, shows its castle, plays the
    /// "BlackFadeOUt" animator state and sets the world title. The state name has to match the
    /// Animator exactly for Play to find it.
    /// </summary>
    void OpenCurrentWorld()
    {
        worldIcons[currentWorld].color = new Color(1f, 1f, 1f, 1f);
        worldCastles[currentWorld].SetActive(true);
        FadeScreenEffect.Play("BlackFadeOUt");
        worldName.text = worldNames[currentWorld];
    }

    /// <summary>
    /// Dims the icon to half grey and hides the current world's path and castle. Its card list is
    /// left as it is.
    /// </summary>
    void CloseCurrentWorld()
    {
        worldIcons[currentWorld].color = new Color(.5f, .5f, .5f, 1f);
        worldPaths[currentWorld].SetActive(false);
        worldCastles[currentWorld].SetActive(false);
    }

    /// <summary>
    /// Finds the first stage flagged isNext in the current world's array and shows its name, and
    /// the return skips the fallback text. If no stage is flagged, or currentWorld is outside 0 to
    /// 4, the label shows "Completed". For example, if earth stages 0 to 2 are completed and stage
    /// 3 is isNext, world 2 shows stage 3's name.
    /// </summary>
    void SetNextStageName()
    {
        switch (currentWorld)
        {
            case 0:

                for (int i = 0; i < underworldStages.Length; i++)
                {
                    if (underworldStages[i].isNext)
                    {
                        nextUnlockStageName.text = underworldStages[i].stageName;
                        return;
                    }
                }

                break;

            case 1:

                for (int i = 0; i < hellfireStages.Length; i++)
                {
                    if (hellfireStages[i].isNext)
                    {
                        nextUnlockStageName.text = hellfireStages[i].stageName;
                        return;
                    }
                }

                break;

            case 2:

                for (int i = 0; i < earthStages.Length; i++)
                {
                    if (earthStages[i].isNext)
                    {
                        nextUnlockStageName.text = earthStages[i].stageName;
                        return;
                    }
                }

                break;

            case 3:

                for (int i = 0; i < freezeStages.Length; i++)
                {
                    if (freezeStages[i].isNext)
                    {
                        nextUnlockStageName.text = freezeStages[i].stageName;
                        return;
                    }
                }

                break;

            case 4:

                for (int i = 0; i < celestialStages.Length; i++)
                {
                    if (celestialStages[i].isNext)
                    {
                        nextUnlockStageName.text = celestialStages[i].stageName;
                        return;
                    }
                }

                break;

            default:

                break;
        }

        nextUnlockStageName.text = "Completed";
    }

    /// <summary>
    /// Hides the icons of locked worlds and turns off their raycast targets so they cannot be
    /// clicked. The unlocked icons are bright for the current world and grey for the others. The
    /// loop runs over worldIcons, so worldUnlocked and worldButtons need at least as many entries.
    /// </summary>
    void ShowWorldIcons()
    {
        for (int i = 0; i < worldIcons.Length; i++)
        {
            if (worldUnlocked[i])
            {
                worldIcons[i].gameObject.SetActive(true);
                worldButtons[i].raycastTarget = true;

                if(i == currentWorld)
                    worldIcons[i].color = new Color(1f, 1f, 1f, 1f);
                else
                    worldIcons[i].color = new Color(.5f, .5f, .5f, 1f);

            }
            else
            {
                worldIcons[i].gameObject.SetActive(false);
                worldButtons[i].raycastTarget = false;
            }
        }
    }

    /// <summary>
    /// Asks SummonerManager again for each summoner in all four throne rooms and switches on the
    /// models of the unlocked ones, so newly unlocked summoners appear without reloading the save.
    /// </summary>
    public void CheckThroneSummoner()
    {
        for (int i = 0; i < throne0Summoners.Length; i++)
        {
            throne0Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne0Summoners[i].summonerId).unlocked;
            if (throne0Summoners[i].unlocked)
            {
                throne0Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne1Summoners.Length; i++)
        {
            throne1Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne1Summoners[i].summonerId).unlocked;
            if (throne1Summoners[i].unlocked)
            {
                throne1Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne2Summoners.Length; i++)
        {
            throne2Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne2Summoners[i].summonerId).unlocked;
            if (throne2Summoners[i].unlocked)
            {
                throne2Summoners[i].modelObj.SetActive(true);
            }
        }

        for (int i = 0; i < throne3Summoners.Length; i++)
        {
            throne3Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne3Summoners[i].summonerId).unlocked;
            if (throne3Summoners[i].unlocked)
            {
                throne3Summoners[i].modelObj.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Only shows the picker panel. ChooseThroneRoom hides it again.
    /// </summary>
    public void OpenThroneRoomSelectionPanel()
    {
        throneRoomUiParent.SetActive(true);
    }

    /// <summary>
    /// The order matters. The old room has to be hidden before throneRoomSelected changes, because
    /// ToggleCurrentThroneRoom acts on whatever index is current. The choice is saved to file at
    /// once, then the new room, its summoners and its chest are applied and the picker is closed.
    /// </summary>
    public void ChooseThroneRoom(int _throneRoomIndex)
    {
        ToggleCurrentThroneRoom(false);

        throneRoomSelected = _throneRoomIndex;
        saveDataManager.saveData.throneChosen = throneRoomSelected;
        saveDataManager.SaveFile();

        ToggleCurrentThroneRoom(true);
        ThroneSummonerModelManager();

        throneRoomUiParent.SetActive(false);

        RewardManager.singleton.SetCurrentChest(throneRoomSelected);
    }

    /// <summary>
    /// Shows the unlocked summoner models of the selected room using the cached unlocked flags,
    /// without querying SummonerManager. An index outside 0 to 3 shows nothing.
    /// </summary>
    void ThroneSummonerModelManager()
    {
        switch (throneRoomSelected)
        {
            case 0:

                for(int i=0; i < throne0Summoners.Length; i++)
                {
                    if (throne0Summoners[i].unlocked)
                    {
                        throne0Summoners[i].modelObj.SetActive(true);
                    }
                }

                break;

            case 1:

                for (int i = 0; i < throne1Summoners.Length; i++)
                {
                    if (throne1Summoners[i].unlocked)
                    {
                        throne1Summoners[i].modelObj.SetActive(true);
                    }
                }

                break;

            case 2:

                for (int i = 0; i < throne2Summoners.Length; i++)
                {
                    if (throne2Summoners[i].unlocked)
                    {
                        throne2Summoners[i].modelObj.SetActive(true);
                    }
                }

                break;

            case 3:

                for (int i = 0; i < throne3Summoners.Length; i++)
                {
                    if (throne3Summoners[i].unlocked)
                    {
                        throne3Summoners[i].modelObj.SetActive(true);
                    }
                }

                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Switches both the room object and its opener button at the current throneRoomSelected, so
    /// callers change the index between a false call and a true call.
    /// </summary>
    void ToggleCurrentThroneRoom(bool _active)
    {
        throneRoomObject[throneRoomSelected].SetActive(_active);
        openThroneRoomUiButtons[throneRoomSelected].SetActive(_active);
    }

    /// <summary>
    /// Unlocks the world and throne room after selectedStageSing.selectedWorld, both in memory and
    /// in saveData, but does not call SaveFile itself. If the last world is selected, or the next
    /// world is already unlocked, nothing changes. For example, with selectedWorld 0 it unlocks
    /// world 1 and throne 1, flags hellfireStages[0] as next, and moves selectedWorld to 1.
    /// </summary>
    public void WorldCompleted()
    {
        // Guards the selectedWorld + 1 indexing below, which would run past the end of the arrays
        // for the last world.
        if(selectedStageSing.selectedWorld == (worldUnlocked.Length - 1))
        {
            return;
        }

        if(worldUnlocked[selectedStageSing.selectedWorld + 1] == false)
        {
            worldUnlocked[selectedStageSing.selectedWorld + 1] = true; // for no file
            saveDataManager.saveData.worldUnlocked[selectedStageSing.selectedWorld + 1] = true; // for file
            throneUnlocked[selectedStageSing.selectedWorld + 1] = true; // for no file
            saveDataManager.saveData.throneUnlocked[selectedStageSing.selectedWorld + 1] = true; // for file
            throneRoomPickerButtons[selectedStageSing.selectedWorld + 1].interactable = true;


            // For worlds 0 and 1, the first stage of the next world is flagged in both the scene
            // and the save, and selectedWorld advances. For worlds 2 and 3, only the StageDetails
            // object is flagged.
            if (selectedStageSing.selectedWorld == 0)
            {
                hellfireStages[0].IsNext();
                saveDataManager.saveData.hellfireStageIsNext[0] = true;
                selectedStageSing.selectedWorld += 1;
            }
            else if (selectedStageSing.selectedWorld == 1)
            {
                earthStages[0].IsNext();
                saveDataManager.saveData.earthStageIsNext[0] = true;
                selectedStageSing.selectedWorld += 1;
            }
            else if (selectedStageSing.selectedWorld == 2)
            {
                freezeStages[0].IsNext();
            }
            else if (selectedStageSing.selectedWorld == 3)
            {
                celestialStages[0].IsNext();

            }
        }
    }

    /// <summary>
    /// Shows the current world's castle and title, the next-stage label and the unlocked world
    /// icons, then switches the menu state to battle.
    /// </summary>
    public void BattleButton()
    {
        OpenCurrentWorld();
        SetNextStageName();
        ShowWorldIcons();
        BackButtonManager.instance.ChangeMenuState(MenuState.battle);
    }

    /// <summary>
    /// Shows the card list of the world on screen and records the cardViewing menu state.
    /// </summary>
    public void OpenCardList()
    {
        worldCards[currentWorld].SetActive(true);
        BackButtonManager.instance.ChangeMenuState(MenuState.cardViewing);
    }

    /// <summary>
    /// Hides the card list and returns the menu state to battle.
    /// </summary>
    public void CloseCardList()
    {
        worldCards[currentWorld].SetActive(false);
        BackButtonManager.instance.ChangeMenuState(MenuState.battle);
    }

    /// <summary>
    /// Returns early for the world already open, so CloseCurrentWorld does not dim and hide the
    /// world being opened. CloseCurrentWorld has to run while currentWorld still holds the old
    /// index.
    /// </summary>
    public void OpenWorld(int _worldIndex)
    {
        if (_worldIndex == currentWorld)
            return;

        CloseCurrentWorld();
        currentWorld = _worldIndex;
        OpenCurrentWorld();
        SetNextStageName();
    }

    /// <summary>
    /// Shows the stage path of the world on screen and records the levelSelection state.
    /// </summary>
    public void OpenWorldPath()
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.levelSelection);
        worldPaths[currentWorld].SetActive(true);
    }

    /// <summary>
    /// Fills the match panel for a stage and resets it to easy. selectedStage is set here, so a
    /// later battle result is applied to this stage's index. The medium and hard buttons follow the
    /// stage's unlock flags, and the side buttons and their lock overlays follow whether worlds 1
    /// and 2 are unlocked.
    /// </summary>
    public void OpenMatchPanel(StageDetails _detail)
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);

        selectedStageDetail = _detail;

        selectedStageSing.selectedStage = _detail.indexInWorld;

        selectedDifficulty = 0;

        matchName.text = _detail.stageName;
        matchDescription.text = _detail.stageDescription;
        matchIcon.sprite = _detail.stageIcon;

        buttonEasyImg.color = new Color(1f, 1f, 1f, 1.0f);
        buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        drop1Icon.sprite = _detail.easyDrop1Icon;
        drop2Icon.sprite = _detail.easyDrop2Icon;


        // Only the first three stars are reset here. ChangeDifficulty resets all of them.
        for (int i = 0; i < 3; i++)
        {
            stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
        }

        // Lights as many stars as the easy best. A best of 0 leaves all of them dark, and the star
        // array must hold at least highestStarEasy entries.
        for(int i=0; i < selectedStageDetail.highestStarEasy; i++)
        {
            stars[i].color = new Color(1f, 1f, 1f, 1f);
        }

        if (_detail.mediumUnlocked)
        {
            buttonMedium.interactable = true;
        }
        else
        {
            buttonMedium.interactable = false;
        }

        if (_detail.hardUnlocked)
        {
            buttonHard.interactable = true;
        }
        else
        {
            buttonHard.interactable = false;
        }

        // Worlds 1 and 2 gate the left and right buttons respectively, for both the sub and mode
        // pairs.
        buttonLeftSub.interactable = worldUnlocked[1];
        buttonRightSub.interactable = worldUnlocked[2];

        buttonLeftMode.interactable = worldUnlocked[1];
        buttonRightMode.interactable = worldUnlocked[2];

        lockGO[0].SetActive(!worldUnlocked[1]);
        lockGO[1].SetActive(!worldUnlocked[2]);

        matchPanel.SetActive(true);
        CastleHolder.SetActive(false);
    }

    /// <summary>
    /// Repeats the panel setup for medium or hard: button highlight, drop icons for that
    /// difficulty, and stars lit up to that difficulty's best. Choosing the current difficulty
    /// returns at once. Values other than 0 to 2 change nothing, including selectedDifficulty.
    /// </summary>
    public void ChangeDifficulty(int _difficulty)
    {
        if (selectedDifficulty == _difficulty)
            return;

        switch (_difficulty)
        {
            case 0:

                buttonEasyImg.color = new Color(1f, 1f, 1f, 1.0f);
                buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);

                drop1Icon.sprite = selectedStageDetail.easyDrop1Icon;
                drop2Icon.sprite = selectedStageDetail.easyDrop2Icon;

                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                }

                for (int i = 0; i < selectedStageDetail.highestStarEasy; i++)
                {
                    stars[i].color = new Color(1f, 1f, 1f, 1f);
                }

                selectedDifficulty = _difficulty;
                break;

            case 1:
                buttonEasyImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                buttonMediumImg.color = new Color(1f, 1f, 1f, 1.0f);
                buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);

                drop1Icon.sprite = selectedStageDetail.mediumDrop1Icon;
                drop2Icon.sprite = selectedStageDetail.mediumDrop2Icon;

                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                }

                for (int i = 0; i < selectedStageDetail.highestStarMedium; i++)
                {
                    stars[i].color = new Color(1f, 1f, 1f, 1f);
                }

                selectedDifficulty = _difficulty;
                break;

            case 2:
                buttonEasyImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                buttonHardImg.color = new Color(1f, 1f, 1f, 1.0f);

                drop1Icon.sprite = selectedStageDetail.hardDrop1Icon;
                drop2Icon.sprite = selectedStageDetail.hardDrop2Icon;

                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                }

                for (int i = 0; i < selectedStageDetail.highestStarHard; i++)
                {
                    stars[i].color = new Color(1f, 1f, 1f, 1f);
                }

                selectedDifficulty = _difficulty;
                break;
        }
    }

    /// <summary>
    /// Copies the match choice into SelectedStage, which the loaded scene reads. It depends on
    /// selectedStageDetail from OpenMatchPanel. The boss skill level is picked per difficulty, and
    /// a difficulty outside 0 to 2 leaves the previous skill level in place.
    /// </summary>
    public void StartMatch()
    {
        selectedStageSing.selectedWorld = currentWorld;
        selectedStageSing.selectedDifficulty = selectedDifficulty;
        selectedStageSing.stageSceneName = selectedStageDetail.stageSceneName;
        selectedStageSing.selectedBossIndex = selectedStageDetail.bossIndexAsSummoner;
        selectedStageSing.selectedBossPortrait = selectedStageDetail.stageIcon;

        if (selectedDifficulty == 0)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelEasy;
        }
        else if (selectedDifficulty == 1)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelMedium;
        }
        else if (selectedDifficulty == 2)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelHard;
        }

        // Loading starts only after every SelectedStage field above has been written.
        loadLevel.currentSelectLevelNum(selectedStageDetail.stageSceneName);
    }

    /// <summary>
    /// Sets the save's isNext flag at _index for worlds 0 to 2 of selectedStageSing.selectedWorld.
    /// Other worlds are ignored, and the file is not written here.
    /// </summary>
    public void SaveNextStageAfterWon(int _index)
    {
        if(selectedStageSing.selectedWorld == 0)
        {
            saveDataManager.saveData.underworldStageIsNext[_index] = true;
        }
        else if(selectedStageSing.selectedWorld == 1)
        {
            saveDataManager.saveData.hellfireStageIsNext[_index] = true;
        }
        else if (selectedStageSing.selectedWorld == 2)
        {
            saveDataManager.saveData.earthStageIsNext[_index] = true;
        }

    }

    /// <summary>
    /// Applies the last win to the stage at selectedStageSing.selectedStage in world selectedWorld.
    /// A first clear marks the stage completed, stores its star rank, unlocks the next stage and
    /// medium. A replay only raises the best stars for the difficulty played, and a medium win also
    /// unlocks hard. Worlds other than 0 to 2 skip straight to the reset and save.
    /// </summary>
    void UnlockNewStageAfterWon()
    {
        // Taken before any change below, so it records whether earth stage index 7 was still open
        // before this win.
        firstTimeCompleteAll = !saveDataManager.saveData.earthStageCompleted[7];
        Debug.Log("Current world " + selectedStageSing.selectedWorld);
        Debug.Log("Current stage " + selectedStageSing.selectedStage);

        if (selectedStageSing.selectedWorld == 0)
        {
            // The saved completed flag, not the StageDetails flag, decides whether this is a first
            // clear.
            if (saveDataManager.saveData.underworldStageCompleted[selectedStageSing.selectedStage] == false)
            {
                underworldStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.underworldStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.underworldStageIsNext[selectedStageSing.selectedStage] = false;

                // Medium is only unlocked by this branch, so a first clear is normally an easy
                // win, and its rank goes to the easy slot.
                underworldStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                // These change only the StageDetails objects. The medium flag is mirrored into the
                // save just below.
                underworldStages[selectedStageSing.selectedStage].UnlockNext();
                underworldStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.underworldStageMediumUnlocked[selectedStageSing.selectedStage] = true;
            }
            else
            {
                if (selectedStageSing.selectedDifficulty == 0)
                {
                    // Only a strictly higher rank replaces the best. For example, a saved 2 and a
                    // won 3 store 3, while a won 2 leaves it alone.
                    if(selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage])
                    {
                        underworldStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 1)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarNormal[selectedStageSing.selectedStage])
                    {
                        underworldStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.underworldStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }

                    // A medium win unlocks hard once. Later medium wins find the flag already set.
                    if (saveDataManager.saveData.underworldStageHardUnlocked[selectedStageSing.selectedStage] == false)
                    {
                        underworldStages[selectedStageSing.selectedStage].UnlockHard();
                        saveDataManager.saveData.underworldStageHardUnlocked[selectedStageSing.selectedStage] = true;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 2)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarHard[selectedStageSing.selectedStage])
                    {
                        underworldStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.underworldStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }
               

            }
        }
        else if (selectedStageSing.selectedWorld == 1)
        {
            // Same first-clear and replay rules as world 0, applied to the hellfire arrays.
            if (saveDataManager.saveData.hellfireStageCompleted[selectedStageSing.selectedStage] == false)
            {
                hellfireStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.hellfireStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.hellfireStageIsNext[selectedStageSing.selectedStage] = false;

                hellfireStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                hellfireStages[selectedStageSing.selectedStage].UnlockNext();
                hellfireStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.hellfireStageMediumUnlocked[selectedStageSing.selectedStage] = true;
            }
            else
            {
                if (selectedStageSing.selectedDifficulty == 0)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage])
                    {
                        hellfireStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 1)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarNormal[selectedStageSing.selectedStage])
                    {
                        hellfireStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.hellfireStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }

                    if (saveDataManager.saveData.hellfireStageHardUnlocked[selectedStageSing.selectedStage] == false)
                    {
                        hellfireStages[selectedStageSing.selectedStage].UnlockHard();
                        saveDataManager.saveData.hellfireStageHardUnlocked[selectedStageSing.selectedStage] = true;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 2)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarHard[selectedStageSing.selectedStage])
                    {
                        hellfireStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.hellfireStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }

            }
        }
        else if (selectedStageSing.selectedWorld == 2)
        {
            // Same rules again, applied to the earth arrays.
            if (saveDataManager.saveData.earthStageCompleted[selectedStageSing.selectedStage] == false)
            {
                earthStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.earthStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.earthStageIsNext[selectedStageSing.selectedStage] = false;

                earthStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                earthStages[selectedStageSing.selectedStage].UnlockNext();
                earthStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.earthStageMediumUnlocked[selectedStageSing.selectedStage] = true;
            }
            else
            {
                if (selectedStageSing.selectedDifficulty == 0)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage])
                    {
                        earthStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 1)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarNormal[selectedStageSing.selectedStage])
                    {
                        earthStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.earthStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }

                    if (saveDataManager.saveData.earthStageHardUnlocked[selectedStageSing.selectedStage] == false)
                    {
                        earthStages[selectedStageSing.selectedStage].UnlockHard();
                        saveDataManager.saveData.earthStageHardUnlocked[selectedStageSing.selectedStage] = true;
                    }
                }
                else if (selectedStageSing.selectedDifficulty == 2)
                {
                    if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarHard[selectedStageSing.selectedStage])
                    {
                        earthStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                        saveDataManager.saveData.earthStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                    }
                }

            }
        }

        // Reset runs only after every field of the result has been read, and SaveFile then writes
        // all the save changes made above in one go.
        selectedStageSing.Reset();
        saveDataManager.SaveFile();

        // The hard-coded index 7 requires earthStageCompleted to have at least 8 entries.
        // firstTimeCompleteAll holds whether earth stage 8 was still open before this win, so the
        // dialogue plays only on the win that completes it.
        if(firstTimeCompleteAll && saveDataManager.saveData.earthStageCompleted[7] == true)
        {
            // Cleared so that a repeat check on this object does not start the ending a second
            // time.
            firstTimeCompleteAll = false;
            // Started on this component, so the delayed "Ending" dialogue runs one second later as
            // long as this object stays active.
            StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Ending", 1f));
        }
    }
}
