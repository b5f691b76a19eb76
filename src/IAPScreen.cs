/*
 * Runs the shop. Awake hooks each purchase's onPurchase event to a handler, fills every button
 * with its reward text, and picks the sale or normal resource pack by weekday. The Request methods
 * hand a purchase to the billing instance. When onPurchase fires, the matching handler adds the
 * reward to SaveData and turns ads off. The two resource pack handlers also add golden eggs, offer
 * a hatch prompt and close the shop.
 */
using UnityEngine;

public class IAPScreen : MonoBehaviour {
	/// <summary>
	/// Each product must be assigned before Awake, which subscribes to its onPurchase and passes it
	/// to a button.
	/// </summary>
	public PluginInterface.AVIAP coins1;
	public PluginInterface.AVIAP coins2;
	public PluginInterface.AVIAP coins3;
	public PluginInterface.AVIAP coins4;

	public PluginInterface.AVIAP gems1;
	public PluginInterface.AVIAP gems2;
	public PluginInterface.AVIAP gems3;

	public PluginInterface.AVIAP resourcePack;
	public PluginInterface.AVIAP resourceSalePack;

	[SerializeField]
	IAPButton coin1Button = null;
	[SerializeField]
	IAPButton coin2Button = null;
	[SerializeField]
	IAPButton coin3Button = null;
	[SerializeField]
	IAPButton coin4Button = null;

	[SerializeField]
	IAPButton gem1Button = null;
	[SerializeField]
	IAPButton gem2Button = null;
	[SerializeField]
	IAPButton gem3Button = null;

	[SerializeField]
	IAPButton resourcePackButton = null;
	[SerializeField]
	IAPButton resourceSalePackButton = null;

	/// <summary>
	/// Amounts granted per purchase and shown on the buttons; the labels are built once in Awake,
	/// so later changes are not shown.
	/// </summary>
	public int coin1Reward;
	public int coin2Reward;
	public int coin3Reward;
	public int coin4Reward;

	public int gem1Reward;
	public int gem2Reward;
	public int gem3Reward;

	public int resourceCoins;
	public int resourceGems;
	public int resourceEggs;

	public int resourceSaleCoins;
	public int resourceSaleGems;
	public int resourceSaleEggs;

	bool displayingSale;

	[SerializeField]
	GameObject normalPack = null;
	[SerializeField]
	GameObject salePack = null;
	
	void Awake()
	{
		coins1.onPurchase += PurchasedCoins1;
		coins2.onPurchase += PurchasedCoins2;
		coins3.onPurchase += PurchasedCoins3;
		coins4.onPurchase += PurchasedCoins4;

		gems1.onPurchase += PurchasedGems1;
		gems2.onPurchase += PurchasedGems2;
		gems3.onPurchase += PurchasedGems3;

		resourcePack.onPurchase += PurchasedResourcePack;
		resourceSalePack.onPurchase += PurchasedResourceSalePack;
		// E.g. coin1Reward 1500 gives "1,500", a line break and "Coins"; N0 adds the current
		// culture's group separators and no decimals.
		coin1Button.SetIAP(coins1, coin1Reward.ToString("N0") + System.Environment.NewLine + "Coins");
		coin2Button.SetIAP(coins2, coin2Reward.ToString("N0") + System.Environment.NewLine + "Coins");
		coin3Button.SetIAP(coins3, coin3Reward.ToString("N0") + System.Environment.NewLine + "Coins");
		coin4Button.SetIAP(coins4, coin4Reward.ToString("N0") + System.Environment.NewLine + "Coins");

		gem1Button.SetIAP(gems1, gem1Reward.ToString("N0") + System.Environment.NewLine + "Gems");
		gem2Button.SetIAP(gems2, gem2Reward.ToString("N0") + System.Environment.NewLine + "Gems");
		gem3Button.SetIAP(gems3, gem3Reward.ToString("N0") + System.Environment.NewLine + "Gems");
		// Local time, checked only once in Awake: the sale pack shows on Saturday and Sunday, and
		// the choice does not change while the object lives.
		System.DateTime now = System.DateTime.Now;
		if (now.DayOfWeek == System.DayOfWeek.Saturday || now.DayOfWeek == System.DayOfWeek.Sunday)
		{
			displayingSale = true;
			normalPack.SetActive(false);
			salePack.SetActive(true);
		}
		else
		{
			displayingSale = false;
			normalPack.SetActive(true);
			salePack.SetActive(false);
		}

		// Both packs get their labels, though only one of them is visible.
		resourcePackButton.SetIAP(resourcePack, resourceCoins.ToString("N0") + " Coins, " + resourceGems.ToString("N0") + " Gems" + System.Environment.NewLine + "EPIC Golden Egg!");
		resourceSalePackButton.SetIAP(resourceSalePack, resourceSaleCoins.ToString("N0") + " Coins, " + resourceSaleGems.ToString("N0") + " Gems" + System.Environment.NewLine + "EPIC Golden Egg!");
	}

	public void RequestCoins1()
	{
		PluginInterface.BillingInstance.RequestPurchase(coins1);
	}

	public void RestorePurchases()
	{
		PluginInterface.BillingInstance.RestorePurchases();
	}
	void PurchasedCoins1()
	{
		// Runs when the product reports a purchase; every purchase handler here also turns ads
		// off.
		SaveData.Money += coin1Reward;
		SaveData.ShowAds = false;
	}

	public void RequestCoins2()
	{
		PluginInterface.BillingInstance.RequestPurchase(coins2);
	}
	void PurchasedCoins2()
	{
		SaveData.Money += coin2Reward;
		SaveData.ShowAds = false;
	}

	public void RequestCoins3()
	{
		PluginInterface.BillingInstance.RequestPurchase(coins3);
	}
	void PurchasedCoins3()
	{
		SaveData.Money += coin3Reward;
		SaveData.ShowAds = false;
	}

	public void RequestCoins4()
	{
		PluginInterface.BillingInstance.RequestPurchase(coins4);
	}
	void PurchasedCoins4()
	{
		SaveData.Money += coin4Reward;
		SaveData.ShowAds = false;
	}

	public void RequestGems1()
	{
		PluginInterface.BillingInstance.RequestPurchase(gems1);
	}
	void PurchasedGems1()
	{
		SaveData.Gems += gem1Reward;
		SaveData.ShowAds = false;
	}

	public void RequestGems2()
	{
		PluginInterface.BillingInstance.RequestPurchase(gems2);
	}
	void PurchasedGems2()
	{
		SaveData.Gems += gem2Reward;
		SaveData.ShowAds = false;
	}

	public void RequestGems3()
	{
		PluginInterface.BillingInstance.RequestPurchase(gems3);
	}
	void PurchasedGems3()
	{
		SaveData.Gems += gem3Reward;
		SaveData.ShowAds = false;
	}

	public void RequestResourcePack()
	{
		PluginInterface.BillingInstance.RequestPurchase(resourcePack);
	}

	public void RequestResourceSalePack()
	{
		PluginInterface.BillingInstance.RequestPurchase(resourceSalePack);
	}

	void PurchasedResourcePack()
	{
		Debug.Log("Purchase Resource");
		SaveData.Money += resourceCoins;
		SaveData.Gems += resourceGems;
		// Golden eggs make HatchPanel.Show open the hatch screen with rare odds.
		SaveData.GoldenEggs += resourceEggs;
		SaveData.ShowAds = false;
		AVMsgBox.Show("Free Egg", "Oh wow you've earned an egg, lets hatch it to see what monster it is", AVMsgBoxType.OK, (AVMsgBoxResponse response) =>
		{
			if (response == AVMsgBoxResponse.OK)
			{
				MenuManager.Instance.ShowMonsterMenu(false);
			}
		});
		// The shop hides at once; the monster menu opens only if the player answers OK.
		gameObject.SetActive(false);
	}

	void PurchasedResourceSalePack()
	{
		Debug.Log("Purchase Resource SALE");
		SaveData.Money += resourceSaleCoins;
		SaveData.Gems += resourceSaleGems;
		SaveData.GoldenEggs += resourceSaleEggs;
		SaveData.ShowAds = false;
		AVMsgBox.Show("Free Egg", "Oh wow you've earned an egg, lets hatch it to see what monster it is", AVMsgBoxType.OK, (AVMsgBoxResponse response) =>
		{
			if (response == AVMsgBoxResponse.OK)
			{
				MenuManager.Instance.ShowMonsterMenu(false);
			}
		});
		// Same flow as the normal pack, but with the sale amounts.
		gameObject.SetActive(false);
	}

	public void CloseClick()
    {
		gameObject.SetActive(false);
	}
}
