/*
 * A single shop row that shows an item's name, description, icon, owned count and price. The buy
 * buttons check the relevant balance first: coins for ordinary items, gems for items that cost
 * gems. If the player can afford it, the purchase goes to the item and the owned count is redrawn;
 * otherwise the IAP screen opens. SetItem must be called before either buy button is used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI itemNameText = null;
    [SerializeField] TextMeshProUGUI itemDescriptionText = null;
    [SerializeField] TextMeshProUGUI amountOwnedText = null;
    [SerializeField] Image itemImage = null;

    [Header("purchase Buttons")]
    [SerializeField] TextMeshProUGUI singleButtonText = null;
    [SerializeField] public GameObject x1Coin = null;
    [SerializeField] public GameObject x1Gem = null;

    Item item = null;


    internal void SetItem(Item item)
    {
        this.item = item;
        itemNameText.text = item.DisplayName;
        itemDescriptionText.text = item.Description;
        itemImage.sprite = item.Icon;
        amountOwnedText.text = string.Empty + item.AmountOwned;
        // A TextMeshPro sprite tag after the price picks the currency icon, index 2 for gems and 0
        // for coins.
        singleButtonText.text = item.Cost.ToString() + (item.CostsGems ? " <sprite=2>" : " <sprite=0>");
    }

    public void Buy1()
    {
        if ((!item.CostsGems && SaveData.Money >= item.Cost) ||
            (item.CostsGems && SaveData.Gems >= item.Cost))
        {
            item.Purchase1();
            amountOwnedText.text = string.Empty + item.AmountOwned;
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }

    public void Buy5()
    {
        // Same check as Buy1 but against X5Cost, the price for a batch of five.
        if ((!item.CostsGems && SaveData.Money >= item.X5Cost)
           || (item.CostsGems && SaveData.Gems >= item.X5Cost))
        {
            item.Purchase5();
            amountOwnedText.text = string.Empty + item.AmountOwned;
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }
}
