/*
 * Runs the victory screen after a stage. On start it does one of three things: grants a fixed
 * tutorial reward, plays a test animation, or builds a weighted loot pool from the loot table for
 * the selected world, stage and difficulty. CheckRank turns HP rate and play time into one to
 * three stars and then calls DropLoot, which makes one roll per star, applies each result to
 * summoner, minion, enhancement or currency data, and saves once. IEnShowLoot then reveals each
 * slot in turn and only afterwards enables the finishing buttons. A rewarded ad can credit the
 * drops again through DoubleLoot, which reads the droppedLoot and lootAmount arrays filled by
 * DropLoot.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WinMenuController : MonoBehaviour
{
    //General variables
    public bool isTutorial; 
    
    //Tutorial use
    [Header("For tutorial use")]
    public int goldAmount;
    /// <summary>
    /// Amount added to the saved soul total by DropTutorialLoot; goldAmount does the same for gold,
    /// and both are shown as the tutorial's two fixed slots.
    /// </summary>
    public int soulAmount;
    /// <summary>
    /// Shown in slot 0 by DropTutorialLoot, while soulSprite goes in slot 1.
    /// </summary>
    public Sprite goldSprite;
    public Sprite soulSprite;

    //General use
    [Header("For non-tutorial use")]
    [SerializeField, Range(0, 1)] private float doubleRewardChance;
    /// <summary>
    /// Hidden after one press so the ad can only be requested once per screen.
    /// </summary>
    [SerializeField] private Button doubleButton;
    public float showStarWaitTime = 0.2f;
    /// <summary>
    /// A second star needs hpRate at least star2HpRate and time at most star2Time; the third star
    /// also needs the star3 pair and is only checked once the second is earned.
    /// </summary>
    public float star2Time;
    public float star2HpRate;
    public float star3Time;
    public float star3HpRate;

    //Test variable
    public bool testCardEffect;
    public bool testNewCard = true;

    //Summoner data display
    public Image SummonerImage;
    public Text SummonerLevel;
    public Image SummonerExpBar;
    public Text RankValue;
    public Text TimeValue;
    public Text StageLevel;
    public Text ExpValue;
    public GameObject Transition;
    public string HomeScene;

    //Loot
    public float newCardWaitTime;
    public float oldCardWaitTime;
    public float newCardFinishTime;
    public float oldCardFinishTime;
    /// <summary>
    /// These slot arrays are indexed from 0 to starAmount - 1, and starAmount never exceeds 3.
    /// </summary>
    public Image[] lootPic = new Image[3];
    public GameObject[] stars = new GameObject[3];
    public Text[] amountText = new Text[3];
    /// <summary>
    /// One animator per slot; IEnShowLoot picks newLoot or oldLoot by the dropped Loot's isNew
    /// flag.
    /// </summary>
    public Animator[] newLoot, oldLoot;
    public GameObject[] newCardIndicator;

    //Finish stuffs
    public Button continueButton;
    public Button retryButton;

    //EXP bonus
    public int EXPGain = 100;
    public float incrementDuration = 0.5f;
    /// <summary>
    /// Animated counter value, written to ExpValue every frame by Update while runEXPAnim is set.
    /// </summary>
    private int startExp;
    private int currentEXP;
    private int currentLevel;
    private bool runEXPAnim;

    //Rank
    private TimeSpan timespan;
    /// <summary>
    /// Starts at 1, so every win gives at least one star and one loot roll.
    /// </summary>
    private int starAmount = 1;

    //Loot
    private int world, stage, diff;
    /// <summary>
    /// Weighted pool that GetLoot draws from; built once in Start.
    /// </summary>
    private List<Loot> lootList;
    /// <summary>
    /// One entry per star slot, in slot order; IEnShowLoot and DoubleLoot index it by slot.
    /// </summary>
    private List<Loot> droppedLoot;
    /// <summary>
    /// Amount actually credited per slot, which is one less than the loot amount when the first
    /// card of a locked item is used to unlock it.
    /// </summary>
    private int[] lootAmount = new int[3];

    [HideInInspector]
    void Start()
    {
        if (!isTutorial)
        {
            if (testCardEffect)
            {
                StartCoroutine(IEnTestLoot());
            }
            else
            {
                // Button visibility is decided before any loot is rolled, so it does not depend on
                // what drops.
                EnableDoubleButton();

                SummonerImage.sprite = SummonerManager.singleton.selectedSummoner.summonerImage;
                SummonerLevel.text = "Level " + SummonerManager.singleton.selectedSummoner.GetCurrentLevel();

                world = SelectedStage.instance.selectedWorld;
                stage = SelectedStage.instance.selectedStage;
                diff = SelectedStage.instance.selectedDifficulty;

                // Each boss stage sets its flag once and unlocks its achievement only the first
                // time; the flag is written to disk by the SaveFile call at the end of DropLoot.
                switch (SelectedStage.instance.stageSceneName)
                {
                    case "U_Lv5":
                        if (!SaveDataManager.singleton.saveData.worldBossDefeated[0])
                        {
                            SaveDataManager.singleton.saveData.worldBossDefeated[0] = true;
                            TSGameServiceManager.singleton.UnlockAchievement("You are the Overlord!");
                        }
                        break;
                    case "H_Lv9":
                        if (!SaveDataManager.singleton.saveData.worldBossDefeated[1])
                        {
                            SaveDataManager.singleton.saveData.worldBossDefeated[1] = true;
                            TSGameServiceManager.singleton.UnlockAchievement("The Tyrant of Hell Fire");
                        }
                        break;
                    case "E_Lv8":
                        if (!SaveDataManager.singleton.saveData.worldBossDefeated[2])
                        {
                            SaveDataManager.singleton.saveData.worldBossDefeated[2] = true;
                            TSGameServiceManager.singleton.UnlockAchievement("King of Human");
                        }
                        break;
                }//End check which stage to unlock achievement

                lootList = new List<Loot>();

                // New lists of copies, so the AddRange calls and the bonus weights below change
                // these and not the loot table's own lists and Loot objects.
                List<Loot> summonerCardList = LootTable.singleton.worldList[world].summonerCardLoot.ConvertAll(l => new Loot(l));
                List<Loot> minionCardList = LootTable.singleton.worldList[world].minionCardLoot.ConvertAll(l => new Loot(l));
                List<Loot> enhancementCardList = LootTable.singleton.worldList[world].enhancementCardLoot.ConvertAll(l => new Loot(l));

                // Gold and soul are also new Loot objects, so the bonus amounts added below stay
                // on this screen's entries.
                Loot goldLoot = new Loot(LootTable.singleton.gold);
                Loot soulLoot = new Loot(LootTable.singleton.soul);

                //Bonus loot affect more dropweight or amount
                List<BonusLootInfo> bonusLootList = new List<BonusLootInfo>();
                // 0 selects the easy bonus set, 1 the normal set, and any other value the hard
                // set.
                if (diff == 0)
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].easyLoot);
                }
                else if (diff == 1)
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].normalLoot);
                }
                else
                {
                    bonusLootList = new List<BonusLootInfo>(LootTable.singleton.worldBonusList[world].stageLootList[stage].hardLoot);
                }//End check bonus loot

                // Each bonus index points into the current world's list. The lower-world entries
                // are appended only after this loop, so the index lines up with the current
                // world's own entries. Bonus amounts only change gold and soul.
                for (int i = 0; i < bonusLootList.Count; i++)
                {
                    switch (bonusLootList[i].type)
                    {
                        case Loot.LootType.summonerCard:
                            summonerCardList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.MinionCard:
                            minionCardList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.EnhancementCard:
                            enhancementCardList[bonusLootList[i].index].dropWeight += bonusLootList[i].bonusDropWeight;
                            break;
                        case Loot.LootType.Gold:
                            goldLoot.dropWeight += bonusLootList[i].bonusDropWeight;
                            goldLoot.amount += bonusLootList[i].bonusAmount;
                            break;
                        case Loot.LootType.Soul:
                            soulLoot.dropWeight += bonusLootList[i].bonusDropWeight;
                            soulLoot.amount += bonusLootList[i].bonusAmount;
                            break;
                    }//End bonus loot dropWeight and amount checking
                }//End check bonus loots

                //Adding weaker loots
                for (int i = 0; i <= world; i++)
                {
                    if (i != world)
                    {
                        summonerCardList.AddRange(new List<Loot>(LootTable.singleton.worldList[i].summonerCardLoot));
                        minionCardList.AddRange(new List<Loot>(LootTable.singleton.worldList[i].minionCardLoot));
                        enhancementCardList.AddRange(new List<Loot>(LootTable.singleton.worldList[i].enhancementCardLoot));
                    }
                }//End adding lower world's loot set

                lootList.AddRange(summonerCardList);
                lootList.AddRange(minionCardList);
                lootList.AddRange(enhancementCardList);
                // Gold and soul each appear once in the pool, carrying their bonus weight and
                // amount.
                lootList.Add(goldLoot);
                lootList.Add(soulLoot);

                // Continues the result chain: stars, the EXP animation, DropLoot, and finally
                // IEnShowLoot.
                CheckRank();
            }//End test card checking
        }
        else
        {
            DropTutorialLoot();
        }
    }

    void Update()
    {
        if (runEXPAnim)
        {
            ExpValue.text = "+ " + startExp;
        }
    }

    public void retryBtn()
    {
        Transition.SetActive(true);
        // Invoke looks the method up by its name string, so renaming retryLevel breaks this call
        // without a compile error; the 2.5 s delay lets the transition play first.
        Invoke("retryLevel", 2.5f);
    }

    public void returnBtn()
    {
        Transition.SetActive(true);
        Invoke("returnLevel", 2.5f);
    }

    public void retryLevel()
    {
        SceneLoader.singleton.LoadScene(SelectedStage.instance.stageSceneName);
    }

    public void returnLevel()
    {
        // The tutorial reports its own completion and goes to a fixed home scene instead of
        // HomeScene.
        if (!isTutorial)
        {
            SceneLoader.singleton.LoadScene(HomeScene);
        }
        else
        {
            TSAnalytic.ReportLevelComplete("Tutorial_Win", 0);
            SceneLoader.singleton.LoadScene("Tutorial_Home2");
        }

    }

    public void BtnDoubleReward()
    {
        doubleButton.gameObject.SetActive(false);

        // DoubleLoot removes itself from this event when it runs, so one ad credits the loot once.
        TSAdsManager.singleton.onRewardedAdsFinish += DoubleLoot;
        TSAdsManager.singleton.ShowRewardedAds();
    }

    //****************************************************************************************************
    //Checking EXP, Rank and loot
    //****************************************************************************************************
    private void CheckRank()
    {
        float hpRate = EndGameDetails.instance.HPrate;
        float timePlayed = EndGameDetails.instance.useTime;

        // Example with star2 at 0.5 HP and 120 s and star3 at 0.8 HP and 60 s: 0.9 HP in 50 s
        // gives 3 stars, 0.9 HP in 90 s gives 2, and 0.4 HP gives 1 at any time.
        if (hpRate >= star2HpRate && timePlayed <= star2Time)
        {
            starAmount++;
            if (hpRate >= star3HpRate && timePlayed <= star3Time)
            {
                starAmount++;
            }
        }

        // Perfect scores are only tracked for three-star easy wins, and the whole block is skipped
        // once every easy stage is already perfect.
        if (!SaveDataManager.singleton.saveData.allEasyPerfect)
        {
            if (starAmount == 3 && SelectedStage.instance.selectedDifficulty == 0)
            {
                switch (SelectedStage.instance.selectedWorld)
                {
                    case 0:
                        if (!SaveDataManager.singleton.saveData.underworldStagePerfectScore[SelectedStage.instance.selectedStage])
                        {
                            SaveDataManager.singleton.saveData.underworldStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                        }
                        break;
                    case 1:
                        if (!SaveDataManager.singleton.saveData.hellfireStagePerfectScore[SelectedStage.instance.selectedStage])
                        {
                            SaveDataManager.singleton.saveData.hellfireStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                        }
                        break;
                    case 2:
                        if (!SaveDataManager.singleton.saveData.earthStagePerfectScore[SelectedStage.instance.selectedStage])
                        {
                            SaveDataManager.singleton.saveData.earthStagePerfectScore[SelectedStage.instance.selectedStage] = true;
                        }
                        break;
                }

                // Recomputed after each new perfect score; because of the guard above, the
                // achievement unlock can only run before the flag becomes true.
                SaveDataManager.singleton.saveData.allEasyPerfect = SaveDataManager.singleton.saveData.AllEasyStagePerfect();
                if (SaveDataManager.singleton.saveData.allEasyPerfect)
                {
                    TSGameServiceManager.singleton.UnlockAchievement("Perfect Score");
                }

            }
        }


        TSAnalytic.ReportLevelComplete(SelectedStage.instance.stageSceneName, starAmount);
        SelectedStage.instance.wonStarRank = starAmount;
        timespan = TimeSpan.FromSeconds(EndGameDetails.instance.useTime);
        // TimeSpan.Minutes leaves out whole hours, so 3725 seconds displays as 02:05.
        TimeValue.text = "Time : " + string.Format("{0:D2}:{1:D2}", timespan.Minutes, timespan.Seconds);

        // Set before the coroutine starts so that Update shows the counter while CountTo runs.
        runEXPAnim = true;
        StartCoroutine(CountTo(EXPGain));
        DropLoot();
    }

    //Shuffle loot table
    private List<Loot> GetShuffleLoot()
    {
        // Works on a copy so lootList keeps its order. Each pass moves one random remaining entry;
        // Random.Range with int arguments excludes the max, so rIndex is always valid.
        List<Loot> firstList = new List<Loot>(lootList);
        List<Loot> shuffleList = new List<Loot>();
        while (firstList.Count > 0)
        {
            int rIndex = UnityEngine.Random.Range(0, firstList.Count);
            shuffleList.Add(firstList[rIndex]);
            firstList.RemoveAt(rIndex);
        }
        return shuffleList;
    }

    private Loot GetLoot()
    {
        // Weighted pick: sum all weights, draw a value in [0, total), then walk the running sum.
        // For example, weights 5, 3 and 2 give a total of 10, and a draw of 6 passes 5 but not 8,
        // so the second entry wins. Zero-weight entries are never chosen, and if nothing matches
        // the method returns null.
        int totalWeight = 0;
        List<Loot> shuffleLootList = GetShuffleLoot();
        for (int i = 0; i < shuffleLootList.Count; i++)
        {
            totalWeight += shuffleLootList[i].dropWeight;
        }

        int randomValue = UnityEngine.Random.Range(0, totalWeight);
        int currentWeightThershold = 0;
        for (int i = 0; i < shuffleLootList.Count; i++)
        {
            currentWeightThershold += shuffleLootList[i].dropWeight;
            if (randomValue < currentWeightThershold)
            {
                return shuffleLootList[i];
            }
        }
        return null;
    }

    private void DropLoot()
    {
        droppedLoot = new List<Loot>();
        for (int i = 0; i < starAmount; i++)
        {
            // Each roll gets its own Loot object, so setting isNew does not mark the pool entry;
            // the same pool entry can win on several stars.
            Loot loot = new Loot(GetLoot());
            // The slot displays the full amount even when one card is used below to unlock the
            // item.
            lootAmount[i] = loot.amount;

            lootPic[i].sprite = loot.lootSprite;
            amountText[i].text = "x " + lootAmount[i];

            switch (loot.type)
            {
                case Loot.LootType.summonerCard:
                    // The first card of a locked summoner unlocks it and is taken out of the
                    // credit; for example, an amount of 3 unlocks the summoner and adds 2 to
                    // totalCard.
                    if (!SummonerManager.singleton.summonerList[loot.summonerID].unlocked)
                    {
                        SummonerManager.singleton.summonerList[loot.summonerID].unlocked = true;
                        SaveDataManager.singleton.saveData.NewSummonerUnlock();
                        // The unlock time is stored in UTC.
                        SaveDataManager.singleton.saveData.summonerData[loot.summonerID].startTime.FromSystemTime(System.DateTime.Now.ToUniversalTime());
                        lootAmount[i] = lootAmount[i] - 1;
                        loot.isNew = true;
                    }

                    SummonerManager.singleton.summonerList[loot.summonerID].totalCard += lootAmount[i];
                    SummonerManager.singleton.summonerList[loot.summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    if (!SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].unlocked)
                    {
                        lootAmount[i] = lootAmount[i] - 1;
                        SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].unlocked = true;
                        loot.isNew = true;
                    }
                    SummonerManager.singleton.summonerList[loot.summonerID].minion[loot.minionID].totalPieces += lootAmount[i];
                    SummonerManager.singleton.summonerList[loot.summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    // Locked enhancements are unlocked through LevelUp. Afterwards the save data
                    // copies the holder's pieces and level, so both stay in step.
                    if (!EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].isUnlocked)
                    {
                        lootAmount[i] = lootAmount[i] - 1;
                        EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].LevelUp();
                        loot.isNew = true;
                    }

                    EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].currentPieces += lootAmount[i];
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[loot.enhancementID].level = EquippedEnhancementHolder.instance.enhancements[loot.enhancementID].level;
                    break;
                case Loot.LootType.Gold:
                    SaveDataManager.singleton.saveData.totalGold += lootAmount[i];
                    // Currency never counts as new, so it always plays the old-card animation.
                    loot.isNew = false;
                    break;
                case Loot.LootType.Soul:
                    SaveDataManager.singleton.saveData.totalSoul += lootAmount[i];
                    loot.isNew = false;
                    break;
            }//End checking loot card what stage is it. If it's a new card?

            droppedLoot.Add(loot);

        }//End foreach of star amount

        // A single save after all rolls also stores the boss and perfect-score flags set earlier.
        SaveDataManager.singleton.SaveFile();

        StartCoroutine(IEnShowLoot());
    }//End of DropLoot()

    //For tutorial
    private void DropTutorialLoot()
    {
        droppedLoot = new List<Loot>();
        // Fixed at 2 so IEnShowLoot reveals exactly the gold slot and the soul slot.
        starAmount = 2;

        Loot goldLoot = new Loot();
        goldLoot.isNew = false;
        lootPic[0].sprite = goldSprite;
        amountText[0].text = "x " + goldAmount;
        droppedLoot.Add(goldLoot);

        SaveDataManager.singleton.saveData.totalGold += goldAmount;

        Loot soulLoot = new Loot();
        soulLoot.isNew = false;
        lootPic[1].sprite = soulSprite;
        amountText[1].text = "x " + soulAmount;
        droppedLoot.Add(soulLoot);

        SaveDataManager.singleton.saveData.totalSoul += soulAmount;

        SaveDataManager.singleton.SaveFile();

        StartCoroutine(IEnShowLoot());
    }

    //****************************************************************************************************
    //Ads setup
    //****************************************************************************************************
    private void EnableDoubleButton()
    {
        // Makes 2 or 3 values (the int max is excluded), each in [0,1], and uses one of them at
        // random. For example, with a chance of 0.3 and a picked value of 0.1, the button shows.
        float[] randomList = new float[UnityEngine.Random.Range(2, 4)];

        for (int i = 0; i < randomList.Length; i++)
        {
            randomList[i] = UnityEngine.Random.Range(0.0f, 1.0f);
        }

        float result = randomList[UnityEngine.Random.Range(0, randomList.Length )];

        Debug.Log(result);

        doubleButton.gameObject.SetActive(result <= doubleRewardChance);
    }

    private void DoubleLoot()
    {
        // Unsubscribed first so a later ad finishing does not credit this screen again.
        TSAdsManager.singleton.onRewardedAdsFinish -= DoubleLoot;
        for (int i = 0; i < starAmount; i++)
        {
            // The text shows twice the loot amount. Card rewards below add the credited lootAmount
            // again, while gold and soul add the loot's amount.
            amountText[i].text = "x " + (droppedLoot[i].amount * 2);

            switch (droppedLoot[i].type)
            {
                case Loot.LootType.summonerCard:
                    SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].totalCard += lootAmount[i];
                    SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.MinionCard:
                    SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].minion[droppedLoot[i].minionID].totalPieces += lootAmount[i];
                    SummonerManager.singleton.summonerList[droppedLoot[i].summonerID].UpdateSummonerData();
                    break;
                case Loot.LootType.EnhancementCard:
                    EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].currentPieces += lootAmount[i];
                    SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].unLocked = true;
                    SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].totalPieces = EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].currentPieces;
                    SaveDataManager.singleton.saveData.enhancementData[droppedLoot[i].enhancementID].level = EquippedEnhancementHolder.instance.enhancements[droppedLoot[i].enhancementID].level;
                    break;
                case Loot.LootType.Gold:
                    SaveDataManager.singleton.saveData.totalGold += droppedLoot[i].amount;
                    break;
                case Loot.LootType.Soul:
                    SaveDataManager.singleton.saveData.totalSoul += droppedLoot[i].amount;
                    break;
            }


        }

        // Saves once after every slot has been credited.
        SaveDataManager.singleton.SaveFile();
    }

    //****************************************************************************************************
    //All about animation setup
    //****************************************************************************************************
    IEnumerator CountTo(int target)
    {
        // Waits 1 s, then lerps over incrementDuration; for example, from 0 to 100 over 0.5 s, a
        // timer of 0.25 gives 50.
        yield return new WaitForSeconds(1.0f);
        int start = startExp;
        for (float timer = 0; timer < incrementDuration; timer += Time.deltaTime)
        {
            float progress = timer / incrementDuration;
            startExp = (int)Mathf.Lerp(start, EXPGain, progress); // this lerps the number between the 2 values
            yield return null;
        }
        startExp = EXPGain; // this is a fix because the above loop will never quite get there
        // The level text changes only when the selected summoner's level is now above
        // currentLevel.
        if (SummonerManager.singleton.selectedSummoner.GetCurrentLevel() > currentLevel)
        {
            SummonerLevel.text = "Level: " + SummonerManager.singleton.selectedSummoner.GetCurrentLevel();
        }
    }

    IEnumerator IEnShowLoot()
    {
        int i = 0;
        float waitTime = 0.0f;
        // For each slot, the steps are: show the star, wait, play the new or old animator, wait,
        // show the picture and its parent, wait again, hide the animator (showing the new-card
        // marker when the loot is new), then show the amount.
        yield return new WaitForSeconds(showStarWaitTime);
        while (i < starAmount)
        {
            stars[i].SetActive(true);
            yield return new WaitForSeconds(showStarWaitTime);
            waitTime = droppedLoot[i].isNew ? newCardWaitTime : oldCardWaitTime;
            if (droppedLoot[i].isNew)
            {
                newLoot[i].gameObject.SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(waitTime);
            lootPic[i].gameObject.SetActive(true);
            lootPic[i].gameObject.transform.parent.gameObject.SetActive(true);
            yield return new WaitForSeconds(droppedLoot[i].isNew ? newCardFinishTime : oldCardFinishTime);
            if (droppedLoot[i].isNew)
            {
                newLoot[i].gameObject.SetActive(false);
                newCardIndicator[i].SetActive(true);
            }
            else
            {
                oldLoot[i].gameObject.SetActive(false);
            }
            amountText[i].gameObject.SetActive(true);
            i++;
        }//End foreach star to drop loot

        // Buttons are enabled only after every slot is revealed; the double button can be pressed
        // only if EnableDoubleButton left it visible.
        if (!isTutorial)
        {
            retryButton.interactable = true;
            continueButton.interactable = true;
            doubleButton.interactable = doubleButton.gameObject.activeInHierarchy;
        }
        else
        {
            // The tutorial starts its next dialogue and enables only the continue button.
            StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 16", 0.2f));
            continueButton.interactable = true;
        }
        
    }

    /// <summary>
    /// Plays all three slots with the same new or old style chosen by testNewCard, without rolling
    /// or crediting any loot.
    /// </summary>
    IEnumerator IEnTestLoot()
    {
        int i = 0;
        while (i < 3)
        {
            if (testNewCard)
            {
                newLoot[i].gameObject.SetActive(true);
            }//End of new card
            else
            {
                oldLoot[i].gameObject.SetActive(true);
            }//end of old card

            if (testNewCard)
            {
                yield return new WaitForSeconds(newCardWaitTime);
            }
            else
            {
                yield return new WaitForSeconds(oldCardWaitTime);
            }
            lootPic[i].gameObject.SetActive(true);

            if (testNewCard)
            {
                yield return new WaitForSeconds(newCardFinishTime);
            }
            else
            {
                yield return new WaitForSeconds(oldCardFinishTime);
            }

            if (testNewCard)
            {
                newLoot[i].gameObject.SetActive(false);
                newCardIndicator[i].SetActive(true);
            }//End of new card
            else
            {
                oldLoot[i].gameObject.SetActive(false);
            }

            i++;
        }//End foreach star to drop loot

        retryButton.interactable = true;
        continueButton.interactable = true;
    }//End of IEnTestLoot()

    /// <summary>
    /// Shows stars one per showStarWaitTime, then hands off to IEnShowLoot, which activates the
    /// same star objects again as it reveals each slot.
    /// </summary>
    IEnumerator IEnShowStar()
    {
        int index = 0;

        while (index < starAmount)
        {
            yield return new WaitForSeconds(showStarWaitTime);
            stars[index].SetActive(true);
            index++;
        }

        StartCoroutine(IEnShowLoot());
    }

}//End of class
