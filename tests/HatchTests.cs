/*
 * Drives the game through Play sessions to check egg hatching. It covers the first hatch started
 * from the map screen, paying coins or gems from the collection's egg choice, which monster types
 * a hatch may yield, the XP given for a duplicate, and the order golden and free eggs hatch in.
 * Each test seeds a saved game with Play.Saved and sends host commands such as tap, back, wait and
 * show. It then checks the printed screen text and the static SaveData and MonsterPrefabs state
 * the game left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HatchTests
{
    [Fact]
    public void FirstHatchUnlocksACommonAndOpensItsInfoForTheFirstTournament()
    {
        var play = new Play();
        string hatch = play.Do("tap ShowMapScreen", "show");
        Assert.Contains("titleText: Tap To Hatch", hatch);
        // The first hatch panel must offer no close control, so the player cannot skip the first
        // egg.
        Assert.DoesNotContain("HatchPanel/Close", hatch);
        // back is sent before the egg is tapped, and wait 2 gives the hatch two seconds to finish
        // before the screen is printed.
        string hatched = play.Do("back", "tap HatchMonster", "wait 2", "show");
        Assert.Contains("rarityText: Common", hatched);
        Assert.Contains("GoToMonsterInfo", hatched);
        Monster monster = MonsterPrefabs.Instance.CommonMonsters.Single(m => m.Unlocked);
        Assert.Contains("titleText: " + monster.CharacterName, hatched);
        Assert.Equal(monster.Type, SaveData.FirstHatchedMonsterType);
        // The first tournament is tied to the first hatch: its name, upper-cased, must start with
        // the hatched monster's type name.
        Assert.StartsWith(monster.Type.ToString(), Tournaments.Instance.TournamentList[0].Name.ToUpper());
        string info = play.Do("tap GoToMonsterInfo", "show");
        Assert.Contains("CharacterInfoScreen/SmashPressed", info);
        Assert.DoesNotContain("CharacterInfoScreen/Close", info);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void EggChoiceHatchesForCoinsOrGemsAndOpensTheStoreWhenShort()
    {
        // The save has one egg hatched, Thorn owned as the GREEN first hatch and exactly 500
        // coins, so one coin hatch should leave zero.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nThornUnlocked=1\nFirstHatchedMonsterType=GREEN\nMoney=500"));
        string choice = play.Do("tap MonsterPressed", "tap ButtonPressed#0", "show");
        Assert.Contains("HatchCost: 500 <sprite=0>", choice);
        Assert.Contains("HatchRareCost: 10 <sprite=2>", choice);
        // With no gems the rare hatch cannot be paid, so the store opens over the egg choice and
        // the coins stay at 500.
        Assert.Contains("panels HatchPanel, EggChoicePanel, IAPScreen", play.Do("tap HatchRareClick", "show"));
        Assert.Equal(500, SaveData.Money);
        Assert.Contains("titleText: Tap To Hatch", play.Do("tap CloseClick", "tap HatchClick", "wait 2", "show"));
        Assert.Equal(500, SaveData.Money);
        // Only tapping the egg spends the coins; opening the hatch panel in the previous step did
        // not.
        play.Do("tap HatchMonster", "wait 2");
        Assert.Equal(0, SaveData.Money);
        Assert.Equal(2, SaveData.EggsHatched);
        // For this seed and save the second hatch is expected to be the RED common.
        Assert.True(MonsterPrefabs.Instance.CommonMonsters.Single(m => m.Type == Monster.MonsterType.RED).Unlocked);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void ThirdHatchSkipsTheFirstAndPreviousTypesAndRareEggsDrawFromTheRarePools()
    {
        // Each seed starts a fresh Play, so the single-unlocked lookup below only sees that run's
        // hatch while the type draw gets a chance to vary.
        for (int seed = 1; seed <= 5; seed++)
        {
            new Play(seed, Play.Saved("EggsHatched=2\nBlazeUnlocked=1\nThornUnlocked=1\nFirstHatchedMonsterType=RED\nPreviousHatchedMonsterType=GREEN\nGems=10"))
                .Do("tap MonsterPressed", "tap ButtonPressed#0", "tap HatchRareClick", "tap HatchMonster", "wait 2");
            Monster hatched = MonsterPrefabs.Instance.AllMonsters.Single(m => m.Unlocked && m.CharacterName != "Blaze" && m.CharacterName != "Thorn");
            // RED was the first hatch and GREEN the previous one, so only BLUE or YELLOW may come
            // out, and a rare egg must not give a COMMON.
            Assert.Contains(hatched.Type, new[] { Monster.MonsterType.BLUE, Monster.MonsterType.YELLOW });
            Assert.NotEqual(Monster.Rarity.COMMON, hatched.CharacterRarity);
            Assert.Equal(0, SaveData.Gems);
            Assert.Equal(1, SaveData.RareEggsHatched);
        }
    }

    [Fact]
    public void DuplicateGivesOneLevelOfXP()
    {
        // Builds an "<Name>Unlocked=1" line for each of the ten names, so this hatch is expected
        // to repeat a monster already owned.
        string unlocked = string.Join("\n", "Blaze Torrent Thorn Volt Magma Frost Ivy Spark Inferno Tsunami".Split(' ').Select(n => n + "Unlocked=1"));
        var play = new Play(prefsFile: Play.Saved("EggsHatched=5\nMoney=500\n" + unlocked));
        // wait 5 covers the longer duplicate sequence before the screen is printed.
        string hatch = play.Do("tap MonsterPressed", "tap ButtonPressed#0", "tap HatchClick", "tap HatchMonster", "wait 5", "show");
        Assert.Contains("titleText: Duplicate", hatch);
        Assert.Contains("subtitleText: +400XP", hatch);
        Assert.Contains("XPBar/Level: 6", hatch);
        Assert.Contains("GoToMonsterInfo", hatch);
        // Exactly one monster, the duplicate, should have gained a level to reach 6.
        Assert.Single(MonsterPrefabs.Instance.AllMonsters, m => m.Level == 6);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void GoldenEggHatchesByItselfBeforeAFreeEggThatDoesTooAfterItsDialog()
    {
        // Two eggs are waiting, one golden and one free, after two earlier hatches.
        var play = new Play(prefsFile: Play.Saved("EggsHatched=2\nBlazeUnlocked=1\nFreeEggs=1\nGoldenEggs=1"));
        play.Do("tap ShowMapScreen");
        // Opening the map raises the free-egg dialog; after it is answered the golden egg is spent
        // first and the free egg stays at 1.
        Assert.Contains("[dialog] Free Egg: Oh wow you've earned an egg, lets hatch it to see what monster it is [OK]", PluginInterface.Printed);
        Assert.Contains("GoToMonsterInfo", play.Do("answer ok", "wait 2", "show"));
        Assert.Equal(0, SaveData.GoldenEggs);
        Assert.Equal(1, SaveData.FreeEggs);
        // Reopening the collection raises the dialog again, and answering it hatches the free egg,
        // bringing EggsHatched from 2 to 4.
        Assert.Contains("GoToMonsterInfo", play.Do("tap Close", "tap MonsterPressed", "answer ok", "wait 3", "show"));
        Assert.Equal(0, SaveData.FreeEggs);
        Assert.Equal(4, SaveData.EggsHatched);
        Assert.Equal(0, play.Session.Errors);
    }
}
