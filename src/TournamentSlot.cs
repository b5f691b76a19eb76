/*
 * A single tournament round row showing the enemy's level, name, portrait, type icon, XP reward
 * and energy cost. The row has three states, set by comparing its round index with the
 * tournament's progress: rounds already cleared get a repeat button, the current round gets a play
 * button, and later rounds are dimmed and locked. The tutorial screen can lift the button onto an
 * overlay and give it back. A play press either starts a battle directly or goes to monster
 * selection, depending on how many eggs have hatched.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentSlot : MonoBehaviour
{
    public TextMeshProUGUI MonsterNameText;
    public TextMeshProUGUI RewardText;
    public TextMeshProUGUI RoundNumberText;
    public TextMeshProUGUI RoundCostText;
    public Image Portrait;
    public Button PlayButton;
    public TextMeshProUGUI PlayButtonText;
    
    int roundNumber;
    Tournaments.Tournament tournament;
    [SerializeField] Image monsterType = null;
    [SerializeField] Image buttonImage = null;
    [SerializeField] Image repeatImage = null;
    [SerializeField] Image lockImage = null;
    [SerializeField] Sprite red = null;
    [SerializeField] Sprite blue = null;
    [SerializeField] Sprite green = null;
    [SerializeField] Sprite yellow = null;
    [SerializeField] Sprite purple = null;
    [SerializeField] CanvasGroup canvasGroup = null;

    [SerializeField] Sprite greenBtn = null;
    [SerializeField] Sprite orangeBtn = null;
    [SerializeField] Sprite redBtn = null;

    internal void SetRoundInfo(Tournaments.Tournament.Round round, int roundNumber, Tournaments.Tournament tournament)
    {
        this.tournament = tournament;
        this.roundNumber = roundNumber;
        RoundNumberText.text = "Level " + round.EnemyLevel;
        MonsterNameText.text = round.EnemyPrefab.CharacterName;
        RewardText.text = "Reward:" + round.XPReward + "XP";
        Portrait.sprite = round.EnemyPrefab.Portrait;
        RoundCostText.text = round.EnergyCost.ToString("N0");
        // Rounds up to and including the current progress can be played. Example: progress 3 makes
        // rounds 0 to 3 playable and round 4 onward locked.
        PlayButton.interactable = roundNumber <= tournament.Progress;
        // A type outside these five leaves the icon sprite unchanged.
        switch (tournament.Rounds[roundNumber].EnemyPrefab.Type)
        {
            case Monster.MonsterType.BLUE:
                monsterType.sprite = blue;
                break;
            case Monster.MonsterType.RED:
                monsterType.sprite = red;
                break;
            case Monster.MonsterType.GREEN:
                monsterType.sprite = green;
                break;
            case Monster.MonsterType.YELLOW:
                monsterType.sprite = yellow;
                break;
            case Monster.MonsterType.PURPLE:
                monsterType.sprite = purple;
                break;
        }

        // Reset first so that only the locked branch dims the slot.
        canvasGroup.alpha = 1;

        if (roundNumber > tournament.Progress)
        {
            canvasGroup.alpha = 0.6f;
            PlayButtonText.enabled = false;
            buttonImage.sprite = redBtn;
            repeatImage.enabled = false;
            lockImage.enabled = true;
        }
        else if(roundNumber == tournament.Progress)
        {
            PlayButtonText.enabled = true;
            buttonImage.sprite = greenBtn;
            repeatImage.enabled = false;
            lockImage.enabled = false;
        }
        else
        {
            PlayButtonText.enabled = false;
            buttonImage.sprite = orangeBtn;
            repeatImage.enabled = true;
            lockImage.enabled = false;
        }
    }

    public void SetBlocker(Transform cover)
    {
        // true keeps the button's world position, so it stays in place on screen while parented to
        // the cover. RemoveBlocker puts it back.
        buttonImage.transform.SetParent(cover, true);
        // RemoveBlocker only reparents the button, so this PulseButton stays on it afterwards.
        buttonImage.gameObject.AddComponent<PulseButton>();
    }

    public void RemoveBlocker()
    {
        // Reparents to the slot root while keeping the button's on-screen position.
        buttonImage.transform.SetParent(transform, true);
    }

    public void PlayButtonPressed()
    {
        AudioManager.Instance.PlayPositiveButton();
        // Until two eggs have hatched, selection is skipped and a random unlocked monster fights
        // straight away.
        if (SaveData.EggsHatched < 2)
        {
            Monster target = MonsterPrefabs.Instance.GetRandomUnlockedMonsted();
            StartCoroutine( MenuManager.Instance.ShowBattleScreen(tournament, roundNumber, target));
        }
        else
        {
            MenuManager.Instance.ShowCharacterSelectScreen(tournament, roundNumber);
        }
    }
}
