using Xunit;

public class HatchTests
{
    [Fact]
    public void FirstHatchUnlocksACommonAndOpensItsInfoForTheFirstTournament()
    {
        var play = new Play();
        Assert.Contains("screen StartScreen", play.Do("show"));
        string hatch = play.Do("tap ShowMapScreen", "show");
        Assert.Contains("titleText: Tap To Hatch", hatch);
        Assert.DoesNotContain("HatchPanel/Close", hatch);
        string hatched = play.Do("back", "tap HatchMonster", "wait 2", "show");
        Assert.Contains("rarityText: Common", hatched);
        Assert.Contains("GoToMonsterInfo", hatched);
        Assert.Equal(1, SaveData.EggsHatched);
        Assert.Equal(Tournaments.Instance.TournamentList[0].Name, SaveData.FirstHatchedMonsterType switch
        {
            Monster.MonsterType.BLUE => "Blue Tutorial",
            Monster.MonsterType.GREEN => "Green Tutorial",
            Monster.MonsterType.YELLOW => "Yellow Tutorial",
            _ => "Red Tutorial",
        });
        string info = play.Do("tap GoToMonsterInfo", "show");
        Assert.Contains("CharacterInfoScreen/SmashPressed", info);
        Assert.DoesNotContain("CharacterInfoScreen/Close", info);
        Assert.Equal(0, play.Session.Errors);
    }
}
