/*
 * One item button on the battle screen. SetItem binds the item and the screens the slot reports
 * to, and it must run first, because Pressed, SetAlpha and UpdateInfo read the item with no null
 * check. OnEnable shows a buy button when none are owned and a use button otherwise. Pressed hands
 * the item to the battle screen or opens the purchase panel, and Buy1 buys one and then goes
 * through Pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// In battle visual for an item, includes purchase button
/// for instant buying if player does not own the item.
/// </summary>
public class BattleItemSlot : MonoBehaviour
{
    Item item;

    public Item CurrentItem { get { return item; } }

    [SerializeField] TextMeshProUGUI itemNameText, itemAmountText;
    [SerializeField] Image image;
    [SerializeField] Button buyBtn, useBtn;
    [SerializeField] CanvasGroup canvasGroup;
    BattleScreen battleScreen;

    BuyItemPanel buyItemPanel;


    [SerializeField] GameObject coin, gem;
    [SerializeField] TextMeshProUGUI costTxt;    

    internal void SetItem(Item item, Monster monster, Monster enemyMonster, BattleScreen battleScreen, BuyItemPanel buyItemPanel)
    {
        this.battleScreen = battleScreen;
        this.item = item;
        this.buyItemPanel = buyItemPanel;

        itemNameText.text = item.DisplayName;
        image.sprite = item.Icon;

        // Shows the cost with thousands separators plus an inline sprite tag that picks the gem or
        // coin icon; for example, 1500 gems becomes "1,500 <sprite=2>" under an English culture.
        costTxt.text = item.Cost.ToString("N0") + (item.CostsGems ? " <sprite=2>" : " <sprite=0>");

        coin.SetActive(false);
        gem.SetActive(false);
    }

    void OnEnable()
    {
        // Skipped until SetItem has run, so an enable before the item is bound leaves the buttons
        // as they are.
        if (item != null)
        {
            itemAmountText.text = "x" + item.AmountOwned.ToString("N0");

            if (item.AmountOwned == 0)
            {
                buyBtn.gameObject.SetActive(true);
                useBtn.gameObject.SetActive(false);
            }
            else
            {
                buyBtn.gameObject.SetActive(false);
                useBtn.gameObject.SetActive(true);
            }
        }
    }

    public void Pressed()
    {
        if (item.AmountOwned > 0)
        {
            battleScreen.UseItem(item);
        } else
        {
            buyItemPanel.DisplayForItem(item);
        }
    }

    internal void Hide()
    {
        canvasGroup.alpha = 0.2f;
        buyBtn.interactable = false;
        useBtn.interactable = false;
    }

    internal void SetAlpha(Monster monster, Monster enemyMonster)
    {
        // The slot is dimmed to half and its buttons are locked when the item cannot be used in
        // battle or on this pair of monsters; Hide dims it further, to 0.2.
        if (!item.UsableInBattle() || !item.CanUse(monster, enemyMonster))
        {
            canvasGroup.alpha = 0.5f;
            buyBtn.interactable = false;
            useBtn.interactable = false;
        } else
        {
            canvasGroup.alpha = 1;
            buyBtn.interactable = true;
            useBtn.interactable = true;
        }
    }

    internal void UpdateInfo(Monster monster, Monster enemyMonster)
    {
        itemNameText.text = item.DisplayName;
        itemAmountText.text = "x" + item.AmountOwned.ToString("N0");
        image.sprite = item.Icon;

        SetAlpha(monster, enemyMonster);
    }

    public void Buy1()
    {
        // Purchase 1 of item
        if ((!item.CostsGems && SaveData.Money >= item.Cost)
            ||(item.CostsGems && SaveData.Gems >= item.Cost))
        {
            item.Purchase1();
            // Update amount text
            itemAmountText.text = "X" + item.AmountOwned;

            // Pressed checks AmountOwned again, so the new purchase is used at once if the count
            // went up; otherwise the buy panel opens.
            Pressed();
        } else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }
}
