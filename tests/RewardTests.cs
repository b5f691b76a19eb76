/*
 * Plays whole tournament rounds and checks what wins, losses and completed tournaments pay. Round
 * builds a Veteran save with extra keys and walks from the map through tournament info and
 * character select into a battle. Fight then taps the first move until the battle ends or a revive
 * or gauntlet panel appears. Each test waits for a result-screen button and compares the printed
 * rewards with SaveData, PlayerPrefs and tournament progress.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// slot picks the row on the tournament info screen, and ButtonPressed#1 picks a monster on the
    /// select screen before SmashPressed starts the fight.
    /// </summary>
    static Play Round(string saved, int slot, int seed = 1)
    {
        var play = new Play(seed, Play.Saved(Play.Veteran + saved));
        play.Do("tap ShowMapScreen", "tap SmashPressed", "tap PlayButtonPressed#" + slot, "tap ButtonPressed#1", "tap SmashPressed", "wait 4");
        play.Fight();
        return play;
    }

    [Fact]
    public void AWinPaysTheRoundAndItsFirstWinBonusAndOpensTheNextRound()
    {
        // Plays slot 2 of City Cup with the Veteran's Blaze; the round's first win pays gems on
        // top of its XP and coins.
        var play = Round("", 2);
        Assert.True(play.WaitFor("ReturnToTournamentInfoScreen"));
        string won = play.Do("show");
        Assert.Contains("Victory: Victory", won);
        Assert.Contains("XPText: x150", won);
        Assert.Contains("CoinText: x110", won);
        Assert.Contains("GemText: x2", won);
        Assert.Contains("PlayerXPText: x60", won);
        Assert.Equal(150, PlayerPrefs.GetInt("Blaze XP", 0));
        Assert.Equal(1, Tournaments.Instance.TournamentList[1].Progress);
        Assert.Equal(2, SaveData.Gems);
        int money = SaveData.Money;
        // Doubling after a win pays the 110 coins a second time.
        play.Do("tap DoubleClick");
        Assert.Equal(money + 110, SaveData.Money);
        string next = play.Do("tap ReturnToTournamentInfoScreen", "wait 1", "show");
        Assert.Contains("Fights Completed: 1/3", next);
        // Progress 1 makes slot 1 playable now.
        Assert.DoesNotContain("PlayButtonPressed#1 (off)", next);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void ALossHalvesTheXPAndOffersARematchAndTheGauntlet()
    {
        // A level 1 Blaze is set up to lose, and 5 energy is too little for the rematch, so the
        // refill panel opens.
        var play = Round("Blaze Level=1\nBlaze energyRemaining=5\n", 2);
        // Declining the revive offer makes the loss final.
        play.Do("tap NoThanksClicked");
        Assert.True(play.WaitFor("RematchClicked"));
        string lost = play.Do("show");
        Assert.Contains("Defeat: Defeat", lost);
        // The loss pays half of the round's 150 XP.
        Assert.Contains("XPText: x75", lost);
        Assert.DoesNotContain("CoinText", lost);
        Assert.Equal(0, Tournaments.Instance.TournamentList[1].Progress);
        play.Do("tap RematchClicked");
        Assert.True(Play.Active("RefillEnergyPanel"));
        // The gauntlet stays locked until its button is tapped after the refill panel is closed.
        Assert.False(SaveData.UnlockedGauntlett);
        play.Do("tap ClosePressed", "tap TryGauntletPressed", "wait 4");
        Assert.True(SaveData.UnlockedGauntlett);
        Assert.True(Play.Active("GauntletInfo"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void DoubleCoinsAfterALossPaysNothing()
    {
        // Two fights follow: the first result is only tapped through, and the second, declined at
        // the revive offer, is the loss whose double must pay nothing.
        var play = Round("MagmaUnlocked=1\nMagma Level=6\nBlaze Level=1\n", 2);
        Assert.True(play.WaitFor("ReturnToTournamentInfoScreen"));
        play.Do("tap DoubleClick", "tap ReturnToTournamentInfoScreen", "wait 1", "tap PlayButtonPressed#2", "tap ButtonPressed#2", "tap SmashPressed", "wait 4");
        play.Fight();
        play.Do("tap NoThanksClicked");
        Assert.True(play.WaitFor("DoubleClick"));
        int money = SaveData.Money;
        play.Do("tap DoubleClick");
        Assert.Equal(money, SaveData.Money);
    }

    [Fact]
    public void TheLastRoundOpensTheTournamentPrizeOnceThenTheMapPansToTheNext()
    {
        // Red Tutorial at progress 1 leaves only slot 0, its final round, so this win completes
        // the tournament and also gives the free egg checked below.
        var play = Round("TournamentRed Tutorial=1\n", 0);
        play.WaitFor("ReturnToTournamentInfoScreen");
        Assert.Equal(1, SaveData.FreeEggs);
        // answer ok closes the dialog raised on return, before the completion screen shows.
        play.Do("tap ReturnToTournamentInfoScreen", "answer ok", "wait 1");
        Assert.Contains("screen CompletedTournamentScreen", play.Do("show"));
        int money = SaveData.Money, gems = SaveData.Gems;
        // The second OpenBox must not pay again, so the prize is counted once.
        string prize = play.Do("tap OpenBox", "tap OpenBox", "show");
        Assert.Equal(money + 300, SaveData.Money);
        Assert.Equal(gems + 10, SaveData.Gems);
        Assert.Matches(new Regex(@"ClaimPrize: 300 COINS \| \+ 10 GEM\(S\) \| \+ (Potion|Shield|Revive)"), prize);
        string map = play.Do("tap ContinueClicked", "wait 2", "show");
        // Continue pans the map to City Cup, and the free egg's hatch opens over it.
        Assert.Contains("panels HatchPanel, HatchMonsterScreen", map);
        Assert.Contains("tournamentNameText: City Cup", map);
        Assert.DoesNotContain("MapScreen/SmashPressed (off)", map);
        Assert.True(SaveData.AskToRateNext);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void APlayerLevelUpOpensABoxOfCoinsAndAnItemAndUnlocksShopItems()
    {
        // 90 saved player XP plus the 60 the win gives is enough to reach player level 1.
        var play = Round("PlayerXP=90\n", 2);
        Assert.True(play.WaitFor("ClaimClicked"));
        Assert.Equal(1, SaveData.PlayerLevel);
        int money = SaveData.Money;
        string box = play.Do("tap ClaimClicked", "tap OpenBox", "show");
        int coins = SaveData.Money - money;
        // The box's coin amount is random; it is only bounded between 30 and 95, and the top text
        // must name the same amount.
        Assert.InRange(coins, 30, 95);
        Assert.Matches(new Regex("topText: " + coins + @" COINS \| \+ (Potion|Shield|Revive)"), box);
        string shop = play.Do("tap CloseClicked", "tap SkipRewards", "wait 3", "tap ReturnToTournamentInfoScreen", "tap ShopPressed", "show");
        Assert.Contains("PlayerLevel: LV1", shop);
        // Antidote, which the level-0 shop in StoreTests lacks, is sold once the player is LV1.
        Assert.Contains("itemNameText: Antidote", shop);
        Assert.Equal(0, play.Session.Errors);
    }
}
