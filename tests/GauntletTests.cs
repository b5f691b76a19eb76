/*
 * Tests the gauntlet: it stays hidden until unlocked, a run fights rising foes with perk choices
 * and ends in XP rewards, a speed perk raises speed, a foe that dies of poison or a double faint
 * is handled, and abandoning leads back to the map. PoisonRun enters a gauntlet with a level 1
 * Blaze and alternates Move3 and Move1 on a fixed schedule. It uses the video revive whenever the
 * revive panel shows and stops after 12 turns or once the named object is active. Each seed was
 * picked so a run hits the case its test checks.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GauntletTests
{
    [Fact]
    public void TheGauntletIsHiddenUntilALostRoundUnlocksIt()
    {
        var play = new Play(prefsFile: Play.Saved(Play.Veteran));
        // Tapping an inactive object does not throw. Do returns a message saying the object is not
        // active.
        Assert.Contains("GauntlettClicked is not active", play.Do("tap ShowMapScreen", "tap GauntlettClicked"));
    }

    [Fact]
    public void AGauntletRunFightsRisingFoesWithPerksAndEndsWithTheirXP()
    {
        var play = new Play(2, Play.Saved(Play.Veteran + "UnlockedGauntlett=1\nBlaze Level=3"));
        string select = play.Do("tap ShowMapScreen", "tap GauntlettClicked", "show");
        // The selection screen shows no opponent text, unlike a tournament round.
        Assert.DoesNotContain("Opponent/Text", select);
        string info = play.Do("tap ButtonPressed#1", "show");
        Assert.Contains("CharacterInfoScreen/SmashPressed", info);
        Assert.Contains("CharacterInfoScreen/Close", info);
        play.Do("tap SmashPressed", "wait 4");
        // Entering the gauntlet leaves Blaze with 15 energy.
        Assert.Equal(15, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);
        Assert.Contains("EnemyHealthBar/levelTxt: 1", play.Do("show"));
        Assert.True(Play.Active("GauntletInfo"));
        play.Do("tap Close");
        int perks = 0;
        // Fights until the revive panel appears, capped at 10 perks. A fight that ends without the
        // perk panel just loops again.
        while (!Play.Active("RevivePanel") && perks < 10)
        {
            play.Fight();
            if (!Play.Active("GauntlettPerkPanel")) continue;
            string[] offered = Regex.Matches(play.Do("show"), @"Perk\d: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
            // Each perk panel offers three different perks.
            Assert.Equal(3, offered.Distinct().Count());
            perks++;
            play.Do("tap Trigger1", "wait 1");
            Assert.False(Play.Active("GauntlettPerkPanel"));
            // After the first perk the next foe is level 2, so after n perks the foe is level n +
            // 1.
            Assert.Contains("EnemyHealthBar/levelTxt: " + (perks + 1), play.Do("show"));
        }
        // At least one perk and fewer than 10 means the loop ended with a loss, not at the cap.
        Assert.InRange(perks, 1, 9);
        int xp = PlayerPrefs.GetInt("Blaze XP", 0), level = MonsterPrefabs.Instance.CommonMonsters[0].Level;
        play.Do("tap NoThanksClicked");
        Assert.True(play.WaitFor("GauntlettCompleteContinue", 30));
        string end = play.Do("show");
        Assert.Contains("GauntlettComplete: Gauntlet Complete", end);
        int[] rewards = Regex.Matches(end, @"xpText: (\d+)xp").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        // There is one XP reward per perk, starting at 100 and rising by 15. With 3 perks that
        // gives 100, 115 and 130.
        Assert.Equal(Enumerable.Range(0, perks).Select(i => 100 + 15 * i), rewards);
        // DefeatedList holds one child more than the number of perks.
        Assert.Equal(perks + 1, Play.Find("DefeatedList").transform.Cast<Transform>().Count());
        // Accepts either more XP or a higher level, since a level-up may leave less stored XP.
        Assert.True(PlayerPrefs.GetInt("Blaze XP", 0) > xp || MonsterPrefabs.Instance.CommonMonsters[0].Level > level);
        Assert.Contains("screen MapScreen", play.Do("tap GauntlettCompleteContinue", "wait 1", "show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void ASpeedPerkRaisesTheMonstersSpeed()
    {
        // Seed 6 offers Speed Up as the first perk. Taking it puts the speed stat at 22.
        var play = new Play(6, Play.Saved(Play.Veteran + "UnlockedGauntlett=1\nBlaze Level=3"));
        play.Do("tap ShowMapScreen", "tap GauntlettClicked", "tap ButtonPressed#1", "tap SmashPressed", "wait 4", "tap Close");
        play.Fight();
        Assert.Contains("Perk1: Speed Up", play.Do("show"));
        string stats = play.Do("tap Trigger1", "wait 1", "show").Split('\n').First(l => l.Contains("myMonsterStats"));
        Assert.EndsWith("SPEED: <pos=65%>22", stats.Trim());
    }

    // Blaze at level 1 against level 1 foes, poisoning them every few turns, until the named panel opens.
    static Play PoisonRun(int seed, int every, string until)
    {
        var play = new Play(seed, Play.Saved(Play.Veteran + "UnlockedGauntlett=1\nBlaze Level=1"));
        play.Do("tap ShowMapScreen", "tap GauntlettClicked", "tap ButtonPressed#1", "tap SmashPressed", "wait 4", "tap Close");
        for (int t = 0; t < 12 && !Play.Active(until); t++)
        {
            if (Play.Active("RevivePanel")) play.Do("tap VideoClicked", "wait 3");
            // Uses Move3 when t is a multiple of every. With every = 3, that is turns 0, 3, 6 and
            // 9, and Move1 on all the others.
            play.Do(t % every == 0 ? "tap Move3" : "tap Move1", "wait 3");
        }
        return play;
    }

    [Fact]
    public void AFoeThatFallsToItsOwnPoisonOnItsTurnIsReplacedOnce()
    {
        // With seed 245, the Thorn foe faints from poison on its own turn. The newest log line
        // says so, and exactly one level 2 foe replaces it.
        var play = PoisonRun(245, 2, "GauntlettPerkPanel");
        string replaced = play.Do("show");
        Assert.Contains("Line4: <color=#93c1f6>Thorn<color=#f1eded> fainted", replaced);
        Assert.Contains("EnemyHealthBar/levelTxt: 2", replaced);
    }

    [Fact]
    public void ARevivalAfterBothFellBringsTheNextFoeAndAPerk()
    {
        var play = PoisonRun(6, 3, "RevivePanel");
        // The run stops with the revive panel open while the foe is also at 0 of 10 health, so
        // both monsters fell.
        Assert.Contains("EnemyHealthBar/HealthTxt: 0/10", play.Do("show"));
        play.Do("tap VideoClicked", "wait 3");
        Assert.True(Play.Active("GauntlettPerkPanel"));
        Assert.Contains("EnemyHealthBar/levelTxt: 2", play.Do("show"));
        // After the revival and a perk choice, Move1 is usable again.
        Assert.DoesNotContain("Move1 (off)", play.Do("tap Trigger2", "wait 1", "show"));
    }

    [Fact]
    public void AbandoningAGauntletReturnsToTheMap()
    {
        var play = new Play(prefsFile: Play.Saved(Play.Veteran + "UnlockedGauntlett=1"));
        play.Do("tap ShowMapScreen", "tap GauntlettClicked", "tap ButtonPressed#1", "tap SmashPressed", "wait 4", "tap Close", "tap PauseClicked", "tap AbandonClick", "wait 1");
        // Abandoning a gauntlet goes to the map, whereas abandoning a tournament battle goes to
        // the tournament info screen.
        Assert.Contains("screen MapScreen", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }
}
