using UnityEngine;

/// <summary>
/// Shows one shop item and closes itself as soon as that item's amount changes, such as after a
/// purchase.
/// </summary>
public class BuyItemPanel : MonoBehaviour
{
	[SerializeField] private ShopSlot shopSlot;
	private Item item;

	public void DisplayForItem(Item item)
	{
		// The previous item's subscription is dropped, so only the shown item can close the panel.
		if (this.item != null)
		{
			this.item.OnAmountChanged -= AmountChanged;
		}
		item.OnAmountChanged += AmountChanged;
		this.item = item;
		shopSlot.SetItem(item);
		gameObject.SetActive(true);
	}

	private void AmountChanged()
	{
		Close();
	}

	public void Close()
	{
		gameObject.SetActive(false);
		if (item != null)
		{
			item.OnAmountChanged -= AmountChanged;
		}
	}
}
