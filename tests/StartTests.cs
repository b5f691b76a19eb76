/*
 * Covers starting and leaving the game. It checks the loading scene's progress labels and the
 * start screen's music, ads, analytics and sign-in, a hatched monster kept across two sessions
 * that share one prefs file, and what back does on each screen. Sessions end through quit or an
 * answered quit dialog, and the prefs file then holds the saved values.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingSceneShowsProgressThenTheStartScreenWithMusicAdsAndSignIn()
    {
        var loading = new List<string>();
        // eachFrame runs on every frame during startup and collects each distinct loading label in
        // the order it was first seen.
        var play = new Play(eachFrame: () =>
        {
            LoadingScene scene = Object.FindObjectOfType<LoadingScene>();
            if (scene != null && !loading.Contains(scene.loadingText.text)) loading.Add(scene.loadingText.text);
        });
        // The Contains check above skips repeats, so exactly these three labels are expected.
        Assert.Equal(new[] { "LOADING 0%", "LOADING 30%", "LOADING 60%" }, loading);
        string show = play.Do("show");
        Assert.Contains("screen StartScreen", show);
        // The newline after the name shows the button was printed without an "(off)" suffix;
        // carriage returns are removed so the check does not depend on the platform's line ending.
        Assert.Contains("StartScreen/ShowMapScreen\n", show.Replace("\r", ""));
        Assert.Contains("StartScreen/ShowSettingsScreen", show);
        // currentBGM is a private field, so it is read by reflection.
        Assert.Equal(BGMManager.BGM.MENU, typeof(BGMManager).GetField("currentBGM", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BGMManager.Instance));
        Assert.Contains("[analytics] page Start Screen", PluginInterface.Printed);
        Assert.Contains("[ads] banner created", PluginInterface.Printed);
        Assert.Contains("[services] sign-in", PluginInterface.Printed);
        Assert.Equal(0, play.Session.Errors);
    }

    [Fact]
    public void HatchedMonsterIsStillUnlockedOnTheNextStart()
    {
        // The path has no file yet, so the game starts as a new player.
        string prefs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var play = new Play(prefsFile: prefs);
        // quit ends the session, after which the prefs file must exist for the second start.
        play.Do("tap ShowMapScreen", "back", "tap HatchMonster", "wait 2", "quit");
        Assert.True(play.Session.Ended);
        Assert.True(File.Exists(prefs));
        string name = Monster.MonsterType.RED.ToString();
        var again = new Play(prefsFile: prefs);
        string collection = again.Do("tap MonsterPressed", "show");
        Assert.Equal(1, SaveData.EggsHatched);
        // The monster hatched in the first session shows at level 5 in the second session's
        // collection.
        Assert.Contains("MonsterButton(Clone)/LevelText: Lv5", collection);
        Assert.Equal(0, again.Session.Errors);
    }

    [Fact]
    public void BackAsksToQuitOnTheStartScreenAndClosesTheTopLayerElsewhere()
    {
        string prefs = Play.Saved("EggsHatched=1\nBlazeUnlocked=1");
        var play = new Play(prefsFile: prefs);
        play.Do("back");
        Assert.Contains("[dialog] Quit?: Do you want to quit? [YES_NO]", PluginInterface.Printed);
        play.Do("answer no");
        Assert.False(play.Session.Ended);
        // The first back opens the quit dialog again and the second closes it without quitting.
        play.Do("back", "back");
        Assert.False(AVMsgBox.IsShowingDialog());
        Assert.False(play.Session.Ended);
        play.Do("tap ShowSettingsScreen", "back");
        Assert.Contains("screen StartScreen", play.Do("show"));
        // back closes the store opened over the map rather than leaving the map.
        play.Do("tap ShowMapScreen", "tap MoreCoinsPress", "back");
        string map = play.Do("show");
        Assert.Contains("screen MapScreen", map);
        Assert.DoesNotContain("IAPScreen", map);
        play.Do("tap SmashPressed", "back");
        Assert.Contains("screen MapScreen", play.Do("show"));
        play.Do("tap BackPressed");
        Assert.Contains("screen StartScreen", play.Do("show"));
        play.Do("back", "answer yes");
        Assert.True(play.Session.Ended);
        // The value is saved as key, tab, value, the same form Play.Saved writes.
        Assert.Contains("BlazeUnlocked\t1", File.ReadAllText(prefs));
        Assert.Equal(0, play.Session.Errors);
    }
}
