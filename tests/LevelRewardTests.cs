/*
 * Checks the player-level reward list for a save at player level 3. Rows are listed from level 10
 * down, the reached level's row can be claimed once for its gems and free egg, and a higher row's
 * claim button stays off.
 */
using UnityEngine;
using Xunit;

public class LevelRewardTests
{
    [Fact]
    public void ReachedLevelsGiveTheirGemsAndEggOnceAndHigherOnesCantBeClaimed()
    {
        var play = new Play(prefsFile: Play.Saved("EggsHatched=1\nBlazeUnlocked=1\nPlayerLevel=3"));
        string list = play.Do("tap ShowPlayerLevelMenu", "show");
        Assert.Contains("screen PlayerLevelMenu", list);
        // Level 10's row must come before level 1's; the trailing newline stops "levelNumberText:
        // 1" from matching inside the 10.
        Assert.True(list.IndexOf("levelNumberText: 10") < list.IndexOf("levelNumberText: 1\n".Replace("\n", System.Environment.NewLine)));
        Assert.Contains("levelUnlocksText: +3 gems | free egg", list);
        Assert.Contains("levelUnlocksText: +1 gem", list);
        Assert.Contains("ClaimReward#6 (off)", list);
        Assert.DoesNotContain("ClaimReward#7 (off)", list);
        // With rows from level 10 down, index 7 is level 3, the player's level, and index 6 is
        // level 4.
        play.Do("tap ClaimReward#7");
        Assert.Equal(3, SaveData.Gems);
        Assert.Equal(1, SaveData.FreeEggs);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelClaimed3", 0));
        Assert.Contains("ClaimReward#7 (off)", play.Do("show"));
        // Claiming level 3 a second time or tapping the locked level 4 must leave the gems at 3.
        play.Do("tap ClaimReward#7", "tap ClaimReward#6");
        Assert.Equal(3, SaveData.Gems);
        Assert.Contains("screen StartScreen", play.Do("back", "show"));
        Assert.Equal(0, play.Session.Errors);
    }
}
