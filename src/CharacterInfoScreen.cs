/*
 * Drives a monster detail screen. One of two setup calls stores the monster, spawns a preview
 * renderer if none exists, and fills in the name, stats, level labels, XP and energy bars, type
 * badge and four move panels. While the screen is active, Update refreshes the energy display and
 * refill button every frame. The battle button spends energy and starts MenuManager's battle
 * coroutine, or opens the refill panel when energy is short. Disabling the screen destroys the
 * preview, so the next setup call creates a fresh one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using static Tournaments;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Controls the all of the GUI for the Monster Info (AKA Character Display) Screen
/// </summary>
public class CharacterInfoScreen : MonoBehaviour
{
    [Header("Stats Text")]
    [SerializeField]
    private TextMeshProUGUI monsterName;
    [SerializeField]
    private TextMeshProUGUI statsTxt;

    [Header("XP Bar")]
    [SerializeField]
    private InfoBar xpInfoBar;
    [SerializeField]
    private TextMeshProUGUI levelTxt;
    [SerializeField]
    private TextMeshProUGUI nextLevelTxt;
    [SerializeField]
    private TextMeshProUGUI maxLevelTxt;

    [Header("Energy Bar")]
    [SerializeField]
    private InfoBar energyBar;
    [SerializeField]
    private TextMeshProUGUI energyTxt;

    /// <summary>
    /// Shared with SmashPressed. Gauntlet setup leaves tournament and roundNumber as they were, and
    /// they are only read when gauntlett is false.
    /// </summary>
    private Monster monster;
    private Tournament tournament;
    private int roundNumber;

    [SerializeField]
    private GameObject smashButton;
    [SerializeField]
    private GameObject continueBtn;

    [SerializeField]
    private Image monsterType;

    [SerializeField]
    private Sprite red;
    [SerializeField]
    private Sprite blue;
    [SerializeField]
    private Sprite green;
    [SerializeField]
    private Sprite yellow;
    [SerializeField]
    private Sprite purple;

    [SerializeField]
    [Header("Move Slots")]
    private MonsterMoveInfoPanel move1;
    [SerializeField]
    private MonsterMoveInfoPanel move2;
    [SerializeField]
    private MonsterMoveInfoPanel move3;
    [SerializeField]
    private MonsterMoveInfoPanel move4;
    public RectTransform closeButtonRect;

    [SerializeField]
    private MonsterPreview monsterRendererPrefab;
    private MonsterPreview monsterRenderer;

    [SerializeField]
    private RefillEnergyPanel refillEnergyPanel;

    [SerializeField]
    private Button refreshButton;

    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private XPUpPanel xPUpPanel;

    /// <summary>
    /// Picks the SmashPressed path: a flat cost of 5 when true, otherwise the current round's
    /// energy cost.
    /// </summary>
    private bool gauntlett = false;

    [SerializeField]
    private GameObject xpupBtn;

    /// <summary>
    /// After Destroy, Unity's overloaded null check makes monsterRenderer compare equal to null, so
    /// the next setup call instantiates a new preview.
    /// </summary>
    private void OnDisable()
    {
        if (monsterRenderer != null)
        {
            Destroy(monsterRenderer.gameObject);
        }

        MenuManager.Instance.RefreshMonsterSelectScroll();
    }

    /// <summary>
    /// Gauntlet mode always shows the battle and close buttons and hides continue.
    /// </summary>
    internal void SetMonsterInfoGauntlett(Monster monster)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate(monsterRendererPrefab);
        }

        this.monster = monster;
        gauntlett = true;
        monsterRenderer.SetMonster(monster);
        DisplayInformation(monster);

        smashButton.SetActive(true);
        continueBtn.SetActive(false);
        closeButton.SetActive(true);

        // Shown only below the level cap, so a monster at level 10 with MaxLevel 10 gets no XP-up
        // button.
        xpupBtn.SetActive(monster.Level < monster.MaxLevel);
    }

    /// <summary>
    /// With a null tournament the screen is view-only: the battle button is hidden and continue is
    /// shown instead.
    /// </summary>
    public void SetMonsterInfo(Monster monster, Tournament tournament, int roundNumber, bool showClose)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate(monsterRendererPrefab);
        }
         
        this.monster = monster;
        this.tournament = tournament;
        this.roundNumber = roundNumber;
        gauntlett = false;
        monsterRenderer.SetMonster(monster);
        DisplayInformation(monster);

        smashButton.SetActive(tournament != null);
        // Reads the state set on the line above, so exactly one of battle and continue is visible.
        continueBtn.SetActive(!smashButton.activeSelf);
        closeButton.SetActive(showClose);

        xpupBtn.SetActive(monster.Level < monster.MaxLevel);
    }

    /// <summary>
    /// The name, XP bar, energy bar and type badge read the monster field, while the rest read the
    /// parameter. Both setup calls pass the same object, so they agree. The move panels read from
    /// the renderer's instance, so SetMonster must run before this.
    /// </summary>
    private void DisplayInformation(Monster myMonster)
    {
        monsterName.text = monster.CharacterName;

        statsTxt.text = myMonster.GetFormattedStats(); 

        // DISPLAY XP BAR
        levelTxt.text = myMonster.Level.ToString("N0");

        // A level 7 monster shows 7 and 8.
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");

        // At or above the cap, a single max-level label replaces the current and next labels.
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }

        xpInfoBar.DisplayForMonsterXP(monster);

        // DISPLAY ENERGY BAR
        energyBar.SetMonsterEnergy(monster);

        energyTxt.text = myMonster.EnergyRemaining + "/" + Monster.MaxEnergy;

        // A type with no case leaves whatever sprite the badge already had.
        switch (monster.Type)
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
            default:
                break;        
        }

        move1.SetMove(monsterRenderer.MonsterInstance.Move1);
        move2.SetMove(monsterRenderer.MonsterInstance.Move2);
        move3.SetMove(monsterRenderer.MonsterInstance.Move3);
        move4.SetMove(monsterRenderer.MonsterInstance.Move4);
    }

    // Monsters cannot battle if you don't have the energy
    // If not opt to recharge from the dialog screen
    public void SmashPressed()
    {
        // A battle start is already underway, so a second press does nothing.
        if (MenuManager.Instance.StartingBattle())
        {
            return;
        }

        if (gauntlett)
        {
            // Gauntlet battles cost a flat 5. With 4 energy left, the refill panel opens instead.
            if (monster.EnergyRemaining >= 5)
            {
                monster.ConsumeEnergy(5);
                StartCoroutine(MenuManager.Instance.ShowBattleScreenGauntlett(monster));
            }
            else
            {
                RefreshEnergyPressed();
            }
            return;
        }

        // The cost comes from the round at roundNumber. The ConsumeEnergy overload that takes the
        // tournament and round is left to deduct that amount.
        int energyCost = tournament.Rounds[roundNumber].EnergyCost;
        if (monster.EnergyRemaining >= energyCost)
        {
            monster.ConsumeEnergy(tournament, roundNumber);
            // Show the battle screen with the selected monster
            StartCoroutine(MenuManager.Instance.ShowBattleScreen(tournament, roundNumber, monster));
        }
        else
        {
            RefreshEnergyPressed();
        }
    }

    /// <summary>
    /// Polling every frame lets a refill done in the refill panel show without another setup call.
    /// </summary>
    public void Update()
    {

        energyBar.SetMonsterEnergy(monster);

        energyTxt.text = monster.EnergyRemaining + "/" + Monster.MaxEnergy;

        // The refill button is disabled once energy is full.
        refreshButton.interactable = monster.EnergyRemaining < Monster.MaxEnergy;
    }

    public void RefreshEnergyPressed()
    {
        refillEnergyPanel.DisplayForMonster(monster);
    }

    public void XPUpPressed()
    {
        xPUpPanel.SetMonster(monsterRenderer.MonsterInstance, this);
        xPUpPanel.gameObject.SetActive(true);
    }

    internal void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hiding the object runs OnDisable, which destroys the preview, before the rating prompt is
    /// considered.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);

        if (SaveData.AskToRateNext)
        {
            MenuManager.Instance.AskToRate();
        }
    }

    /// <summary>
    /// Runs on each showing: it resets the close button position, closes any XP-up panel left open
    /// and logs a page view.
    /// </summary>
    private void OnEnable()
    {
        closeButtonRect.anchoredPosition = new Vector2(-30f, -30f);
        xPUpPanel.gameObject.SetActive(false);

        PluginInterface.GoogleAnalyticsInstance.LogPageView("Monster Info Screen"); 
    }

    /// <summary>
    /// The XP increase runs as its own coroutine and this one does not wait for it. It toggles the
    /// XP-up button and finishes after the end of the current frame.
    /// </summary>
    public IEnumerator StartXPUp(Item item)
    {
        int amount = item.GetRewardAmount();

        StartCoroutine(xpInfoBar.IncreaseMonsterXP(monsterRenderer.MonsterInstance, amount, statsTxt, monsterRenderer));

        xpupBtn.SetActive(monsterRenderer.MonsterInstance.Level < monsterRenderer.MonsterInstance.MaxLevel);

        yield return new WaitForEndOfFrame();
    }
}
