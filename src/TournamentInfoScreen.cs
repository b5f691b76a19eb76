/*
 * A menu that lists a tournament's rounds as TournamentSlot entries, shows how many fights are
 * done, and scrolls to the current round. SetTournament must run before the screen is enabled,
 * because the deferred scroll in MyEnable reads the stored tournament. The first time the player
 * returns with some progress, a one-off tutorial overlay appears. The second round's play button
 * is lifted onto that overlay until DismissTutorial hands it back.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentInfoScreen : Menu
{
    public Transform RoundScrollHolder = null;
    public TournamentSlot TournamentSlotPrefab = null;
    public PrizeSlot PrizeSlotPrefab = null;

    Tournaments.Tournament tournament = null;
    [SerializeField] ScrollRect scrollView = null;
    [SerializeField] GameObject tournamentInfoTutorial = null;

    /// <summary>
    /// Round index 1's slot, kept only while the tutorial is showing; null otherwise.
    /// </summary>
    TournamentSlot secondSlot = null;
    [SerializeField] TextMeshProUGUI fightsCompleted = null;

    public override void MyStart()
    {
        base.MyStart();
    }

    internal void SetTournament(Tournaments.Tournament tournament)
    {
        this.tournament = tournament;

        //Clear old items
        foreach (Transform t in RoundScrollHolder)
        {
            Destroy(t.gameObject);
        }

        // Slots are created from the last round to the first, so the final round becomes the first
        // child of the list.
        for(int i = tournament.Rounds.Length-1; i >= 0; i--)
        {
            Tournaments.Tournament.Round round = tournament.Rounds[i];
            TournamentSlot Slot = Instantiate(TournamentSlotPrefab, RoundScrollHolder, false);
            Slot.SetRoundInfo(round, i, tournament);
            if (i == 1)
            {
                secondSlot = Slot;
            }
        }

        // The tutorial is marked complete as soon as it is shown, so it appears at most once even
        // if it is never dismissed.
        if (tournament.Progress > 0  && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO))
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO);
            tournamentInfoTutorial.SetActive(true);
            // Example: progress 2 of 8 rounds gives 0.25, a quarter of the way up from the bottom
            // of the scroll range.
            scrollView.verticalNormalizedPosition = tournament.Progress / (float)tournament.Rounds.Length;
        }
        else
        {
            secondSlot = null;
            tournamentInfoTutorial.SetActive(false);
        }

        fightsCompleted.text = "Fights Completed: " + tournament.Progress + "/" + tournament.Rounds.Length;
    }

    public override void MyEnable()
    {
        StartCoroutine(SetStartScroll());
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Tournament Screen");
    }

    private IEnumerator SetStartScroll()
    {
        // Waiting a frame lets the newly created slots lay out before the scroll position is
        // applied.
        yield return new WaitForEndOfFrame();
        scrollView.verticalNormalizedPosition = tournament.Progress / (float)tournament.Rounds.Length;

        if (secondSlot != null)
        {
            secondSlot.SetBlocker(tournamentInfoTutorial.transform);
        }
		}

    public override void BackPressed()
    {
        if (previousMenu == null)
        {
            // With no menu to return to, back goes to the map for this tournament.
            MenuManager.Instance.ShowMapScreen(tournament, false);
        }
        else
        {
            MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
        }
    }

    public void DismissTutorial()
    {
        tournamentInfoTutorial.SetActive(false);
        // Puts the round's button back in its slot, off the hidden overlay.
        if (secondSlot != null)
        {
            secondSlot.RemoveBlocker();
        }
        TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TOURNAMENT_INFO);
    }
}
