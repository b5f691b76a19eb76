/*
 * Builds and refreshes the in-battle item list. SetUp clears the scroll list and adds one
 * BattleItemSlot for each shop item marked for battle whose level requirement the player meets.
 * UpdateInfo later refreshes each slot and, during the potion tutorial, hides every slot but the
 * potion and locks the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPanel : MonoBehaviour
{
	[SerializeField]
	private Transform scrollHolder;

	[SerializeField]
	private BattleItemSlot itemPrefab;

	[SerializeField]
	private BuyItemPanel buyItemPanel;

	[SerializeField]
	private Button closeButton;

	public void SetUp(Monster monster, Monster enemyMonster, BattleScreen battleScreen)
	{
		foreach (Transform x in scrollHolder)
		{
			Destroy(x.gameObject);
		}
		foreach (Item item in MenuManager.Instance.ItemShopScreen.ItemPrefabs)
		{
			if (item.InBattleList && item.PlayerLevelNeeded <= SaveData.PlayerLevel)
			{
				BattleItemSlot slot = Instantiate<BattleItemSlot>(itemPrefab, scrollHolder, false);
				slot.SetItem(item, monster, enemyMonster, battleScreen, buyItemPanel);
			}
		}
		buyItemPanel.gameObject.SetActive(false);
	}

	internal void UpdateInfo(Monster monster, Monster enemyMonster, BattleScreen battleScreen, bool inPotionTutorial)
	{
		//update each slot
		var itemSlots = GetComponentsInChildren<BattleItemSlot>();
		foreach (var slot in itemSlots)
		{
			slot.UpdateInfo(monster, enemyMonster);
			if (inPotionTutorial && slot.CurrentItem != MenuManager.Instance.ItemShopScreen.PotionPrefab)
			{
				slot.Hide();
            }
		}
		// The close button becomes usable again on the next call with the tutorial flag off.
		closeButton.interactable = !inPotionTutorial;
	}
}
