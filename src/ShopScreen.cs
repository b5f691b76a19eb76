/*
 * A shop menu that fills a scroll list with one ShopSlot for each item prefab the player's level
 * unlocks. It rebuilds the list on first start and again whenever PlayerLevelChanged fires, so
 * newly unlocked items appear without reopening the screen.
 */
using UnityEngine;

public class ShopScreen : Menu
{
    [SerializeField] Transform scrollHolder = null;
    [SerializeField] ShopSlot shopSlotPrefab = null;
    public Item[] ItemPrefabs;
    public Item PotionPrefab;

    public override void MyStart()
    {
        base.MyStart();
        SetUpItems();
        SaveData.PlayerLevelChanged += SetUpItems;
    }


    internal void SetUpItems()
    {
        //Clear old items
        foreach (Transform t in scrollHolder)
        {
            // Destroy is deferred to the end of the frame, so the old slots stay visible until
            // then.
            Destroy(t.gameObject);
        }

        foreach (Item prefab in ItemPrefabs)
        {
            // An item is listed once its required level is at or below the player's level.
            if (prefab.PlayerLevelNeeded <= SaveData.PlayerLevel)
            {
                ShopSlot slot = Instantiate(shopSlotPrefab, scrollHolder, false);
                slot.SetItem(prefab);
            }
        }
    }

    public override void MyEnable()
    {
        base.MyEnable();
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Shop Screen");
    }

    public override void BackPressed()
    {
        base.BackPressed();
        MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
    }

    internal void GiveFreePotion()
    {
        PotionPrefab.GiveAFreeOne();
    }
}
