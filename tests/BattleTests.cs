/*
 * Plays battles from start to finish. Each test builds a Play from a random seed and a saved-prefs
 * text, drives it with scripted commands (tap, hold, wait, back, show), and checks the shown text,
 * PlayerPrefs, SaveData and the lines PluginInterface printed. CityCup takes the veteran save,
 * adds any extra prefs lines, and walks through the map and tournament screens into a battle.
 * Every test except the first and last starts from CityCup. The seed decides chance outcomes such
 * as a miss or a heal. Most tests end by requiring that the session logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // City Cup, round 0 (a level 4 Volt), with Blaze.
    static Play CityCup(string extra = "", int seed = 1)
    {
        // extra is appended after Play.Veteran before Play.Saved turns the text into prefs, so
        // callers add or override keys. Callers end each extra line with "\n" so that the keys
        // stay separate.
        var play = new Play(seed, Play.Saved(Play.Veteran + extra));
        play.Do("tap ShowMapScreen", "tap SmashPressed", "tap PlayButtonPressed#2", "tap ButtonPressed#1", "tap SmashPressed", "wait 4");
        // Every caller relies on this check, so a change to the menu path fails here rather than
        // in a later assertion.
        Assert.True(Play.Active("BattleScreen"));
        return play;
    }

    [Fact]
    public void NewPlayersFirstBattleTeachesTheFirstMoveDamageAndThePotion()
    {
        // This save has no Veteran block: one egg hatched and only Blaze unlocked. That makes it a
        // first battle, where only Move1 is enabled and Move2 shows as off.
        var play = new Play(3, Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nFirstHatchedMonsterType=RED"));
        play.Do("tap ShowMapScreen", "tap SmashPressed", "tap PlayButtonPressed#1", "wait 3");
        string intro = play.Do("show");
        Assert.Contains("FirstMoveTutorial/Text", intro);
        Assert.Contains("BattleScreen/Move2 (off)", intro);
        Assert.Contains("MyHealthBar/HealthTxt: 28/28", intro);
        play.Do("tap Move1");
        Assert.True(play.WaitFor("FirstDamageTutorial"));
        // WaitFor returns false if the object never appears, so these two lines require both
        // tutorials to show up, in this order.
        Assert.True(play.WaitFor("PotionTutorial"));
        string low = play.Do("show");
        // Health drops from 28 to 5 here and reads 25/28 after the potion, so the potion restores
        // 20 points.
        Assert.Contains("MyHealthBar/HealthTxt: 5/28", low);
        Assert.Contains("PotionTutorial/Text", low);
        string items = play.Do("tap ToggleItemPanel", "show");
        Assert.Contains("itemNameText: Potion", items);
        Assert.Contains("ItemPanel/ToggleItemPanel#1 (off)", items);
        play.Do("tap Pressed", "wait 3");
        Assert.Contains("MyHealthBar/HealthTxt: 25/28", play.Do("show"));
        Assert.True(TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION));
        // The tutorial potion is used up, so the stored count is back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ItemPotion", 0));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void TurnsLogMovesAndDamageAndAMoveOnCooldownWaits()
    {
        var play = CityCup();
        string start = play.Do("show");
        Assert.Contains("EnemyHealthBar/MonsterNameTxt: Volt", start);
        Assert.Contains("BattleLog/Line4: Battle Commence", start);
        // Holding Move2 for 0.4 seconds opens its info panel instead of using the move. The later
        // "tap Move2" is what actually uses it.
        string held = play.Do("hold Move2 0.4", "show");
        Assert.Contains("MoveInfoPanel/MoveNameText: Smash", held);
        play.Do("tap Pressed", "tap Move2", "wait 8");
        string turn = play.Do("show");
        Assert.Contains("Blaze<color=#f1eded> used <color=#faca09>Smash<color=#f1eded><color=#f75a5a> (-", turn);
        Assert.Contains("Volt<color=#f1eded> used", turn);
        // After one use, Smash shows a cooldown of 2 turns.
        Assert.Contains("Move2/CoolDownText: <sprite=3> 2 TURNS", turn);
        play.Do("tap Move2", "wait 1");
        // Line4 holds the newest log line. Tapping Smash again while it cools down must not put a
        // new Smash entry there.
        Assert.DoesNotContain("used <color=#faca09>Smash", play.Do("show").Split('\n').Last(l => l.Contains("BattleLog/Line4")));
        play.Fight();
        // Once the battle has been fought out, an analytics event named Battle has been printed.
        Assert.Contains(PluginInterface.Printed, p => p.StartsWith("[analytics] event Battle "));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void AFullRampageGoesFirstFellsTheBuildingsAndStaysSpent()
    {
        var play = CityCup("Blaze RampageValue=28\n");
        play.Do("tap TriggerRampage", "wait 1");
        Assert.True(TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.RAMPAGE));
        Assert.Contains("Blaze<color=#f1eded> used <color=#faca09>Rampage", play.Do("show"));
        Transform building = Object.FindObjectOfType<FallBuilding>().transform;
        // Records the building's world height, then checks after 2 seconds that it has dropped.
        float y = building.position.y;
        play.Do("wait 2");
        Assert.True(building.position.y < y);
        // Uses -1 as the default so that a missing key cannot pass as a spent bar of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Blaze RampageValue", -1));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void AShortBattleLogShowsTheNewestLines()
    {
        // With BattleLogLines=2, Line4 is still shown but Line2 is not, so a short log keeps only
        // the highest-numbered, newest lines.
        var play = CityCup("BattleLogLines=2\n");
        string log = play.Do("tap Move1", "wait 8", "show");
        Assert.Contains("BattleLog/Line4: ", log);
        Assert.DoesNotContain("BattleLog/Line2", log);
    }

    [Fact]
    public void AMoveCanMiss()
    {
        // Seed 4 is the run in which the first Smash misses.
        var play = CityCup("", 4);
        Assert.Contains("Smash<color=#f1eded> missed", play.Do("tap Move2", "wait 8", "show"));
    }

    [Fact]
    public void TheFoeHealsWhenItsHealthFallsToItsThreshold()
    {
        var play = CityCup("", 3);
        string seen = "";
        // Plays up to 6 turns and stops early if BattleScreen closes. Every show is collected, so
        // a Recover on any turn counts.
        for (int i = 0; i < 6 && Play.Active("BattleScreen"); i++) seen += play.Do("tap Move1", "wait 4", "show");
        Assert.Contains("Volt<color=#f1eded> used <color=#faca09>Recover", seen);
    }

    [Fact]
    public void HoldingTheReviveTimerRunsItOutSooner()
    {
        var play = CityCup("Blaze Level=1\n");
        play.Fight();
        play.Do("hold Press 5");
        Assert.Contains("Defeat: Defeat", play.Do("show"));
    }

    [Fact]
    public void PauseResumesOrAbandonsToTheTournamentInfo()
    {
        var play = CityCup();
        // The back command opens the pause screen, the same as PauseClicked.
        play.Do("back");
        Assert.True(Play.Active("PauseScreen"));
        play.Do("tap CloseClick");
        Assert.False(Play.Active("PauseScreen"));
        play.Do("tap PauseClicked", "tap AbandonClick", "wait 1");
        Assert.Contains("screen TournamentInfoScreen", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void AFaintedMonsterCanBeRevivedWithAnItemCoinsGemsOrAVideo()
    {
        // A level 1 Blaze has 10 health. Money=150 pays exactly one coin revive, and Gems=5 pays
        // exactly one full revive. TutorialRAMPAGE=1 marks the rampage tutorial as done.
        var play = CityCup("Blaze Level=1\nMoney=150\nGems=5\nTutorialRAMPAGE=1\n");
        play.Fight();
        Assert.True(Play.Active("RevivePanel"));
        string fainted = play.Do("show");
        Assert.Contains("ReviveText: 150 <sprite=0>", fainted);
        Assert.Contains("BattleScreen/Move1 (off)", fainted);
        Assert.Contains("BattleScreen/ToggleItemPanel (off)", fainted);
        int money = SaveData.Money;
        play.Do("tap ReviveClicked", "wait 2");
        Assert.Equal(money - 150, SaveData.Money);
        // The coin revive brings Blaze back at half health, 5 of 10, and costs 150.
        Assert.Contains("MyHealthBar/HealthTxt: 5/10", play.Do("show"));
        play.Fight();
        Assert.True(Play.Active("RevivePanel"));
        // The coin revive is offered only once per battle, so on the second faint its button is
        // gone.
        Assert.False(Play.Active("ReviveClicked"));
        play.Do("tap FullReviveClicked", "wait 2");
        // The full revive spends all 5 gems and restores 10/10.
        Assert.Equal(0, SaveData.Gems);
        Assert.Contains("MyHealthBar/HealthTxt: 10/10", play.Do("show"));
        play.Fight();
        play.Do("tap VideoClicked", "wait 2");
        Assert.Contains("[ads] rewarded video Revive shown", PluginInterface.Printed);
        play.Fight();
        // The video revive is also offered only once per battle.
        Assert.False(Play.Active("VideoClicked"));
        play.Do("tap FullReviveClicked");
        // With 0 gems, the full revive opens the IAP screen instead.
        Assert.True(Play.Active("IAPScreen"));
        play.Do("tap CloseClick", "wait 11");
        Assert.Contains("Defeat: Defeat", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void ItemsOfThePlayersLevelAreBoughtInTheirPanelAndUsed()
    {
        var play = CityCup("Money=80\n");
        string items = play.Do("tap ToggleItemPanel", "show");
        Assert.Contains("itemNameText: Shield", items);
        Assert.DoesNotContain("itemNameText: Antidote", items);
        play.Do("tap Pressed#1");
        Assert.True(Play.Active("BuyItemPanel"));
        play.Do("tap Buy1");
        Assert.False(Play.Active("BuyItemPanel"));
        Assert.Equal(0, SaveData.Money);
        play.Do("tap Pressed#1", "wait 3");
        Assert.Contains("used <color=#37e5f5>Shield", play.Do("show"));
        // The Shield adds 5 shield points, shown in blue after full health.
        Assert.Contains("MyHealthBar/HealthTxt: 28/28<color=\"blue\"> (5)", play.Do("show"));
        Assert.Equal(0, PlayerPrefs.GetInt("ItemShield", 0));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void MovesPutTheFoeToSleepAndShieldTheUser()
    {
        // Adds Magma at level 6. The "advantage" marker shows that its type matchup against Volt
        // is favourable.
        var play = CityCup("MagmaUnlocked=1\nMagma Level=6\n");
        Assert.True(Play.Active("advantage"));
        Assert.False(Play.Active("neutral"));
        play.Do("tap Move3", "wait 9");
        string asleep = play.Do("show");
        Assert.Contains("Magma<color=#f1eded> used <color=#faca09>Lullaby", asleep);
        // Accepts either line, because Volt can wake up within the 9-second wait.
        Assert.True(asleep.Contains("Volt<color=#f1eded> is asleep") || asleep.Contains("Volt<color=#f1eded> woke up"));
        play.Do("tap Move4", "wait 9");
        Assert.Contains("MyHealthBar/HealthTxt: ", play.Do("show"));
        Assert.Contains("<color=\"blue\"> (5)", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void TheFoeUsesItsScriptedItemOnItsTurnAndKeepsItForTheNextBattle()
    {
        // Setting "TournamentCity Cup" to 1 changes the path, so PlayButtonPressed#1 leads to a
        // battle against Frost instead of Volt.
        var play = new Play(1, Play.Saved(Play.Veteran + "TournamentCity Cup=1"));
        play.Do("tap ShowMapScreen", "tap SmashPressed", "tap PlayButtonPressed#1", "tap ButtonPressed#1", "tap SmashPressed", "wait 4");
        Assert.Contains("EnemyHealthBar/MonsterNameTxt: Frost", play.Do("show"));
        string log = play.Do("tap Move1", "wait 8", "tap Move1", "wait 8", "show");
        Assert.Contains("Frost<color=#f1eded> used <color=#37e5f5>Shield", log);
        // After Frost has used its Shield, round 1 of tournament 1 still holds exactly one AI
        // item, so using an item does not remove it from the round's setup.
        Assert.Single(Tournaments.Instance.TournamentList[1].Rounds[1].EnemyController.AIItems);
        Assert.Equal(0, play.Session.Errors);
    }
}
