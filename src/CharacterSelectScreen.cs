/*
 * Shows the player's monsters as buttons in a scrolling grid, led by a hatch button, with unlocked
 * monsters sorted by the dropdown and, when no tournament is set and the gauntlet flag is off,
 * locked monsters after them. SetRoundInfo or SetGauntlettMode chooses the mode before MyEnable,
 * which fills the grid and, for a tournament round, shows that round's opponent portrait and type
 * icon. The grid is rebuilt from scratch when an unlock event fires while the screen is active,
 * when RefreshScroll is called or when the ordering changes. A button calls SelectMonster, which
 * opens an info screen for unlocked monsters and the monster menu for locked ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static PluginInterface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectScreen : Menu
{
    /// <summary>
    /// Its cell size and column count are reset on each refill to suit the current mode.
    /// </summary>
    [SerializeField] private GridLayoutGroup gridLayout;
    /// <summary>
    /// An instance of this is always the first child of the scroll holder.
    /// </summary>
    [SerializeField] private GameObject hatchButtonPrefab;
    /// <summary>
    /// Its value picks the sort order of both lists: 1 sorts by rarity, highest first; 2 sorts by
    /// type, lowest enum value first; any other value sorts by level, highest first.
    /// </summary>
    [SerializeField] private TMP_Dropdown dropDown;

    [Header("Type tutorial")]
    [SerializeField] private GameObject typeTutorial;

    [Header("Opponent")]
    [SerializeField] private GameObject opponentSlot;
    [SerializeField] private Image opponentImage;
    [SerializeField] private Image opponentType;
    /// <summary>
    /// Type icons; MyEnable copies the one matching the opponent's monster type into opponentType.
    /// </summary>
    [SerializeField] private Sprite red;
    [SerializeField] private Sprite blue;
    [SerializeField] private Sprite green;
    [SerializeField] private Sprite yellow;
    [SerializeField] private Sprite purple;

    /// <summary>
    /// Parent of every button in the grid; it is emptied at the start of each refill.
    /// </summary>
    public Transform CharacterSelectScrollHolder;
    /// <summary>
    /// The wide button, used in tournament and gauntlet mode; the small one is used only when
    /// neither is set.
    /// </summary>
    public CharacterSelectButton CharacterSelectButtonPrefab;
    public CharacterSelectButton CharacterSelectSmallButtonPrefab;
    Tournaments.Tournament tournament;
    /// <summary>
    /// Index into tournament.Rounds, so it must be in range whenever tournament is set.
    /// </summary>
    int roundNumber;

    bool gauntlett;

    void Awake()
    {
        // The handler stays subscribed while the screen is hidden, so MonsterUnlocked checks
        // activeSelf before rebuilding.
        Monster.MonsterUnlocked += MonsterUnlocked;
    }

    private void OnDestroy()
    {
        // Removing the handler stops the static event from calling into a destroyed screen.
        Monster.MonsterUnlocked -= MonsterUnlocked;
    }

    private void MonsterUnlocked()
    {
        if (gameObject.activeSelf)
        {
            FillMonsterScroll();
        }
    }

    public override void MyEnable()
    {
        base.MyEnable();

        GoogleAnalyticsInstance.LogPageView("Monster Select Screen");
        FillMonsterScroll();
        // The opponent slot is shown only for a tournament round, so in gauntlet mode, where
        // tournament is null, it stays hidden.
        if(tournament == null)
        {
            opponentSlot.SetActive(false);
        }
        else
        {
            opponentSlot.SetActive(true);
            opponentImage.sprite = tournament.Rounds[roundNumber].EnemyPrefab.Portrait;
            // A type with no case here keeps whatever sprite the icon had before.
            switch (tournament.Rounds[roundNumber].EnemyPrefab.Type)
            {
                case Monster.MonsterType.BLUE:
                    opponentType.sprite = blue;
                    break;
                case Monster.MonsterType.RED:
                    opponentType.sprite = red;
                    break;
                case Monster.MonsterType.GREEN:
                    opponentType.sprite = green;
                    break;
                case Monster.MonsterType.YELLOW:
                    opponentType.sprite = yellow;
                    break;
                case Monster.MonsterType.PURPLE:
                    opponentType.sprite = purple;
                    break;
            }
        }
    }

    internal void RefreshScroll()
    {
        if (gameObject.activeSelf)
        {
            FillMonsterScroll();
        }
    }

    public void FillMonsterScroll()
    {
        // With no tournament and no gauntlet the grid holds four narrow 220-wide cells per row;
        // otherwise it holds two 455-wide cells.
        if(tournament == null && !gauntlett)
        {
            gridLayout.cellSize = new Vector2(220, 250);
            gridLayout.constraintCount = 4;
        }
        else
        {
            gridLayout.cellSize = new Vector2(455, 250);
            gridLayout.constraintCount = 2;
        }

        // Unity's Destroy takes effect at the end of the frame, so old buttons are gone before the
        // new ones are drawn.
        foreach (Transform child in CharacterSelectScrollHolder)
        {
            Destroy(child.gameObject);
        }

        Instantiate(hatchButtonPrefab, CharacterSelectScrollHolder, false);

        int unlockedCount = 0;
        List<Monster> unlocked = new List<Monster>();
        List<Monster> locked = new List<Monster>();
        

        // The same pass runs over all four rarity lists. Each unlocked monster is counted and
        // shown as its evolved form if that form is also unlocked, so a base monster with an
        // unlocked evolution appears once, as the evolution. Only one evolution step is followed.
        foreach (Monster prefab in MonsterPrefabs.Instance.CommonMonsters)
        {
            if (prefab.Unlocked)
            {
                unlockedCount++;
                if (prefab.MonsterToEvolveTo == null || !prefab.MonsterToEvolveTo.Unlocked)
                {
                    unlocked.Add(prefab);
                }
                else
                {
                    unlocked.Add(prefab.MonsterToEvolveTo);
                }
            }
            else
            {
                locked.Add(prefab);
            }
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.UncommonMonsters)
        {
            if (prefab.Unlocked)
            {
                unlockedCount++;
                if (prefab.MonsterToEvolveTo == null || !prefab.MonsterToEvolveTo.Unlocked)
                {
                    unlocked.Add(prefab);
                }
                else
                {
                    unlocked.Add(prefab.MonsterToEvolveTo);
                }
            }
            else
            {
                locked.Add(prefab);
            }
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.RareMonster)
        {
            if (prefab.Unlocked)
            {
                unlockedCount++;
                if (prefab.MonsterToEvolveTo == null || !prefab.MonsterToEvolveTo.Unlocked)
                {
                    unlocked.Add(prefab);
                }
                else
                {
                    unlocked.Add(prefab.MonsterToEvolveTo);
                }
            }
            else
            {
                locked.Add(prefab);
            }
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.EpicMonster)
        {
            if (prefab.Unlocked)
            {
                unlockedCount++;
                if (prefab.MonsterToEvolveTo == null || !prefab.MonsterToEvolveTo.Unlocked)
                {
                    unlocked.Add(prefab);
                }
                else
                {
                    unlocked.Add(prefab.MonsterToEvolveTo);
                }
            }
            else
            {
                locked.Add(prefab);
            }
        }

        // The type tutorial needs at least two unlocked monsters. It shows until CloseTutorial
        // records it as done; a refill while it is open adds no second flashing icon.
        if(unlockedCount > 1 && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TYPE_INFO) && !typeTutorial.activeSelf)
        {
            typeTutorial.SetActive(true);
            StartCoroutine(FlashOpponentType());
        }

        // Negating CompareTo turns the order descending; for example, a level 5 monster comes
        // before a level 3 one. List.Sort is not stable, so ties may change order between refills.
        unlocked.Sort(delegate (Monster p1, Monster p2)
        {
            switch (dropDown.value)
            {
                case 1:
                    return -p1.CharacterRarity.CompareTo(p2.CharacterRarity);
                case 2:
                    return p1.Type.CompareTo(p2.Type);
                default:
                    return -p1.Level.CompareTo(p2.Level);
            }
        });

        locked.Sort(delegate (Monster p1, Monster p2)
        {
            switch (dropDown.value)
            {
                case 1:
                    return -p1.CharacterRarity.CompareTo(p2.CharacterRarity);
                case 2:
                    return p1.Type.CompareTo(p2.Type);
                default:
                    return -p1.Level.CompareTo(p2.Level);
            }
        });

        // The button kind follows the same mode test as the grid layout, so wide cells get wide
        // buttons.
        CharacterSelectButton button = CharacterSelectButtonPrefab;
        if(tournament == null && !gauntlett)
        {
            button = CharacterSelectSmallButtonPrefab;
        }

        foreach(Monster monster in unlocked)
        {
            CharacterSelectButton csb = Instantiate(button, CharacterSelectScrollHolder, false);
            csb.SetMonster(monster, this);
        }
        // Locked monsters are listed only when no tournament is set and the gauntlet flag is off.
        if (tournament == null && !gauntlett)
        {
            foreach (Monster monster in locked)
            {
                CharacterSelectButton csb = Instantiate(button, CharacterSelectScrollHolder, false);
                csb.SetMonster(monster, this);
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the freshly enabled tutorial is in place, then clones
    /// the opponent type icon. The clone is moved under the tutorial with its world position kept,
    /// so it sits over the original icon and pulses there.
    /// </summary>
    private IEnumerator FlashOpponentType()
    {
        yield return new WaitForEndOfFrame();
        GameObject opponentFlash = Instantiate(opponentType.gameObject, opponentType.transform.parent);
        opponentFlash.transform.SetParent(typeTutorial.transform, true);
        opponentFlash.AddComponent<PulseButton>();
    }

    /// <summary>
    /// Recording completion is what keeps the refill check from opening the tutorial again.
    /// </summary>
    public void CloseTutorial()
    {
        typeTutorial.SetActive(false);
        TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TYPE_INFO);
    }

    public void SelectMonster(Monster monster, CharacterSelectButton csb)
    {
        // Only unlocked monsters open an info screen; in gauntlet mode a different info screen is
        // used that takes no round data.
        if (monster.Unlocked)
        {
            if (gauntlett)
            {
                MenuManager.Instance.ShowCharacterInfoScreenGauntlett(monster);
            }
            else
            {
                MenuManager.Instance.ShowCharacterInfoScreen(tournament, roundNumber, monster, false, true);
            }
        }
        else
        {
            MenuManager.Instance.ShowMonsterMenu(false);
        }
    }

    internal void SetRoundInfo(Tournaments.Tournament tournament, int roundNumber)
    {
        // This clears gauntlet mode, and it must run before MyEnable, which reads the round.
        this.gauntlett = false;
        this.tournament = tournament;
        this.roundNumber = roundNumber;
    }

    public override void BackPressed()
    {
        MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
    }

    public void OrderingChanged(int newOrder)
    {
        // The sort comparers read dropDown.value directly, so a plain refill applies the new
        // order.
        FillMonsterScroll();
    }

    internal void SetGauntlettMode()
    {
        // Clearing the tournament hides the opponent slot and selects the wide layout, which the
        // gauntlet flag also triggers.
        this.tournament = null;
        this.gauntlett = true;
    }
}
