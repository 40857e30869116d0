/*
 * Runs a summoner screen built from Unity UI references set in the Inspector. It shows one viewed
 * summoner's portrait, level progress, base stats and next-level gains, its minions, skill details
 * and two sub-card slots, and it lets the player pick a main summoner plus a left and a right
 * sub-summoner. Button handlers store shared state such as viewingSummoner, viewingMinion,
 * viewingSkill and selectingSubcard, and later handlers read it. So BtnViewSummoner must run
 * before the detail, upgrade and equip handlers, and BtnSelecEquipSubcard1 or 2 must run before
 * BtnEquipItem. Game state lives in SummonerManager, ItemManager and SaveDataManager's save data,
 * and handlers that change it write the summoner back and call SaveFile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The first instance to wake claims the static singleton; any later instance keeps running but
/// never replaces it, so other code reaching SummonerUIManager.singleton always gets the first one.
/// </summary>
public class SummonerUIManager : MonoBehaviour {
    #region EDITOR
    /// <summary>
    /// When true, BtnViewSummoner skips the EnhancementUiManager refresh but still fills every
    /// other part of the panel.
    /// </summary>
    [SerializeField] public bool isTutorial;
    [SerializeField] public bool upgradeTest;

    /// <summary>
    /// Both the small and the full portrait get the same sprite from the viewed summoner, and the
    /// same holds for the two name texts below.
    /// </summary>
    [SerializeField] Image summonerImage;
    [SerializeField] Image summonerImageFull;
    [SerializeField] Text summonerName;
    [SerializeField] Text summonerNameFull;
    /// <summary>
    /// Its fillAmount is the card progress below max level and a fixed 1 at max level, matching the
    /// "Lv MAX" text in summonerEXPBarText.
    /// </summary>
    [SerializeField] Image summonerEXPBar;
    [SerializeField] Text summonerEXPBarText;
    [SerializeField] Text summonerLevel;

    [SerializeField] Text relic1Name;
    [SerializeField] Text relic2Name;
    /// <summary>
    /// Each sub-card name shows the card's name, or "[Empty]" when the slot holds no card, and each
    /// icon is disabled rather than left blank in that case.
    /// </summary>
    [SerializeField] Text subCard1Name;
    [SerializeField] Text subCard2Name;

    [SerializeField] Image relic1Icon;
    [SerializeField] Image relic2Icon;
    [SerializeField] Image subCard1Icon;
    [SerializeField] Image subCard2Icon;

    /// <summary>
    /// Current base stats of the viewed summoner, written by BtnViewSummoner and again after an
    /// upgrade.
    /// </summary>
    [SerializeField] Text HPText;
    [SerializeField] Text HPRecoverText;
    [SerializeField] Text HPRegenText;
    [SerializeField] Text MPText;
    [SerializeField] Text MPRecoverText;
    [SerializeField] Text MPRegenText;

    /// <summary>
    /// Gain that the next level would add to each base stat; these are filled only when the
    /// summoner holds at least the cards the next level requires and are blanked otherwise.
    /// </summary>
    [SerializeField] Text addHPText;
    [SerializeField] Text addHPRecoverText;
    [SerializeField] Text addHPRegenText;
    [SerializeField] Text addMPText;
    [SerializeField] Text addMPRecoverText;
    [SerializeField] Text addMPRegenText;

    [SerializeField] Text minionNSkillDetailText;
    [SerializeField] Sprite emptySlot;
    [SerializeField] Text summonerDescriptionText;

    [SerializeField] List<Image> skillIcon;
    [SerializeField] List<Text> skillName;
    [SerializeField] List<GameObject> skillLock;

    /// <summary>
    /// Skill detail rows come as pairs of a GameObject row and a Text value:
    /// UpdateSkillAfterUpgrade activates a row when the skill's base value for that stat is above
    /// zero and writes the current value, and DisableSkillInfo deactivates the rows of the skill's
    /// type group.
    /// </summary>
    [SerializeField] Image detailSkillIcon;
    [SerializeField] Text detailSkillLevel;
    [SerializeField] Text detailSkillName;
    [SerializeField] Text detailSkillType;
    [SerializeField] Text detailSkillDesc;
    [SerializeField] Text detailSkillUpgradeText;
    [SerializeField] Text detailSkillCost;
    [SerializeField] GameObject detailTarget;
    [SerializeField] Text detailTargetValue;
    [SerializeField] GameObject detailManacost;
    [SerializeField] Text detailManacostValue;
    [SerializeField] GameObject detailCooldown;
    [SerializeField] Text detailCooldownValue;
    [SerializeField] GameObject detailDamage;
    [SerializeField] Text detailDamageValue;
    [SerializeField] GameObject detailDamageMultiplier;
    [SerializeField] Text detailDamageMultiplierValue;
    [SerializeField] GameObject detailBuffDuration;
    [SerializeField] Text detailBuffDurationValue;
    [SerializeField] GameObject detailBuffDamage;
    [SerializeField] Text detailBuffDamageValue;
    [SerializeField] GameObject detailBuffMinionMs;
    [SerializeField] Text detailBuffMinionMsValue;
    [SerializeField] GameObject detailBuffMinionAs;
    [SerializeField] Text detailBuffMinionAsValue;
    [SerializeField] GameObject detailBuffMinionDamage;
    [SerializeField] Text detailBuffMinionDamageValue;
    [SerializeField] GameObject detailBuffMinionLifetime;
    [SerializeField] Text detailBuffMinionLifetimeValue;
    [SerializeField] GameObject detailPassiveHp;
    [SerializeField] Text detailPassiveHpValue;
    [SerializeField] GameObject detailPassiveHpRecover;
    [SerializeField] Text detailPassiveHpRecoverValue;
    [SerializeField] GameObject detailPassiveHpRegen;
    [SerializeField] Text detailPassiveHpRegenValue;
    [SerializeField] GameObject detailPassiveMp;
    [SerializeField] Text detailPassiveMpValue;
    [SerializeField] GameObject detailPassiveMpRecover;
    [SerializeField] Text detailPassiveMpRecoverValue;
    [SerializeField] GameObject detailPassiveMpRegen;
    [SerializeField] Text detailPassiveMpRegenValue;
    [SerializeField] GameObject detailPassiveMinionMs;
    [SerializeField] Text detailPassiveMinionMsValue;
    [SerializeField] GameObject detailPassiveMinionAs;
    [SerializeField] Text detailPassiveMinionAsValue;
    [SerializeField] GameObject detailPassiveMinionLifetime;
    [SerializeField] Text detailPassiveMinionLifetimeValue;
    [SerializeField] GameObject detailPassiveMinionDamage;
    [SerializeField] Text detailPassiveMinionDamageValue;
    [SerializeField] GameObject detailPassiveMinionSpawnDist;
    [SerializeField] Text detailPassiveMinionSpawnDistValue;
    [SerializeField] GameObject detailRecoverHp;
    [SerializeField] Text detailRecoverHpValue;
    [SerializeField] GameObject detailRecoverMp;
    [SerializeField] Text detailRecoverMpValue;
    [SerializeField] GameObject detailRecoverMinionLifetime;
    [SerializeField] Text detailRecoverMinionLifetimeValue;
    [SerializeField] GameObject detailRecoverMinionHp;
    [SerializeField] Text detailRecoverMinionHpValue;

    /// <summary>
    /// Parallel arrays indexed like SummonerManager.summonerList; CheckEnableSummoner walks
    /// summonerPortraitsBtn.Length, so summonerList and summonerPortraitsImg must have at least
    /// that many entries.
    /// </summary>
    [Header("SummonerPortrait")]
    [SerializeField] Button[] summonerPortraitsBtn;
    [SerializeField] Image[] summonerPortraitsImg;

    [Header("Minion Ui")]
    [SerializeField] List<Image> minionIcon;
    [SerializeField] List<Text> minionName;
    [SerializeField] List<GameObject> minionLock;
    [SerializeField] Image[] minionProgress;
    [SerializeField] Text[] minionProgressText;

    [SerializeField] Text detailMinionLevel;
    [SerializeField] Text detailMinionName;
    [SerializeField] Text detailMinionDescription;
    [SerializeField] Text detailMinionHealthValue;
    [SerializeField] Text detailMinionManacostValue;
    [SerializeField] Text detailMinionChargeDurationValue;
    [SerializeField] Text detailMinionLifetimeValue;
    [SerializeField] Text detailMinionAttackValue;
    [SerializeField] Text detailMinionAtkSpeedValue;
    [SerializeField] Text detailMinionMoveSpeedValue;
    [SerializeField] Text detailMinionAuraDesc;
    [SerializeField] Text detailMinionAuraValue;
    [SerializeField] Text detailMinionUnlockText;
    [SerializeField] Text detailMinionUnlockCostValue;
    
    /// <summary>
    /// Portrait of the minion shown in the detail panel, set from the minion's icon in
    /// BtnViewSummonerMinionDetail.
    /// </summary>
    [SerializeField] Image detailMinionPortrait;
    [SerializeField] GameObject detailMinionAura;
    [SerializeField] Button upgradeButton;

    
    /// <summary>
    /// Inspector colour of detailMinionUnlockCostValue, captured in Awake so the text can return to
    /// it after it has been turned red for too little soul.
    /// </summary>
    private Color detailMinionCostValueTextColor;

    
    /// <summary>
    /// Slot images indexed by inventory position; the inventory loops write slot i for item i, so
    /// this list needs at least as many entries as the save inventory has items.
    /// </summary>
    [SerializeField] List<Image> inventorySlot;
    [SerializeField] List<Image> equipmentSelectSlot;

    [Header("Summoner Panel")]
    [SerializeField] GameObject summonerDescription;
    [SerializeField] GameObject summonerDetail;
    [SerializeField] Button summonerUpgradeButton;
    [SerializeField] Text summonerUpgradeGoldValue;
    /// <summary>
    /// Inspector colour of summonerUpgradeGoldValue, captured in Awake and restored whenever the
    /// player has enough gold.
    /// </summary>
    private Color summonerUpgradeTextColor;
    #endregion

    #region SUMMONER_PANEL
    [Header("Main summoner selection")]
    [SerializeField] List<Button> mainSummonerSelectionButton;
    [SerializeField] List<Image> mainSummonerSelectionButtonBlocker;
    [SerializeField] List<Image> mainSummonerSelectionSummonerIcon;
    [SerializeField] Image selectedMainSummonerIcon;

    [Header("Left sub summoner selection")]
    [SerializeField] List<Button> leftSummonerSelectionButton;
    /// <summary>
    /// These icon sprites are copied into selectedLeftSummonerIcon by BtnSelectLeftSubSummoner and
    /// by the start coroutine, so their order must match the summoner indices those receive.
    /// </summary>
    [SerializeField] List<Image> leftSummonerSelectionSummonerIcon;
    [SerializeField] List<Image> leftSummonerSelectionButtonBlocker;
    [SerializeField] Image selectedLeftSummonerIcon;
    [SerializeField] Text selectLeftSummonerText;
    [SerializeField] Text switchLeftModeButtnText;

    [Header("Right sub summoner selection")]
    [SerializeField] List<Button> rightSummonerSelectionButton;
    /// <summary>
    /// Same role as the left lists, read by BtnSelectRightSubSummoner and the start coroutine for
    /// the right slot.
    /// </summary>
    [SerializeField] List<Image> rightSummonerSelectionSummonerIcon;
    [SerializeField] List<Image> rightSummonerSelectionButtonBlocker;
    [SerializeField] Image selectedRightSummonerIcon;
    [SerializeField] Text selectRightSummonerText;
    [SerializeField] Text switchRightModeButtnText;

    /// <summary>
    /// Set by BtnViewInventoryItem: viewing a sub-card stores it in viewingSubCard and clears
    /// viewingRelic.
    /// </summary>
    private Relic viewingRelic;
    private SubCard viewingSubCard;


    #endregion


    /// <summary>
    /// Holds an ItemType cast to int. BtnSelecEquipSubcard1 and 2 set it to SubCard, BtnEquipItem
    /// changes slots only for SubCard, and BtnUnEquipSubcard returns early for Relic.
    /// </summary>
    private int selectingItemType;

    /// <summary>
    /// selectingSubcard is 0 or 1 and picks the slot in the summoner's equippedSubCardID and
    /// equippedSubCardSlot arrays that the equip and unequip handlers act on.
    /// </summary>
    public int selectingRelic { get; set; }
    public int selectingSubcard { get; set; }

    private int selectedSkillIndex;
    /// <summary>
    /// Set alongside viewingMinionIndex in BtnViewSummonerMinionDetail; BtnUnlockMinion upgrades
    /// the minion at this index of viewingSummoner.minion.
    /// </summary>
    private int selectedMinionIndex;

    /// <summary>
    /// Read by DisableSkillInfo and UpdateSkillAfterUpgrade. DisableSkillInfo sets it to null, so
    /// it must be assigned again before either method runs next.
    /// </summary>
    private SummonerSkill viewingSkill;
    private Minion viewingMinion;
    /// <summary>
    /// Index of viewingMinion in the minion rows, used by UpdateMinionAfterUpgrade to refresh only
    /// that row's progress text and bar.
    /// </summary>
    private int viewingMinionIndex;

    /// <summary>
    /// Whatever sprite selectedLeftSummonerIcon has in the scene at Awake; it serves as the
    /// no-sub-summoner image for both the left and right slots.
    /// </summary>
    private Sprite subSummonerNoneSprite;

    /// <summary>
    /// Null until BtnViewSummoner runs; nearly every detail, upgrade and equip handler dereferences
    /// it.
    /// </summary>
    public Summoner viewingSummoner { get; private set; }

    /// <summary>
    /// Snapshot of the save inventory taken when a sub-card slot is opened. Its elements are the
    /// same InventoryItem objects as the save list, since the code assigns fields through the list
    /// indexer, so flags BtnEquipItem sets on them land in save data.
    /// </summary>
    private List<InventoryItem> selectionList = new List<InventoryItem>();

    public static SummonerUIManager singleton;

    /// <summary>
    /// Awake runs before Start, so the cached sprite and colours are ready before the start
    /// coroutine or any button handler uses them.
    /// </summary>
    private void Awake () {
        if (singleton == null) {
            singleton = this;
        }

        // Must be read before anything changes selectedLeftSummonerIcon's sprite, or the
        // no-selection image would be lost.
        subSummonerNoneSprite = selectedLeftSummonerIcon.sprite;

        detailMinionCostValueTextColor = detailMinionUnlockCostValue.color;
        summonerUpgradeTextColor = summonerUpgradeGoldValue.color;

    }
    // Use this for initialization
    void Start () {
        // The restore waits in a coroutine because SummonerManager may not have set
        // selectedSummoner by the time this Start runs.
        StartCoroutine(IEnSetSelectedSummoner());
    }

    #region INVENTORY
    /// <summary>
    /// Copies each sub-card's icon into the inventory slot at the same index; slots whose items are
    /// of any other type keep whatever sprite they had.
    /// </summary>
    public void BtnOpenInventory () {
        var itemList = SaveDataManager.singleton.saveData.itemInventory;
        for (int i = 0; i < itemList.Count; i++) {
            if (itemList[i].itemType == (int)ItemType.SubCard) {
                inventorySlot[i].sprite = ItemManager.singleton.GetSubCard(itemList[i].itemID).icon;
            }
        }
    }

    /// <summary>
    /// Reorders the save inventory in place by itemID, then repairs every index that pointed into
    /// it: slot images, each item's inventorySlot, and the equippedSubCardSlot entries of summoners
    /// holding equipped cards.
    /// </summary>
    public void BtnSortInventory () {
        var itemList = SaveDataManager.singleton.saveData.itemInventory;

        // A copy is needed because itemList is cleared next and then refilled from the sorted
        // copy, so the save list object itself stays the same.
        List<InventoryItem> tempList = new List<InventoryItem>();
        foreach (var item in itemList) {
            tempList.Add(item);
        }

        itemList.Clear();

        if (tempList.Count > 0) {
            // OrderBy is a stable sort, so items with equal itemID keep their previous relative
            // order.
            tempList = tempList.OrderBy(item => item.itemID).ToList();

            for (int i = 0; i < tempList.Count; i++) {
                itemList.Add(tempList[i]);
            }
        }

        // After sorting, equipped items may sit at new positions. Each equipped sub-card writes
        // its new index into its owner's equippedSubCardSlot, both in SummonerManager and in save
        // data, keyed by equipedSummonerID and equipedSummonerSlot. Example: an equipped card
        // moved from index 3 to index 0 makes that summoner slot hold 0.
        for (int i = 0; i < itemList.Count; i++) {
            if (itemList[i].itemType == (int)ItemType.SubCard) {
                inventorySlot[i].sprite = ItemManager.singleton.GetSubCard(itemList[i].itemID).icon;

                if (itemList[i].equiped) {
                    SummonerManager.singleton.summonerList[itemList[i].equipedSummonerID].equippedSubCardSlot[itemList[i].equipedSummonerSlot] = i;
                    SaveDataManager.singleton.saveData.summonerData[itemList[i].equipedSummonerID].equippedSubCardSlot[itemList[i].equipedSummonerSlot] = i;
                }
            }

            // Every item, of any type, gets its new position, which BtnEquipItem later copies into
            // equippedSubCardSlot.
            itemList[i].inventorySlot = i;
        }
    }

    /// <summary>
    /// Clears both sub-summoner picks in SummonerManager, then puts the no-selection sprite and the
    /// prompt text back on both the left and the right slot.
    /// </summary>
    public void BtnCancelSelection () {
        SummonerManager.singleton.DeselectSubSummoner();

        selectedLeftSummonerIcon.sprite = subSummonerNoneSprite;
        selectedRightSummonerIcon.sprite = subSummonerNoneSprite;

        selectLeftSummonerText.gameObject.SetActive(true);
        selectRightSummonerText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Prepares equipping into slot 0: takes a fresh snapshot of the whole inventory, so button
    /// indices passed to BtnEquipItem match inventory positions, then opens the passed panel.
    /// </summary>
    public void BtnSelecEquipSubcard1 (GameObject _inventory) {
        selectionList.Clear();
        selectionList.AddRange(SaveDataManager.singleton.saveData.itemInventory);
        selectingItemType = (int)ItemType.SubCard;
        _inventory.gameObject.SetActive(true);
        selectingSubcard = 0;
    }

    /// <summary>
    /// Same as the slot 0 handler but targets slot 1.
    /// </summary>
    public void BtnSelecEquipSubcard2 (GameObject _inventory) {
        selectionList.Clear();
        selectionList.AddRange(SaveDataManager.singleton.saveData.itemInventory);
        selectingItemType = (int)ItemType.SubCard;
        _inventory.gameObject.SetActive(true);
        selectingSubcard = 1;
    }

    /// <summary>
    /// _index picks the summoner from summonerList and is also passed to the enhancement and skill
    /// managers, so it must be the same index in all of them.
    /// </summary>
    public void BtnViewSummoner (int _index) {
        BackButtonManager.instance.ChangeMenuState(MenuState.summonerOverall);

        viewingSummoner = SummonerManager.singleton.summonerList[_index];

        if (!isTutorial) {

            EnhancementUiManager.instance.DisplayEnhancement(_index);
        }

        SkillUiManager.instance.DisplaySummonerPanelSkillDetails(_index);

        summonerImage.sprite = viewingSummoner.summonerImage;
        summonerImageFull.sprite = viewingSummoner.summonerImage;
        summonerName.text = viewingSummoner.name;
        summonerNameFull.text = viewingSummoner.name;
        summonerDescriptionText.text = viewingSummoner.description;
        // The equipped IDs go to GetSubCard; a null result shows "[Empty]" and hides the icon,
        // otherwise the card's name and icon are shown.
        SubCard subCard1 = ItemManager.singleton.GetSubCard(viewingSummoner.equippedSubCardID[0]);
        SubCard subCard2 = ItemManager.singleton.GetSubCard(viewingSummoner.equippedSubCardID[1]);
        subCard1Name.text = subCard1 != null ? subCard1.name : "[Empty]";
        subCard1Icon.sprite = subCard1 != null ? subCard1.icon : null;
        subCard1Icon.enabled = subCard1 != null;
        subCard2Name.text = subCard2 != null ? subCard2.name : "[Empty]";
        subCard2Icon.sprite = subCard2 != null ? subCard2.icon : null;
        subCard2Icon.enabled = subCard2 != null;

        // Below max level the bar shows card progress. Example: 5 of 10 cards gives "5/10", and
        // level 3 with format "00" reads "Level: 03". At max level, fixed MAX texts and a full bar
        // are shown instead.
        if (viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel) {
            summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
            summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
            summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
        }
        else {
            summonerEXPBar.fillAmount = 1;
            summonerEXPBarText.text = "Lv MAX";
            summonerLevel.text = "Level: MAX";
        }

        HPText.text = viewingSummoner.GetCurrentBaseHP().ToString();
        HPRecoverText.text = viewingSummoner.GetCurrentBaseHPRecover().ToString();
        // A zero HP regen is written as plain "0"; any other value goes through FloatToString with
        // "f1".
        if (viewingSummoner.GetCurrentBaseHPRegen() == 0)
            HPRegenText.text = "0";
        else
            HPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseHPRegen(), "f1");
        MPText.text = viewingSummoner.GetCurrentBaseMP().ToString();
        MPRecoverText.text = viewingSummoner.GetCurrentBaseMPRecover().ToString();
        MPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseMPRegen(), "f1");

        // Gains are shown only once the summoner has the cards the next level needs; with fewer
        // cards all six texts are blanked.
        if (viewingSummoner.GetTotalCard() < viewingSummoner.GetRequireCard()) {
            addHPText.text = string.Empty;
            addHPRecoverText.text = string.Empty;
            addHPRegenText.text = string.Empty;
            addMPText.text = string.Empty;
            addMPRecoverText.text = string.Empty;
            addMPRegenText.text = string.Empty;
        }
        else {
            addHPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHP(), "+");
            addHPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHPRec(), "+");
            // A zero regen gain is left blank instead of showing "+" and a zero.
            if (viewingSummoner.GetIncreaseHPReg() == 0)
                addHPRegenText.text = string.Empty;
            else
                addHPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseHPReg(), "f1");
            addMPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMP(), "+");
            addMPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMPRec(), "+");
            if (viewingSummoner.GetIncreaseMPReg() == 0)
                addMPRegenText.text = string.Empty;
            else
                addMPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseMPReg(), "f1");
        }

        // Fills one row per entry in minionName, so viewingSummoner.minion must have at least that
        // many minions.
        for (int i = 0; i < minionName.Count; i++) {
            int minionTotalPiece = viewingSummoner.minion[i].totalPieces;
            int unlockCost = viewingSummoner.minion[i].currentUnlockCost;
            // Example: 3 pieces against an unlock cost of 12 gives a fill of 0.25 and the text
            // "3/12".
            float minionProgress = (float)minionTotalPiece / (float)unlockCost;
            minionIcon[i].sprite = viewingSummoner.minion[i].icon;
            minionName[i].text = viewingSummoner.minion[i].name;

            // Minions at or above minionMaxLevel show "Lv MAX" and a full bar instead of piece
            // progress.
            if (viewingSummoner.minion[i].level < SummonerManager.singleton.minionMaxLevel) {
                minionProgressText[i].text = viewingSummoner.minion[i].totalPieces + "/" + unlockCost;
                this.minionProgress[i].fillAmount = minionProgress;
            }
            else {
                minionProgressText[i].text = "Lv MAX";
                this.minionProgress[i].fillAmount = 1;
            }

            // The lock overlay is visible exactly while the minion is still locked.
            if (viewingSummoner.minion[i].unlocked)
                minionLock[i].SetActive(false);
            else
                minionLock[i].SetActive(true);
        }
    }

    /// <summary>
    /// The upgrade button is clickable only when the summoner has enough cards and the required
    /// gold does not exceed total gold. It is hidden entirely at max level. Example: 500 gold
    /// required with 300 held gives red cost text and a disabled button.
    /// </summary>
    public void BtnViewSummonerDetail () {
        BackButtonManager.instance.ChangeMenuState(MenuState.summonerDetail);

        if (!viewingSummoner.CardEnough() || viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold)
            summonerUpgradeButton.interactable = false;
        else
            summonerUpgradeButton.interactable = true;

        summonerUpgradeButton.gameObject.SetActive(viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel);

        summonerUpgradeGoldValue.text = viewingSummoner.GetRequiredGold().ToString();
        summonerUpgradeGoldValue.color = viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold ? Color.red : summonerUpgradeTextColor;
    }

    /// <summary>
    /// Levels up the viewed summoner, then redraws and saves through UpdateSummonerAfterUpgrade.
    /// </summary>
    public void BtnUpgradeSummoner () {
        viewingSummoner.LevelUP();

        UpdateSummonerAttribute();
        UpdateSummonerAfterUpgrade();
    }

    /// <summary>
    /// Redraws the level, stats and upgrade button from the new values, opens the skills the level
    /// reaches, then writes the summoner's state to save data and to file. This repeats the display
    /// logic of BtnViewSummoner and BtnViewSummonerDetail, so the three must be kept in step.
    /// </summary>
    public void UpdateSummonerAfterUpgrade () {
        if (viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel) {
            summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
            summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
            summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
        }
        else {
            summonerEXPBar.fillAmount = 1;
            summonerEXPBarText.text = "Lv MAX";
            summonerLevel.text = "Level: MAX";
        }

        HPText.text = viewingSummoner.GetCurrentBaseHP().ToString();
        HPRecoverText.text = viewingSummoner.GetCurrentBaseHPRecover().ToString();
        if (viewingSummoner.GetCurrentBaseHPRegen() == 0)
            HPRegenText.text = "0";
        else
            HPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseHPRegen(), "f1");
        MPText.text = viewingSummoner.GetCurrentBaseMP().ToString();
        MPRecoverText.text = viewingSummoner.GetCurrentBaseMPRecover().ToString();
        MPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseMPRegen(), "f1");

        if (viewingSummoner.GetTotalCard() < viewingSummoner.GetRequireCard()) {
            addHPText.text = string.Empty;
            addHPRecoverText.text = string.Empty;
            addHPRegenText.text = string.Empty;
            addMPText.text = string.Empty;
            addMPRecoverText.text = string.Empty;
            addMPRegenText.text = string.Empty;
        }
        else {
            addHPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHP(), "+");
            addHPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHPRec(), "+");
            if (viewingSummoner.GetIncreaseHPReg() == 0)
                addHPRegenText.text = string.Empty;
            else
                addHPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseHPReg(), "f1");
            addMPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMP(), "+");
            addMPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMPRec(), "+");
            if (viewingSummoner.GetIncreaseMPReg() == 0)
                addMPRegenText.text = string.Empty;
            else
                addMPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseMPReg(), "f1");
        }

        #region UI On Panel
        if (!viewingSummoner.CardEnough() || viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold)
            summonerUpgradeButton.interactable = false;
        else
            summonerUpgradeButton.interactable = true;

        summonerUpgradeButton.gameObject.SetActive(viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel);

        summonerUpgradeGoldValue.text = viewingSummoner.GetRequiredGold().ToString();
        summonerUpgradeGoldValue.color = viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold ? Color.red : summonerUpgradeTextColor;

        // Each summoner has skills numbered 0 to 3. Any still locked skill whose
        // minimumLevelToUnlock the current level reaches gets ForceLevelUp(1). Example: reaching
        // level 5 opens a locked skill needing 5 but not one needing 6.
        var currentLevel = viewingSummoner.GetCurrentLevel();
        var summonerID = viewingSummoner.id;
        AllSummonerSkillHolder allSkills = AllSummonerSkillHolder.instance;
        for (int i = 0; i < 4; i++) {
            if (currentLevel >= allSkills.GetSkillFromSummoner(summonerID, i).minimumLevelToUnlock && allSkills.GetSkillFromSummoner(summonerID, i).unlocked == false) {
                allSkills.GetSkillFromSummoner(summonerID, i).ForceLevelUp(1);
            }
        }
        // The summoner is written into save data before SaveFile so the file holds the new level
        // and skill state, and the skill panel is redrawn afterwards from that state.
        viewingSummoner.UpdateSummonerData();
        SaveDataManager.singleton.SaveFile();
        SkillUiManager.instance.DisplaySummonerPanelSkillDetails(summonerID);
        #endregion
    }

    /// <summary>
    /// Writes the current save data to file without changing anything first.
    /// </summary>
    public void BtnSavedata () {
        SaveDataManager.singleton.SaveFile();
    }
    #endregion

    #region SUMMONER
    /// <summary>
    /// Makes the viewed summoner the main one, shows its image in the main slot, and saves
    /// immediately, unlike BtnSelectMainSummoner, which only writes the index into save data.
    /// </summary>
    public void BtnSelectSummoner () {
        SummonerManager.singleton.selectedSummoner = viewingSummoner;
        selectedMainSummonerIcon.sprite = SummonerManager.singleton.selectedSummoner.summonerImage;
        SaveDataManager.singleton.saveData.selectedSummoner = viewingSummoner.GetId();
        SaveDataManager.singleton.SaveFile();
    }
    #endregion

    #region SUMMONER_MINION
    /// <summary>
    /// Expects BtnViewSummonerMinionDetail to have set viewingMinion and viewingMinionIndex. It
    /// saves first, then redraws that minion's row and the detail panel from its upgraded values.
    /// </summary>
    public void UpdateMinionAfterUpgrade () {
        viewingSummoner.UpdateSummonerData();
        SaveDataManager.singleton.SaveFile();

        // The ratio is pieces over cost, the same as the overview.
        int minionTotalPiece = viewingMinion.totalPieces;
        int unlockCost = viewingMinion.currentUnlockCost;
        float minionProgress = (float)minionTotalPiece / (float)unlockCost;
        minionProgressText[viewingMinionIndex].text = viewingMinion.totalPieces + "/" + unlockCost;
        this.minionProgress[viewingMinionIndex].fillAmount = minionProgress;

        if (viewingMinion.totalPieces < viewingMinion.currentUnlockCost || SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul)
            upgradeButton.interactable = false;

        // The soul cost turns red when total soul is below it and returns to the cached Inspector
        // colour otherwise.
        detailMinionUnlockCostValue.text = viewingMinion.currentUnlockSoul.ToString();
        if (SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul)
            detailMinionUnlockCostValue.color = Color.red;
        else
            detailMinionUnlockCostValue.color = detailMinionCostValueTextColor;

        // Minions below minionMaxLevel show their level and keep the upgrade button; at max level
        // the text reads "Lv.MAX" and the button is hidden.
        detailMinionLevel.text = "Lv." + viewingMinion.level;
        if (viewingMinion.level < SummonerManager.singleton.minionMaxLevel) {
            detailMinionLevel.text = "Lv." + viewingMinion.level;
            upgradeButton.gameObject.SetActive(true);
        }
        else {
            detailMinionLevel.text = "Lv.MAX";
            upgradeButton.gameObject.SetActive(false);
        }
        #region Minion properties display
        string health = viewingMinion.currentHP.ToString();
        string chargeDur = viewingMinion.duration.ToString();
        string mana = viewingMinion.currentManaCost.ToString();
        string lifetime = UsefulFunction.FloatToString(viewingMinion.currentLifeTime, "f1");
        string atk = UsefulFunction.FloatToString(viewingMinion.currentAttack, "f1");
        string aspd = UsefulFunction.FloatToString(viewingMinion.currentAttackSpeed, "f1");
        string spd = UsefulFunction.FloatToString(viewingMinion.currentSpeed, "f1");

        // When the pieces cover the next cost, each stat becomes a rich-text pair: the current
        // value in white with a trailing space, then the gain in lime. Example: HP 120 becomes
        // white "120 " followed by the lime IntToString of the gain with prefix "+ ". Zero float
        // gains leave the lime part empty.
        if (viewingMinion.totalPieces >= viewingMinion.currentUnlockCost) {
            string color1 = "<color=white>";
            string color2 = "<color=lime>";
            string endColor = "</color>";
            health = color1 + health + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseHP(), "+ ") + endColor;
            mana = color1 + mana + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseMana(), "+ ") + endColor;
            lifetime = color1 + lifetime + " " + endColor + color2 + ((viewingMinion.GetIncreaseLifeTime() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseLifeTime(), "f1")) + endColor;
            atk = color1 + atk + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseAttack(), "+ ") + endColor;
            aspd = color1 + aspd + " " + endColor + color2 + ((viewingMinion.GetIncreaseAttackSpeed() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseAttackSpeed(), "f1")) + endColor;
            spd = color1 + spd + " " + endColor + color2 + ((viewingMinion.GetIncreaseSpeed() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseSpeed(), "f1")) + endColor;
        }

        detailMinionHealthValue.text = health;
        detailMinionChargeDurationValue.text = chargeDur;
        detailMinionManacostValue.text = mana;
        detailMinionLifetimeValue.text = lifetime;
        detailMinionAttackValue.text = atk;
        detailMinionAtkSpeedValue.text = aspd;
        detailMinionMoveSpeedValue.text = spd;
        #endregion  

        #region Minion Aura display
        // Only one aura line is shown: the first positive bonus in the order attack, attack speed,
        // HP, lifetime, speed picks both the label and the value.
        if (viewingMinion.skill.unlocked) {
            detailMinionAura.SetActive(true);
            if (viewingMinion.skill.addAttack > 0) {
                detailMinionAuraDesc.text = "Attack Aura";
                detailMinionAuraValue.text = viewingMinion.skill.addAttack.ToString();
            }
            else if (viewingMinion.skill.addAttackSpeed > 0) {
                detailMinionAuraDesc.text = "Atk Spd Aura";
                detailMinionAuraValue.text = viewingMinion.skill.addAttackSpeed.ToString();
            }
            else if (viewingMinion.skill.addHP > 0) {
                detailMinionAuraDesc.text = "HP Aura";
                detailMinionAuraValue.text = viewingMinion.skill.addHP.ToString();
            }
            else if (viewingMinion.skill.addLifeTime > 0) {
                detailMinionAuraDesc.text = "Lifetime Aura";
                detailMinionAuraValue.text = viewingMinion.skill.addLifeTime.ToString();
            }
            else if (viewingMinion.skill.addSpeed > 0) {
                detailMinionAuraDesc.text = "Move Spd Aura";
                detailMinionAuraValue.text = viewingMinion.skill.addSpeed.ToString();
            }
        }
        #endregion
    }
    #endregion

    #region SUMMONER_MINION
    /// <summary>
    /// Stores the chosen minion and its index for BtnUnlockMinion and UpdateMinionAfterUpgrade,
    /// then fills the whole minion detail panel.
    /// </summary>
    public void BtnViewSummonerMinionDetail (int _index) {
        Minion min = viewingSummoner.minion[_index];

        viewingMinion = min;
        viewingMinionIndex = _index;
        selectedMinionIndex = _index;
        #region UI On Panel
        // Upgrading needs both enough pieces for currentUnlockCost and enough soul for
        // currentUnlockSoul. Example: 8 of 10 pieces disables the button even with plenty of soul.
        if (viewingMinion.totalPieces < viewingMinion.currentUnlockCost || SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul)
            upgradeButton.interactable = false;
        else
            upgradeButton.interactable = true;

        detailMinionUnlockCostValue.text = min.currentUnlockSoul.ToString();
        if (SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul)
            detailMinionUnlockCostValue.color = Color.red;
        else
            detailMinionUnlockCostValue.color = detailMinionCostValueTextColor;

        detailMinionPortrait.sprite = viewingMinion.icon;

        if (viewingMinion.level < SummonerManager.singleton.minionMaxLevel) {
            detailMinionLevel.text = "Lv." + viewingMinion.level;
            upgradeButton.gameObject.SetActive(true);
        }
        else {
            detailMinionLevel.text = "Lv.MAX";
            upgradeButton.gameObject.SetActive(false);
        }

        detailMinionName.text = viewingMinion.name;
        detailMinionDescription.text = viewingMinion.description;
        
        string health = min.currentHP.ToString();
        string chargeDur = min.duration.ToString();
        string mana = viewingMinion.currentManaCost.ToString();
        string lifetime = UsefulFunction.FloatToString(viewingMinion.currentLifeTime, "f1");
        string atk = UsefulFunction.FloatToString(viewingMinion.currentAttack, "f1");
        string aspd = UsefulFunction.FloatToString(viewingMinion.currentAttackSpeed, "f1");
        string spd = UsefulFunction.FloatToString(viewingMinion.currentSpeed, "f1");

        // Same white-and-lime formatting as in UpdateMinionAfterUpgrade, applied only when the
        // pieces reach the unlock cost.
        if (min.totalPieces >= min.currentUnlockCost) {
            string color1 = "<color=white>";
            string color2 = "<color=lime>";
            string endColor = "</color>";
            health = color1 + health + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseHP(), "+ ") + endColor;
            mana = color1 + mana + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseMana(), "+ ") + endColor;
            lifetime = color1 + lifetime + " " + endColor + color2 + ((viewingMinion.GetIncreaseLifeTime() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseLifeTime(), "f1")) + endColor;
            atk = color1 + atk + " " + endColor + color2 + UsefulFunction.IntToString(viewingMinion.GetIncreaseAttack(), "+ ") + endColor;
            aspd = color1 + aspd + " " + endColor + color2 + ((viewingMinion.GetIncreaseAttackSpeed() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseAttackSpeed(), "f1")) + endColor;
            spd = color1 + spd + " " + endColor + color2 + ((viewingMinion.GetIncreaseSpeed() == 0) ? string.Empty : "+ " + UsefulFunction.FloatToString(viewingMinion.GetIncreaseSpeed(), "f1")) + endColor;
        }

        detailMinionHealthValue.text = health;
        detailMinionChargeDurationValue.text = chargeDur;
        detailMinionManacostValue.text = mana;
        detailMinionLifetimeValue.text = lifetime;
        detailMinionAttackValue.text = atk;
        detailMinionAtkSpeedValue.text = aspd;
        detailMinionMoveSpeedValue.text = spd;

        #region Aura display
        // A locked minion skill hides the aura row; an unlocked one shows the first positive
        // bonus, checked in the same order as in UpdateMinionAfterUpgrade.
        if (min.skill.unlocked) {
            detailMinionAura.SetActive(true);
            if (min.skill.addAttack > 0) {
                detailMinionAuraDesc.text = "Attack Aura";
                detailMinionAuraValue.text = min.skill.addAttack.ToString();
            }
            else if (min.skill.addAttackSpeed > 0) {
                detailMinionAuraDesc.text = "Atk Spd Aura";
                detailMinionAuraValue.text = min.skill.addAttackSpeed.ToString();
            }
            else if (min.skill.addHP > 0) {
                detailMinionAuraDesc.text = "HP Aura";
                detailMinionAuraValue.text = min.skill.addHP.ToString();
            }
            else if (min.skill.addLifeTime > 0) {
                detailMinionAuraDesc.text = "Lifetime Aura";
                detailMinionAuraValue.text = min.skill.addLifeTime.ToString();
            }
            else if (min.skill.addSpeed > 0) {
                detailMinionAuraDesc.text = "Move Spd Aura";
                detailMinionAuraValue.text = min.skill.addSpeed.ToString();
            }
        }
        else {
            detailMinionAura.SetActive(false);
        }

        #endregion
        #endregion
    }
    #endregion

    #region SUMMONER_SKILL
    /// <summary>
    /// Hides the detail rows of the viewed skill's type group, then clears viewingSkill. Passive
    /// skills hide the passive rows; every other type hides the mana cost, cooldown and target rows
    /// plus its own group, and types other than Buff or Recover hide the damage row.
    /// </summary>
    public void DisableSkillInfo () {
        if (viewingSkill.skillType == SummonerSkill.SkillType.Passive) {
            detailPassiveHp.SetActive(false);
            detailPassiveHpRecover.SetActive(false);
            detailPassiveHpRegen.SetActive(false);
            detailPassiveMp.SetActive(false);
            detailPassiveMpRecover.SetActive(false);
            detailPassiveMpRegen.SetActive(false);
            detailPassiveMinionMs.SetActive(false);
            detailPassiveMinionAs.SetActive(false);
            detailPassiveMinionLifetime.SetActive(false);
            detailPassiveMinionDamage.SetActive(false);
            detailPassiveMinionSpawnDist.SetActive(false);
        }
        else {
            detailManacost.SetActive(false);
            detailCooldown.SetActive(false);
            detailTarget.SetActive(false);
            if (viewingSkill.skillType == SummonerSkill.SkillType.Buff) {
                detailBuffDuration.SetActive(false);
                detailBuffDamage.SetActive(false);
                detailBuffMinionMs.SetActive(false);
                detailBuffMinionAs.SetActive(false);
                detailBuffMinionDamage.SetActive(false);
                detailBuffMinionLifetime.SetActive(false);
                // The damage multiplier row belongs to the Buff group because
                // UpdateSkillAfterUpgrade shows it for buffBossDamageReceive.
                detailDamageMultiplier.SetActive(false);
            }
            else if (viewingSkill.skillType == SummonerSkill.SkillType.Recover) {
                detailRecoverHp.SetActive(false);
                detailRecoverMp.SetActive(false);
                detailRecoverMinionLifetime.SetActive(false);
                detailRecoverMinionHp.SetActive(false);
            }
            else {
                detailDamage.SetActive(false);
            }
        }
        viewingSkill = null;
    }

    /// <summary>
    /// Activates only the rows whose base stat on the skill is above zero and writes the current
    /// value for each. Rows are never hidden here, so DisableSkillInfo must run between two
    /// different skills.
    /// </summary>
    public void UpdateSkillAfterUpgrade () {
        // The action label becomes "Upgrade" once the skill is unlocked; for a locked skill the
        // label keeps whatever text it already had.
        if (viewingSkill.unlocked)
            detailSkillUpgradeText.text = "Upgrade";
        detailSkillLevel.text = "Lv." + viewingSkill.level.ToString();

        if (viewingSkill.skillType == SummonerSkill.SkillType.Passive) {
            if (viewingSkill.addHP > 0) {
                detailPassiveHp.SetActive(true);
                detailPassiveHpValue.text = viewingSkill.currentAddHP.ToString();
            }
            if (viewingSkill.addHPRecover > 0) {
                detailPassiveHpRecover.SetActive(true);
                detailPassiveHpRecoverValue.text = viewingSkill.currentAddHPRecover.ToString();
            }
            if (viewingSkill.addHPRegen > 0) {
                detailPassiveHpRegen.SetActive(true);
                detailPassiveHpRegenValue.text = viewingSkill.currentAddHPRegen.ToString();
            }
            if (viewingSkill.addMP > 0) {
                detailPassiveMp.SetActive(true);
                detailPassiveMpValue.text = viewingSkill.currentAddMP.ToString();
            }
            if (viewingSkill.addMPRecover > 0) {
                detailPassiveMpRecover.SetActive(true);
                detailPassiveMpRecoverValue.text = viewingSkill.currentAddMPRecover.ToString();
            }
            if (viewingSkill.addMPRegen > 0) {
                detailPassiveMpRegen.SetActive(true);
                detailPassiveMpRegenValue.text = viewingSkill.currentAddMPRegen.ToString();
            }
            if (viewingSkill.addMinionMovementSpeed > 0) {
                detailPassiveMinionMs.SetActive(true);
                detailPassiveMinionMsValue.text = viewingSkill.currentAddMinionMovementSpeed.ToString();
            }
            if (viewingSkill.addMinionAttackSpeed > 0) {
                detailPassiveMinionAs.SetActive(true);
                detailPassiveMinionAsValue.text = viewingSkill.currentAddMinionAttackSpeed.ToString();
            }
            if (viewingSkill.addMinionLifeTime > 0) {
                detailPassiveMinionLifetime.SetActive(true);
                detailPassiveMinionLifetimeValue.text = viewingSkill.currentAddMinionLifeTime.ToString();
            }
            if (viewingSkill.addMinionDamage > 0) {
                detailPassiveMinionDamage.SetActive(true);
                detailPassiveMinionDamageValue.text = viewingSkill.currentAddMinionDamage.ToString();
            }
            if (viewingSkill.spawnMinionDistance > 0) {
                detailPassiveMinionSpawnDist.SetActive(true);
                detailPassiveMinionSpawnDistValue.text = viewingSkill.currentSpawnMinionDistance.ToString();
            }
        }
        else {
            // Every non-passive skill shows its mana cost; the switch then adds rows only for
            // Damage, Buff and Recover, so any other type shows mana cost alone.
            detailManacost.SetActive(true);
            detailManacostValue.text = viewingSkill.currentManaCost.ToString();
            switch (viewingSkill.skillType) {
                case SummonerSkill.SkillType.Damage:
                    detailDamage.SetActive(true);
                    detailDamageValue.text = viewingSkill.currentBaseDamage.ToString();
                    break;
                case SummonerSkill.SkillType.Buff:
                    if (viewingSkill.buffDuration > 0) {
                        detailBuffDuration.SetActive(true);
                        detailBuffDurationValue.text = viewingSkill.currentBuffDuration.ToString();
                    }
                    if (viewingSkill.buffBossDamageReceive > 0) {
                        detailDamageMultiplier.SetActive(true);
                        detailDamageMultiplierValue.text = viewingSkill.currentBuffBossDamageReceive.ToString();
                    }
                    if (viewingSkill.buffSkillDamage > 0) {
                        detailBuffDamage.SetActive(true);
                        detailBuffDamageValue.text = viewingSkill.currentBuffSkillDamage.ToString();
                    }
                    if (viewingSkill.buffMinionMovementSpeed > 0) {
                        detailBuffMinionMs.SetActive(true);
                        detailBuffMinionMsValue.text = viewingSkill.currentBuffMinionMovementSpeed.ToString();
                    }
                    if (viewingSkill.buffMinionAttackSpeed > 0) {
                        detailBuffMinionAs.SetActive(true);
                        detailBuffMinionAsValue.text = viewingSkill.currentBuffMinionAttackSpeed.ToString();
                    }
                    if (viewingSkill.buffMinionDamage > 0) {
                        detailBuffMinionDamage.SetActive(true);
                        detailBuffMinionDamageValue.text = viewingSkill.currentBuffMinionDamage.ToString();
                    }
                    if (viewingSkill.buffMinionLifeTime > 0) {
                        detailBuffMinionLifetime.SetActive(true);
                        detailBuffMinionLifetimeValue.text = viewingSkill.currentBuffMinionLifeTime.ToString();
                    }
                    break;
                case SummonerSkill.SkillType.Recover:
                    if (viewingSkill.recoverHp > 0) {
                        detailRecoverHp.SetActive(true);
                        detailRecoverHpValue.text = viewingSkill.currentRecoverHP.ToString();
                    }
                    if (viewingSkill.recoverMP > 0) {
                        detailRecoverMp.SetActive(true);
                        detailRecoverMpValue.text = viewingSkill.currentRecoverMP.ToString();
                    }
                    if (viewingSkill.recoverMinionLifeTime > 0) {
                        detailRecoverMinionLifetime.SetActive(true);
                        detailRecoverMinionLifetimeValue.text = viewingSkill.currentRecoverMinionLifeTime.ToString();
                    }
                    if (viewingSkill.recoverMinionHP > 0) {
                        detailRecoverMinionHp.SetActive(true);
                        detailRecoverMinionHpValue.text = viewingSkill.currentRecoverMinionHP.ToString();
                    }
                    break;
            }
        }

        // The cost text is written for every skill type from currentUnlockCost.
        detailSkillCost.text = viewingSkill.currentUnlockCost.ToString();
    }
    #endregion

    #region SUMMONER_SUMMONER
    /// <summary>
    /// Toggles between the description and detail views from the detail view's current state.
    /// Example: detail inactive gives isDetail true, which shows detail and hides the description,
    /// so exactly one is active afterwards.
    /// </summary>
    public void BtnSwitchSummonerInfo () {
        var isDetail = !summonerDetail.gameObject.activeSelf;

        summonerDescription.gameObject.SetActive(!isDetail);
        summonerDetail.gameObject.SetActive(isDetail);
    }
    #endregion

    /// <summary>
    /// Upgrades the minion last opened in the detail panel, then redraws that panel and saves.
    /// </summary>
    public void BtnUnlockMinion () {
        viewingSummoner.minion[selectedMinionIndex].Upgrade();
        UpdateMinionAfterUpgrade();
    }

    /// <summary>
    /// _index refers to the selectionList snapshot taken when the slot was opened; indices past its
    /// end do nothing.
    /// </summary>
    public void BtnEquipItem (int _index) {
        if (_index >= selectionList.Count) return;

        if (selectingItemType == (int)ItemType.SubCard) {
            // A nonzero ID means the slot is occupied. That card is unequipped first and the save
            // inventory item at its recorded slot loses its equiped flag, so one slot never leaves
            // two items marked equipped.
            if (viewingSummoner.equippedSubCardID[selectingSubcard] != 0) {
                if (selectingSubcard == 0) {
                    viewingSummoner.UnEquipSubCard1();
                    SaveDataManager.singleton.saveData.itemInventory[viewingSummoner.equippedSubCardSlot[0]].equiped = false;
                }
                else if (selectingSubcard == 1) {
                    viewingSummoner.UnEquipSubCard2();
                    SaveDataManager.singleton.saveData.itemInventory[viewingSummoner.equippedSubCardSlot[1]].equiped = false;
                }
            }

            // Records the new card's ID and inventory position on the summoner and marks the item
            // with its owner and slot. Because selectionList holds the save inventory's own items,
            // the item flags change in save data too.
            viewingSummoner.equippedSubCardID[selectingSubcard] = selectionList[_index].itemID;
            viewingSummoner.equippedSubCardSlot[selectingSubcard] = selectionList[_index].inventorySlot;
            selectionList[_index].equipedSummonerID = viewingSummoner.GetId();
            selectionList[_index].equiped = true;
            selectionList[_index].equipedSummonerSlot = selectingSubcard;

            // EquipSubCard1 and EquipSubCard2 run after the ID and slot are set, then the slot's
            // name and icon are refreshed from ItemManager.
            if (selectingSubcard == 0) {
                viewingSummoner.EquipSubCard1();
                subCard1Name.text = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).name;
                subCard1Icon.sprite = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).icon;
                subCard1Icon.enabled = true;
            }
            else if (selectingSubcard == 1) {
                viewingSummoner.EquipSubCard2();
                subCard2Name.text = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).name;
                subCard2Icon.sprite = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).icon;
                subCard2Icon.enabled = true;
            }
        }
        // Save data for summoners is indexed by GetId, and the summoner is copied into it before
        // SaveFile writes the file.
        var data = SaveDataManager.singleton.saveData.summonerData[viewingSummoner.GetId()];
        viewingSummoner.UpdateSummonerData(data);
        SaveDataManager.singleton.SaveFile();

        UpdateSummonerAttribute();
    }

    /// <summary>
    /// Returns when the slot is already empty (ID 0) or when a relic is being selected; otherwise
    /// it clears the slot's UI, unequips, and saves.
    /// </summary>
    public void BtnUnEquipSubcard () {
        if (viewingSummoner.equippedSubCardID[selectingSubcard] == 0) return;
        if (selectingItemType == (int)ItemType.Relic) return;

        if (selectingSubcard == 0) {
            subCard1Name.text = "[Empty]";
            subCard1Icon.sprite = null;
            subCard1Icon.enabled = false;
        }
        else {
            subCard2Name.text = "[Empty]";
            subCard2Icon.sprite = null;
            subCard2Icon.enabled = false;
        }
        Debug.Log(viewingSummoner.equippedSubCardID[selectingSubcard]);
        var itemList = SaveDataManager.singleton.saveData.itemInventory;
        if (selectingSubcard == 0) {
            viewingSummoner.UnEquipSubCard1();
        }
        else {
            viewingSummoner.UnEquipSubCard2();
        }
        // Order matters: the unequip call runs while the ID is still set, and the inventory slot
        // is read to clear the item's flag before equippedSubCardSlot is overwritten with 255.
        viewingSummoner.equippedSubCardID[selectingSubcard] = 0;
        itemList[viewingSummoner.equippedSubCardSlot[selectingSubcard]].equiped = false;
        viewingSummoner.equippedSubCardSlot[selectingSubcard] = 255;

        var data = SaveDataManager.singleton.saveData.summonerData[viewingSummoner.GetId()];
        viewingSummoner.UpdateSummonerData(data);
        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Reads ItemManager's own itemInventory list rather than the save list. An out-of-range index
    /// or an Empty item returns, a sub-card becomes viewingSubCard and clears viewingRelic, and any
    /// other type logs an error.
    /// </summary>
    public void BtnViewInventoryItem (int _index) {
        var itemList = ItemManager.singleton.itemInventory;
        if (_index >= itemList.Count || itemList[_index].itemType == (int)ItemType.Empty) return;

        var itemID = itemList[_index].itemID;
        if (itemList[_index].itemType == (int)ItemType.SubCard) {
            viewingSubCard = ItemManager.singleton.GetSubCard(itemID);
            viewingRelic = null;
        }
        else Debug.LogError("[Inventory] Invalid item type!!!");
    }

    #region SUMMONER_PANEL

    /// <summary>
    /// Summoner i can be picked as main only when it is unlocked and is neither the current left
    /// nor the right sub-summoner; a null sub slot counts as no conflict. Example: with summoner 2
    /// as left sub, entry 2 is greyed and disabled.
    /// </summary>
    public void BtnOpenMainSummonerPanel () {
        var selectionManager = SummonerManager.singleton;
        var summonerList = SummonerManager.singleton.summonerList;

        for (int i = 0; i < mainSummonerSelectionButton.Count; i++) {
            mainSummonerSelectionButtonBlocker[i].gameObject.SetActive(false);
            if (summonerList[i].unlocked == true) {
                if (selectionManager.subSummonerLeft == null || summonerList[i].GetId() != selectionManager.subSummonerLeft.GetId()) {
                    if (selectionManager.subSummonerRight == null || summonerList[i].GetId() != selectionManager.subSummonerRight.GetId()) {
                        mainSummonerSelectionButton[i].interactable = true;
                        mainSummonerSelectionSummonerIcon[i].color = Color.white;
                        continue;
                    }
                }
            }
            mainSummonerSelectionButton[i].interactable = false;
            mainSummonerSelectionSummonerIcon[i].color = Color.grey;
        }
    }

    /// <summary>
    /// Summoner i can be picked for the left slot only when it is unlocked, not the main summoner,
    /// and not the right sub; this expects selectedSummoner to be set.
    /// </summary>
    public void BtnOpenLeftSubSummonerPanel () {
        var selectionManager = SummonerManager.singleton;
        var summonerList = SummonerManager.singleton.summonerList;

        for (int i = 0; i < leftSummonerSelectionButton.Count; i++) {
            leftSummonerSelectionButtonBlocker[i].gameObject.SetActive(false);
            if (summonerList[i].unlocked == true) {
                if (summonerList[i].GetId() != selectionManager.selectedSummoner.GetId()) {
                    if (selectionManager.subSummonerRight == null || summonerList[i].GetId() != selectionManager.subSummonerRight.GetId()) {
                        leftSummonerSelectionButton[i].interactable = true;
                        leftSummonerSelectionSummonerIcon[i].color = Color.white;
                        continue;
                    }
                }
            }
            leftSummonerSelectionButton[i].interactable = false;
            leftSummonerSelectionSummonerIcon[i].color = Color.grey;
        }
    }

    /// <summary>
    /// Same rule as the left panel, mirrored: the main summoner and the current left sub are
    /// excluded.
    /// </summary>
    public void BtnOpenRightSubSummonerPanel () {
        var selectionManager = SummonerManager.singleton;
        var summonerList = SummonerManager.singleton.summonerList;

        for (int i = 0; i < rightSummonerSelectionButton.Count; i++) {
            rightSummonerSelectionButtonBlocker[i].gameObject.SetActive(false);
            if (summonerList[i].unlocked == true) {
                if (summonerList[i].GetId() != selectionManager.selectedSummoner.GetId()) {
                    if (selectionManager.subSummonerLeft == null || summonerList[i].GetId() != selectionManager.subSummonerLeft.GetId()) {
                        rightSummonerSelectionButton[i].interactable = true;
                        rightSummonerSelectionSummonerIcon[i].color = Color.white;
                        continue;
                    }
                }
            }
            rightSummonerSelectionButton[i].interactable = false;
            rightSummonerSelectionSummonerIcon[i].color = Color.grey;
        }
    }

    /// <summary>
    /// An index of 999 leaves the main selection unchanged. Any other index becomes the main
    /// summoner, updates the icon and writes the index into save data without calling SaveFile.
    /// </summary>
    public void BtnSelectMainSummoner (int _index) {
        if (_index != 999) {
            SummonerManager.singleton.selectedSummoner = SummonerManager.singleton.summonerList[_index];
            selectedMainSummonerIcon.sprite = SummonerManager.singleton.selectedSummoner.summonerImage;
            SaveDataManager.singleton.saveData.selectedSummoner = _index;
        }
    }

    /// <summary>
    /// An index of 999 shows the no-selection sprite and prompt. Any other index copies the icon at
    /// that position, and SummonerManager receives the same index in both cases.
    /// </summary>
    public void BtnSelectLeftSubSummoner (int _index) {
        if (_index != 999) {
            selectedLeftSummonerIcon.sprite = leftSummonerSelectionSummonerIcon[_index].sprite;
            selectLeftSummonerText.gameObject.SetActive(false);
        }
        else {
            selectedLeftSummonerIcon.sprite = subSummonerNoneSprite;
            selectLeftSummonerText.gameObject.SetActive(true);
        }
        SummonerManager.singleton.SelectSubSummonerLeft(_index);
    }

    public void BtnSelectRightSubSummoner (int _index) {
        if (_index != 999) {
            selectedRightSummonerIcon.sprite = rightSummonerSelectionSummonerIcon[_index].sprite;
            selectRightSummonerText.gameObject.SetActive(false);
        }
        else {
            selectedRightSummonerIcon.sprite = subSummonerNoneSprite;
            selectRightSummonerText.gameObject.SetActive(true);
        }
        SummonerManager.singleton.SelectSubSummonerRight(_index);
    }

    /// <summary>
    /// Flips the mode in SummonerManager first, then labels the button from the new state: attack
    /// mode reads "OFFENSE", otherwise "DEFENSE".
    /// </summary>
    public void BtnSwitchSummonerLeftMode () {
        SummonerManager.singleton.SwitchSubSummonerLeftMode();
        switchLeftModeButtnText.text = SummonerManager.singleton.subSummonerLeftInAttackMode ? "OFFENSE" : "DEFENSE";
    }

    public void BtnSwitchSummonerRightMode () {
        SummonerManager.singleton.SwitchSubSummonerRightMode();
        switchRightModeButtnText.text = SummonerManager.singleton.subSummonerRightInAttackMode ? "OFFENSE" : "DEFENSE";
    }
    #endregion

    #region EXIT
    public void BtnQuitGame () {
        Application.Quit();
    }
    #endregion

    #region UTILIIIII
    /// <summary>
    /// Writes the progress bar, card count and two-digit level without the max-level branch that
    /// BtnViewSummoner uses.
    /// </summary>
    public void UpdateEXP () {
        summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
        summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
        summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
    }

    /// <summary>
    /// Each portrait button is clickable and white only while its summoner is unlocked; locked
    /// summoners are greyed.
    /// </summary>
    public void CheckEnableSummoner () {
        for (int i = 0; i < summonerPortraitsBtn.Length; i++) {
            summonerPortraitsBtn[i].interactable = SummonerManager.singleton.summonerList[i].unlocked;
            summonerPortraitsImg[i].color = SummonerManager.singleton.summonerList[i].unlocked ? Color.white : Color.grey;
        }
    }

    private void UpdateSummonerAttribute () {
    }

    /// <summary>
    /// Polls once per frame until SummonerManager has a main summoner, then shows it and restores
    /// both sub-summoner slots and their mode labels from save data.
    /// </summary>
    private IEnumerator IEnSetSelectedSummoner () {
        while (SummonerManager.singleton.selectedSummoner == null) {
            yield return null;
        }

        int[] sub = SaveDataManager.singleton.saveData.selectedSubSummoner;
        bool[] inAttackMode = SaveDataManager.singleton.saveData.subSummonerInAttackMode;

        selectedMainSummonerIcon.sprite = SummonerManager.singleton.selectedSummoner.summonerImage;

        // A saved value of 99 takes the no-selection branch; any other value indexes the left icon
        // list, so it must lie within that list.
        if (sub[0] == 99) {
            selectedLeftSummonerIcon.sprite = subSummonerNoneSprite;
            selectLeftSummonerText.gameObject.SetActive(true);
        }
        else {
            selectedLeftSummonerIcon.sprite = leftSummonerSelectionSummonerIcon[sub[0]].sprite;
            selectLeftSummonerText.gameObject.SetActive(false);
        }

        if (sub[1] == 99) {
            selectedRightSummonerIcon.sprite = subSummonerNoneSprite;
            selectRightSummonerText.gameObject.SetActive(true);
        }
        else {
            selectedRightSummonerIcon.sprite = rightSummonerSelectionSummonerIcon[sub[1]].sprite;
            selectRightSummonerText.gameObject.SetActive(false);
        }

        // The saved modes are pushed into SummonerManager before the labels are drawn, so the
        // labels match the state the switch handlers will flip.
        SummonerManager.singleton.subSummonerLeftInAttackMode = inAttackMode[0];
        SummonerManager.singleton.subSummonerRightInAttackMode = inAttackMode[1];
        switchLeftModeButtnText.text = SummonerManager.singleton.subSummonerLeftInAttackMode ? "OFFENSE" : "DEFENSE";
        switchRightModeButtnText.text = SummonerManager.singleton.subSummonerRightInAttackMode ? "OFFENSE" : "DEFENSE";

        // Runs last so the portrait buttons reflect which summoners are unlocked once loading has
        // finished.
        CheckEnableSummoner();
    }

    #endregion
}
