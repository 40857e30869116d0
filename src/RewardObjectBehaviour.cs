/*
 * Shows a per-summoner gold reward that can be collected after a countdown, or passes taps to the
 * reward manager when flagged as a chest. OnEnable reads the summoner's saved start time and asks
 * the reward manager for the ready time. Update counts down to that time and swaps the timer text
 * for the gold icon when it runs out. Tapping a ready reward spawns a pooled gold object worth an
 * amount scaled by level, saves the current UTC time as the new start and works out the next ready
 * time. In tutorial mode the countdown is skipped, so ReadyReward has to be called to make the
 * reward available.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RewardObjectBehaviour : MonoBehaviour
{
    [SerializeField]
    private int summonerId;

    [SerializeField]
    private Transform textObject;

    [SerializeField]
    private GameObject goldObject;

    [SerializeField]
    private int baseGoldAmount;

    [SerializeField]
    private int goldInc;

    [SerializeField]
    private bool isChest;

    [SerializeField]
    public Text timerText;
	private DateTime readyTime;

    private UIPool goldPool;

	/// <summary>
	/// Set when the countdown ends or ReadyReward is called, and cleared by a collecting tap; while
	/// it is true, Update only keeps the gold icon shown.
	/// </summary>
	public bool rewardReady{
		get;
		set;
	}

	public void OnEnable(){

        if (isChest == false && SummonerUIManager.singleton.isTutorial == false)
        {
            readyTime = RewardManager.singleton.GetAdvanceTime(SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.ToSystemTime(), RewardManager.singleton.summonerHourCount, RewardManager.singleton.summonerMinCount);

            goldPool = UIPoolManager.singleton.GetPool("Gold");
        }
        
	}

	private void Update()
	{
        if (SummonerUIManager.singleton.isTutorial == false)
        {

            if(isChest == false)
            {
                if (!rewardReady)
                {
                    // The countdown is measured against UTC now, and OnTab saves each new start
                    // time in UTC.
                    TimeSpan timeDiff = readyTime - DateTime.Now.ToUniversalTime();

                    if (timeDiff.Hours <= 0 && timeDiff.Minutes <= 0 && timeDiff.Seconds <= 0)
                    {
                        goldObject.SetActive(true);
                        textObject.gameObject.SetActive(false);
                        rewardReady = true;
                    }
                    else
                    {
                        if (!textObject.gameObject.activeInHierarchy)
                        {
                            textObject.gameObject.SetActive(true);
                        }

                        int hours = timeDiff.Hours;
                        int minutes = timeDiff.Minutes;

                        // Minutes are rounded up so the timer never reads 0:00 while seconds
                        // remain; for example, 1 h 59 m 30 s becomes 1:60 and then carries to
                        // 2:00.
                        minutes++;

                        if (minutes >= 60)
                        {
                            minutes -= 60;
                            hours++;
                        }

                        // Minutes are padded to two digits but hours are not, so five minutes left
                        // shows as 0:05.
                        string timeDisplayText = hours.ToString() + ":" + minutes.ToString("00");

                        timerText.text = timeDisplayText;
                    }
                }
                else
                {
                    if (!goldObject.activeInHierarchy)
                    {
                        goldObject.SetActive(true);
                    }
                }
            }
        }
		
	}

    public void ReadyReward(){

        goldPool = UIPoolManager.singleton.GetPool("Gold");

        goldObject.SetActive(true);
        textObject.gameObject.SetActive(false);
        rewardReady = true;
    }

	public void OnTab(){

        if (isChest == false)
        {
            if (rewardReady)
            {
                goldObject.SetActive(false);

                textObject.gameObject.SetActive(true);

                rewardReady = false;

                // The gold object is spawned from the pool at this object's world position,
                // converted to canvas space with an 800 by 1280 size.
                var rewardInst = (RewardObject)goldPool.SpawnUIObjectAndReturn(UsefulFunction.WorldPosToCanvasPos(transform.position, new Vector2(800, 1280)));

                // Gold grows linearly with level: with a base of 10 and an increment of 5, a level
                // 3 summoner gives 10 + 2 × 5 = 20.
                rewardInst.Activate(baseGoldAmount + ((SaveDataManager.singleton.saveData.summonerData[summonerId].currentLevel - 1) * goldInc), false);

                // The countdown restarts from the moment of the tap, not from the previous ready
                // time.
                SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.FromSystemTime(DateTime.Now.ToUniversalTime());
                readyTime = RewardManager.singleton.GetAdvanceTime(SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.ToSystemTime(), RewardManager.singleton.summonerHourCount, RewardManager.singleton.summonerMinCount);

                if (SummonerUIManager.singleton.isTutorial == true)
                {
                    Home2TutorialManager.singleton.DisableGoldArrow();
                }
            }

        }
        else
        {
            // Chest taps go to the reward manager, which has a separate tutorial variant.
            if (SummonerUIManager.singleton.isTutorial == false)
            {
                RewardManager.singleton.GetRewardAndCountDown();
            }
            else
            {
                RewardManager.singleton.GetTutorialRewardAndCountDown();
            }
        }

	}
}
