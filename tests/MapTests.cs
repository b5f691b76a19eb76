/*
 * Exercises the map and tournament info screens on saves built from Play.Veteran. It checks which
 * tournament the map opens on, moving between flags by buttons and by dragging, how rounds are
 * listed and which can be played, the energy gate before a battle, and energy regained over time.
 * Commands go through Play, and the printed screen text is matched along with MonsterPrefabs
 * energy.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void MapShowsTheFirstUnfinishedTournamentAndMovesBetweenFlags()
    {
        // Veteran has finished Red Tutorial, so the map should open on the next tournament, City
        // Cup.
        var play = new Play(prefsFile: Play.Saved(Play.Veteran + "Blaze energyRemaining=10"));
        string map = play.Do("tap MapPressed", "wait 0.1", "show");
        Assert.Contains("tournamentNameText: City Cup", map);
        Assert.Contains("tournamentRewardText: Reward: 150-200XP", map);
        Assert.Contains("Round3/Label", map);
        Assert.DoesNotContain("Round4/Label", map);
        // The countdown is matched by pattern because its digits depend on the real clock.
        Assert.Matches(new Regex(@"energyTxt: More <sprite=1>Energy in \d:\d\d"), map);
        string first = play.Do("tap LeftClick", "show");
        Assert.Contains("tournamentNameText: Red Tutorial", first);
        Assert.Contains("Round1/Defeated: DEFEATED", first);
        Assert.Contains("LeftClick (off)", first);
        // From Red Tutorial, two steps right pass City Cup and land on Volcano Cup, the last flag,
        // which is still locked.
        string last = play.Do("tap RightClick", "tap RightClick", "show");
        Assert.Contains("tournamentNameText: Volcano Cup", last);
        Assert.Contains("MapScreen/Locked: LOCKED", last);
        Assert.Contains("MapScreen/SmashPressed (off)", last);
        Assert.Contains("RightClick (off)", last);
        // A drag of 30 on the map pans back from Volcano Cup to the City Cup flag.
        Assert.Contains("tournamentNameText: City Cup", play.Do("tap Map", "drag 30 0", "show"));
        Assert.Contains("screen TournamentInfoScreen", play.Do("tap SmashPressed", "show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void TournamentInfoListsRoundsHighestFirstAndOnlyReachedOnesArePlayable()
    {
        // Three energy is too little to start this fight: SmashPressed opens the refill panel, and
        // a video raises the energy to 15.
        var play = new Play(prefsFile: Play.Saved(Play.Veteran + "Blaze energyRemaining=3"));
        string info = play.Do("tap ShowMapScreen", "tap SmashPressed", "show");
        Assert.Contains("fightsCompleted: Fights Completed: 0/3", info);
        // Rounds are listed highest first, so Level 6 precedes Level 4.
        Assert.True(info.IndexOf("RoundNumberText: Level 6") < info.IndexOf("RoundNumberText: Level 4"));
        Assert.Contains("RewardText: Reward:150XP", info);
        // With no fights completed only the lowest round, listed last as slot 2, is reached; slot
        // 1 is still off.
        Assert.Contains("PlayButtonPressed#1 (off)", info);
        Assert.DoesNotContain("PlayButtonPressed#2 (off)", info);
        string select = play.Do("tap PlayButtonPressed#2", "show");
        Assert.Contains("screen CharacterSelectScreen", select);
        Assert.Contains("Opponent/Text: OPPONENT", select);
        play.Do("tap ButtonPressed#1", "tap SmashPressed");
        Assert.True(Play.Active("RefillEnergyPanel"));
        Assert.Equal(3, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);
        play.Do("tap VideoPressed", "tap SmashPressed", "wait 2");
        Assert.Equal(15, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);
        Assert.Contains("screen BattleScreen", play.Do("show"));
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void DismissingTheTournamentTutorialLeavesTheCurrentRoundPlayable()
    {
        // Removing the info-screen tutorial flag makes the tutorial show, and City Cup progress 1
        // makes slot 1 the current round.
        var play = new Play(prefsFile: Play.Saved(Play.Veteran.Replace("TutorialTOURNAMENT_INFO=1", "") + "TournamentCity Cup=1"));
        Assert.Contains("TournamentTutorial/PlayButtonPressed", play.Do("tap ShowMapScreen", "tap SmashPressed", "wait 1", "show"));
        string info = play.Do("tap DismissTutorial", "show");
        Assert.Contains("TournamentSlot(Clone)/PlayButtonPressed#2", info);
        Assert.Contains("screen CharacterSelectScreen", play.Do("tap PlayButtonPressed#1", "show"));
    }

    [Fact]
    public void BeforeTwoHatchesPlayStartsTheBattleAtOnce()
    {
        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nThornUnlocked=1\nFirstHatchedMonsterType=GREEN"));
        // With only one hatch, tapping Play skips character select and starts the battle with the
        // lone monster, Thorn.
        play.Do("tap ShowMapScreen", "tap SmashPressed", "tap PlayButtonPressed#1", "wait 2");
        Assert.Contains("MyHealthBar/MonsterNameTxt: Thorn", play.Do("show"));
    }

    [Fact]
    public void EnergyComesBackFiveMinutesAPieceForTheTimeTheGameWasAway()
    {
        // The stamp is 17 minutes old; at five minutes per energy that gives 3 whole pieces, so 10
        // becomes 13 and the 2 leftover minutes give nothing.
        string stamp = System.DateTime.Now.AddMinutes(-17).ToString();
        new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nBlaze energyRemaining=10\nlastFreeEnergy=" + stamp));
        Assert.Equal(13, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);
    }

    [Fact]
    public void WithTheMapOpenAnEnergyComingDueIsGivenOnce()
    {
        // The stamp is one second short of five minutes, so an energy comes due while the map is
        // open.
        string stamp = System.DateTime.Now.AddSeconds(-299).ToString();
        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nBlaze energyRemaining=10\nlastFreeEnergy=" + stamp));
        play.Do("tap MapPressed", "wait 0.1");
        // Real time has to pass, because the stamp was made from DateTime.Now rather than from
        // frames.
        System.Threading.Thread.Sleep(1500);
        // A countdown of 4:5x shows the timer restarted after the energy was given.
        Assert.Matches(new Regex(@"energyTxt: More <sprite=1>Energy in 4:5\d"), play.Do("wait 0.03", "show"));
        play.Do("wait 0.1");
        // 10 plus exactly one; a second grant over the later frames would give 12.
        Assert.Equal(11, MonsterPrefabs.Instance.CommonMonsters[0].EnergyRemaining);
    }
}
