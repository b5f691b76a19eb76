/*
 * Runs the prize screen shown after a tournament. SetTournament must supply the tournament before
 * the box is opened. Each enable creates a fresh reward renderer and resets the screen, and
 * disabling destroys that renderer. OpenBox pays the coin, egg and gem rewards into the save data
 * once per showing, and ContinueClicked moves on to the monster menu and map.
 */
using TMPro;
using UnityEngine;

public class CompletedTournamentScreen : Menu
{
    [SerializeField] private LevelUpRewardRenderer levelUpRewardRendererPrefab;
    [SerializeField] private GameObject continueBtn;
    [SerializeField] private TextMeshProUGUI claimPrize;
    LevelUpRewardRenderer levelUpRewardRenderer;
    Tournaments.Tournament tournament;

    /// <summary>
    /// Guards OpenBox so repeated taps pay the reward only once; MyEnable clears it for each new
    /// showing.
    /// </summary>
    bool openedBox;

    public void SetTournament(Tournaments.Tournament tournament)
    {
        this.tournament = tournament;
    }

    public override void MyEnable()
    {
        base.MyEnable();
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Complete Tournament Screen");
        openedBox = false;
        continueBtn.SetActive(false);
        claimPrize.text = "Claim Your Prize!";
    }

    public void OpenBox()
    {
        if (!openedBox)
        {
            // The renderer also receives the random item reward, but only coins, eggs and gems are
            // added to the save data below.
            levelUpRewardRenderer.OpenBox(tournament.CoinReward, tournament.EggReward, tournament.GemReward, tournament.RandomItemReward);
            continueBtn.SetActive(true);
            openedBox = true;

            SaveData.Money += tournament.CoinReward;
            SaveData.FreeEggs += tournament.EggReward;
            SaveData.Gems += tournament.GemReward;
            claimPrize.text = levelUpRewardRenderer.topText;
        }
    }

    public void ContinueClicked()
    {
        SaveData.AskToRateNext = true;

        // The monster menu is requested only when free eggs are waiting, before the map screen
        // call.
        if(SaveData.FreeEggs > 0)
        {
            MenuManager.Instance.ShowMonsterMenu(true);
        }
        MenuManager.Instance.ShowMapScreen(tournament, true);
    }

    public void OnEnable()
    {
        levelUpRewardRenderer = Instantiate(levelUpRewardRendererPrefab);
    }

    void OnDisable()
    {
        if (levelUpRewardRenderer != null)
        {
            Destroy(levelUpRewardRenderer.gameObject);
        }
    }
}
