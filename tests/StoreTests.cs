/*
 * Checks settings, the item shop, in-app purchases, weekly notifications and interstitial ads.
 * Saved settings are read back by starting a second Play on the same prefs file. Purchases are
 * driven both through the store screen and by calling the billing instance directly. Notifications
 * and ads are checked against what PluginInterface recorded or printed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void SettingsShowSavedValuesApplyVolumeAtOnceAndSaveOnLeaving()
    {
        string prefs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var play = new Play(prefsFile: prefs);
        string settings = play.Do("tap ShowSettingsScreen", "show");
        // A fresh prefs file shows the defaults: volume 1, battle log 4 and notifications on.
        Assert.Contains("[slider] MenuManager/SettingsScreen/VolumeChange = 1", settings);
        Assert.Contains("[slider] MenuManager/SettingsScreen/BattleLogChange = 4", settings);
        Assert.Contains("NotificationText: On", settings);
        Assert.Contains("Version: v1.0", settings);
        play.Do("set VolumeChange 0.3", "set BattleLogChange 2");
        // Volume reaches AudioListener as soon as the slider is set, before settings are left.
        Assert.Equal(0.3f, AudioListener.volume, 3);
        Assert.Contains("NotificationText: Off", play.Do("tap NotificationToggle", "show"));
        Assert.False(SaveData.Notifications);
        play.Do("tap PrivacyClicked", "tap TOSClicked", "tap ContactUs", "tap OpenAchs", "back", "quit");
        // Two of the tapped links print an email line, and the one to support carries the device
        // model, game version and OS.
        Assert.Equal(2, PluginInterface.Printed.Count(p => p.StartsWith("[email]")));
        Assert.Contains(PluginInterface.Printed, p => p.StartsWith("[email] to support@") && p.Contains("model:") && p.Contains("version:1.0") && p.Contains("os:"));
        Assert.Contains("[services] achievements shown", PluginInterface.Printed);
        // The second session on the same file applies the saved volume at startup, before settings
        // are opened.
        var again = new Play(prefsFile: prefs);
        Assert.Equal(0.3f, AudioListener.volume, 3);
        string saved = again.Do("tap ShowSettingsScreen", "show");
        Assert.Contains("VolumeChange = 0.3", saved);
        Assert.Contains("BattleLogChange = 2", saved);
        Assert.Equal(0, again.Session.Errors);
    }

    [Fact]
    public void ShopSellsItemsOfThePlayersLevelForTheRightCurrency()
    {
        // The save has 100 coins, 5 gems and no player level.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nMoney=100\nGems=5"));
        string shop = play.Do("tap ShopPressed", "show");
        Assert.Contains("itemNameText: Potion", shop);
        // The coin row sells one Potion for 50; another row sells one item for 5 gems.
        Assert.Contains("Buy1/Price: 50 <sprite=0>", shop);
        Assert.Contains("Buy1/Price: 5 <sprite=2>", shop);
        Assert.DoesNotContain("Antidote", shop);
        play.Do("tap Buy1#0");
        Assert.Equal(50, SaveData.Money);
        Assert.Equal(1, PlayerPrefs.GetInt("ItemPotion", 0));
        // Buying five with the 50 coins left is refused, the store opens instead, and nothing is
        // charged.
        play.Do("tap Buy5#0");
        Assert.Equal(50, SaveData.Money);
        Assert.Contains("panels IAPScreen", play.Do("show"));
        // Row 3 sells for gems: five is refused with 5 gems, while one takes all 5.
        play.Do("tap CloseClick", "tap Buy5#3");
        Assert.Equal(5, SaveData.Gems);
        play.Do("tap CloseClick", "tap Buy1#3");
        Assert.Equal(0, SaveData.Gems);
        Assert.Contains("amountOwnedText: 1", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void InAppPurchasesAreNotPaidByTheStandInButAPaidOneGrantsItsReward()
    {
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nBlazeUnlocked=1"));
        string iap = play.Do("tap MoreGemsPressed", "show");
        Assert.Contains("Coins1/Amount: 1,000 | Coins", iap);
        Assert.Contains("Gems3/Amount: 150 | Gems", iap);
        Assert.Contains("RequestCoins1/Cost: $0.99", iap);
        // Nine products are registered with the billing plugin.
        Assert.Equal(9, PluginInterface.products.Count);
        // With no payment the purchase is reported as not paid and restore finds nothing, so no
        // coins are granted and ads stay on.
        play.Do("tap RequestCoins1", "tap RestorePurchases");
        Assert.Contains("[billing] purchase of product 0 ($0.99) not paid", PluginInterface.Printed);
        Assert.Contains("[billing] nothing to restore", PluginInterface.Printed);
        Assert.Equal(0, SaveData.Money);
        Assert.True(SaveData.ShowAds);
        Assert.DoesNotContain("IAPScreen", play.Do("tap CloseClick", "show"));

        // StorePaid completes product 0 as a paid purchase: it gives 1000 coins and turns ads off.
        PluginInterface.BillingInstance.StorePaid(PluginInterface.products[0]);
        Assert.Equal(1000, SaveData.Money);
        Assert.False(SaveData.ShowAds);
        // Product 7 adds 2000 coins, 20 gems and a golden egg, whose dialog opens at once.
        PluginInterface.BillingInstance.StorePaid(PluginInterface.products[7]);
        Assert.Equal(3000, SaveData.Money);
        Assert.Equal(20, SaveData.Gems);
        Assert.Equal(1, SaveData.GoldenEggs);
        Assert.True(AVMsgBox.IsShowingDialog());
        string hatch = play.Do("answer ok", "wait 2", "show");
        Assert.Contains("panels HatchPanel, HatchMonsterScreen", hatch);
        // The golden egg's hatch is expected to give a monster that is not Common.
        Assert.DoesNotContain("rarityText: Common", hatch);
        Assert.Equal(0, SaveData.GoldenEggs);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void PauseSchedulesMondayAndSaturdayNoonTwiceAndResumeCancels()
    {
        var play = new Play();
        // Pausing schedules four notifications at noon, alternating Monday and Saturday, numbered
        // 0 to 3.
        play.Do("pause");
        var scheduled = PluginInterface.NativeInstance.Scheduled;
        Assert.Equal(4, scheduled.Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.StartsWith(i % 2 == 0 ? "Mon" : "Sat", scheduled[i]);
            Assert.Contains(" 12:00 #" + i + " ", scheduled[i]);
        }
        // Characters 4 to 13 hold the date; the second Monday must fall seven days after the
        // first.
        System.DateTime first = System.DateTime.Parse(scheduled[0].Substring(4, 10));
        Assert.Equal(first.AddDays(7), System.DateTime.Parse(scheduled[2].Substring(4, 10)));
        play.Do("resume");
        // Resume empties the same list the plugin scheduled into.
        Assert.Empty(scheduled);
    }

    [Fact]
    public void WithNotificationsOffPauseSchedulesNone()
    {
        var play = new Play();
        // Notifications are turned off in settings, and back leaves the screen, before the pause.
        play.Do("tap ShowSettingsScreen", "tap NotificationToggle", "back", "pause");
        Assert.Empty(PluginInterface.NativeInstance.Scheduled);
        Assert.DoesNotContain(PluginInterface.Printed, p => p.Contains(" 12:00 #"));
    }

    [Fact]
    public void InterstitialsWaitForTheFirstTournamentThenShowEveryThirdCallWithEveryThirdAHouseAd()
    {
        // With no finished tournament the interstitial request is ignored.
        new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1"));
        MenuManager.Instance.ShowInterstitial();
        Assert.DoesNotContain("[ads] interstitial shown", PluginInterface.Printed);

        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nTournamentRed Tutorial=2"));
        // Six calls give two interstitials, one per three calls, and the seventh call opens the
        // house ad instead.
        for (int i = 0; i < 6; i++) MenuManager.Instance.ShowInterstitial();
        Assert.Equal(2, play.Count("[ads] interstitial shown"));
        Assert.False(Play.Active("HouseAd"));
        MenuManager.Instance.ShowInterstitial();
        Assert.True(Play.Active("HouseAd"));
        play.Do("tap CloseClick");
        Assert.False(Play.Active("HouseAd"));

        // ShowAds=0, the state a paid purchase leaves, stops interstitials even after the first
        // tournament.
        new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nTournamentRed Tutorial=2\nShowAds=0"));
        MenuManager.Instance.ShowInterstitial();
        Assert.DoesNotContain("[ads] interstitial shown", PluginInterface.Printed);
    }
}
