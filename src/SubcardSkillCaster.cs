/*
 * Shows the two sub cards equipped on the selected summoner and casts them from button presses.
 * Start reads equippedSubCardID, where 0 means an empty slot; a filled slot loads its card from
 * ItemManager, swaps the slot's text for the card icon and makes its button interactable.
 * BtnCastSubcardSkill takes slot 0 or 1, ignores an empty slot, applies the card's effect and then
 * charges its mana cost.
 */
using UnityEngine;
using UnityEngine.UI;
public class SubcardSkillCaster : MonoBehaviour {
    [SerializeField] private Button card1Button;
    [SerializeField] private Button card2Button;
    [SerializeField] private Image card1Image;
    [SerializeField] private Image card2Image;
    [SerializeField] private Text card1Text;
    [SerializeField] private Text card2Text;
 
    private SubCard[] subCard;
    // Start is called before the first frame update
    void Start() {
        subCard = new SubCard[2];
        int id = SummonerManager.singleton.selectedSummoner.equippedSubCardID[0];
        if(id == 0)
        {
            subCard[0] = null;
        }
        else 
        {
             subCard[0] = ItemManager.singleton.GetSubCard(id);
             card1Text.gameObject.SetActive(false);
             card1Image.gameObject.SetActive(true);
             card1Image.sprite = subCard[0].icon;
            card1Button.interactable = true;
            
        }
        id = SummonerManager.singleton.selectedSummoner.equippedSubCardID[1];
        if(id == 0)
        {
            subCard[1] = null;
        }
        else
        {
            subCard[1] = ItemManager.singleton.GetSubCard(id);
            card2Text.gameObject.SetActive(false);
            card2Image.gameObject.SetActive(true);
            card2Image.sprite = subCard[1].icon;
            card2Button.interactable = true;
        }
    }

    public void BtnCastSubcardSkill(int _slot)
    {
        if(subCard[_slot] == null)
            return;
        switch(subCard[_slot].cardType)
        {
            case SubCard.CardType.recover:
            PlayerStat.instance.RestoreHP(subCard[_slot].recoverHp);
PlayerStat.instance.RestoreMana(subCard[_slot].recoverMp);
            break;
        }
        // Mana is charged after the effect, so a recover card's own mana restore comes before its
        // cost, and it is charged for every card type, including ones the switch does not handle.
        PlayerStat.instance.ConsumeMana(subCard[_slot].manaCost);

    }
}
