/*
 * Tests the monster collection and monster info screens from saved prefs: list order and sorting,
 * energy refills, XP items, the level cap, evolution and the one-time rating prompt. Names pulls
 * the collection's button names out of a show dump in screen order, so tests can compare both
 * order and count.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CollectionTests
{
    static string[] Names(string show)
    {
        // (.*) stops at the end of the line, and Trim drops trailing spaces or a carriage return.
        return Regex.Matches(show, @"MonsterButton\(Clone\)/characterNameText: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
    }

    [Fact]
    public void CollectionListsTheEggThenUnlockedThenLockedMonstersInTheChosenOrder()
    {
        var play = new Play(prefsFile: Play.Saved("EggsHatched=3\nBlazeUnlocked=1\nThornUnlocked=1\nThorn Level=6\nFrostUnlocked=1\nFrost Level=7"));
        string list = play.Do("tap MonsterPressed", "show");
        Assert.Contains("Egg(Clone)/ButtonPressed", list);
        // The egg's button must come before the first monster button in the dump.
        Assert.True(list.IndexOf("Egg(Clone)") < list.IndexOf("MonsterButton(Clone)"));
        string[] names = Names(list);
        // The default order puts Frost (level 7), Thorn (level 6) and Blaze (level 1) first, which
        // is descending level. Locked monsters follow, making 10 names in all.
        Assert.Equal(new[] { "Frost", "Thorn", "Blaze" }, names.Take(3));
        Assert.Equal(10, names.Length);
        Assert.Contains("TypeTutorial/CloseTutorial", list);
        play.Do("tap CloseTutorial");
        Assert.True(TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TYPE_INFO));
        // Ordering 1 also leads with Frost.
        Assert.Equal("Frost", Names(play.Do("set OrderingChanged 1", "show"))[0]);
        // Ordering 2 gives Blaze, Frost, Thorn, which is alphabetical.
        Assert.Equal(new[] { "Blaze", "Frost", "Thorn" }, Names(play.Do("set OrderingChanged 2", "show")).Take(3));
        string info = play.Do("tap ButtonPressed#1", "show");
        Assert.Contains("monsterName: Blaze", info);
        Assert.Contains("CharacterInfoScreen/Close", info);
        Assert.Contains("Continue/Close", info);
        // After closing the info screen, the fifth button opens the hatch and egg-choice panels.
        Assert.Contains("panels HatchPanel, EggChoicePanel", play.Do("tap Close", "tap ButtonPressed#5", "show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void MonsterInfoRefillsEnergyWithAGemOrAVideoAndUsesXPItems()
    {
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nBlazeUnlocked=1\nBlaze energyRemaining=10\nGems=1\nMoney=300"));
        string info = play.Do("tap MonsterPressed", "tap ButtonPressed#1", "show");
        Assert.Contains("statsTxt: <pos=0%>DEFENCE: <pos=65%>28 | <pos=0%>ATTACK: <pos=65%>28 | <pos=0%>SPEED: <pos=65%>28", info);
        Assert.Contains("energyTxt: 10/20", info);
        // One gem refills energy from 10/20 to 20/20 and leaves 0 gems. The refill button is then
        // switched off while energy is full.
        play.Do("tap RefreshEnergyPressed", "tap GemPressed");
        Assert.Equal(0, SaveData.Gems);
        Assert.Contains("energyTxt: 20/20", play.Do("show"));
        Assert.Contains("RefreshEnergyPressed (off)", play.Do("show"));

        // Spends 5 energy directly, so a refill is needed again while no gems are left. A gem
        // refill then opens the IAP screen, and the video refill restores all 20.
        MonsterPrefabs.Instance.CommonMonsters[0].ConsumeEnergy(5);
        play.Do("wait 0.1", "tap RefreshEnergyPressed", "tap GemPressed");
        Assert.True(Play.Active("IAPScreen"));
        play.Do("tap CloseClick", "tap VideoPressed");
        Assert.Contains("[ads] rewarded video Refill Energy shown", PluginInterface.Printed);
        Assert.Equal(20, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);

        string xp = play.Do("tap XPUpPressed", "show");
        Assert.Contains("BuyNormal: BUY", xp);
        // The XP item spends all 300 coins and takes Blaze to level 7. Defence goes from 28 to 37,
        // shown as +9.
        string up = play.Do("tap XPUpClicked", "wait 4", "show");
        Assert.Equal(0, SaveData.Money);
        Assert.Equal(7, MonsterPrefabs.Instance.CommonMonsters[0].Level);
        Assert.Contains("XPBar/Level: 7", up);
        Assert.Contains("DEFENCE: <pos=65%>37<color=#4ce857>+9", up);
        play.Do("tap XPUpPressed", "tap LargeXPUpClicked");
        // With no money left, the large XP item opens the IAP screen.
        Assert.True(Play.Active("IAPScreen"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void MaxLevelHidesXPUp()
    {
        // Thorn starts at level 19 with 500 XP, and one XP item reaches level 20. After that the
        // XP-up button is hidden. CommonMonsters[2] is Thorn in this list.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nThornUnlocked=1\nThorn Level=19\nThorn XP=500\nMoney=300"));
        play.Do("tap MonsterPressed", "tap ButtonPressed#1", "tap XPUpPressed", "tap XPUpClicked", "wait 4");
        Assert.Equal(20, MonsterPrefabs.Instance.CommonMonsters[2].Level);
        Assert.False(Play.Active("XPUpPressed"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void MonsterEvolvesOnTheNextScreenChangeAndTakesItsPlaceInTheCollection()
    {
        // Blaze at level 6 evolves as soon as the collection opens.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nBlazeUnlocked=1\nBlaze Level=6\nThornUnlocked=1"));
        string evolved = play.Do("tap MonsterPressed", "show");
        Assert.Contains("evolveText: Blaze evolved to Blaze Prime", evolved);
        Monster prime = MonsterPrefabs.Instance.CommonMonsters[0].MonsterToEvolveTo;
        Assert.True(prime.Unlocked);
        // Blaze Prime is unlocked at Blaze's level, 6.
        Assert.Equal(6, prime.Level);
        string list = play.Do("tap CloseClick", "tap MapPressed", "tap MonsterPressed", "show");
        Assert.Contains("Blaze Prime", Names(list));
        // Names is an array, so DoesNotContain compares whole names and "Blaze Prime" does not
        // count as "Blaze".
        Assert.DoesNotContain("Blaze", Names(list));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void AfterATournamentClosingMonsterInfoAsksToRateOnce()
    {
        // AskToRateNext=1 makes the next close of the monster info screen ask for a rating.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nBlazeUnlocked=1\nAskToRateNext=1"));
        play.Do("tap MonsterPressed", "tap ButtonPressed#1", "tap Close");
        Assert.Contains("[dialog] Are you enjoying this game?: Are you enjoying this game? [YES_NO]", PluginInterface.Printed);
        // Two yes answers lead to the store's rate request.
        play.Do("answer yes", "answer yes");
        Assert.Contains("[store] rate", PluginInterface.Printed);
        play.Do("tap ButtonPressed#1", "tap Close");
        // Reopening and closing the info screen does not ask again, so exactly one dialog line was
        // printed.
        Assert.Equal(1, PluginInterface.Printed.Count(p => p.StartsWith("[dialog] Are you enjoying")));
        Assert.Equal(0, play.Session.Errors);
    }
}
