/*
 * Runs the egg-hatching screen. On enable it spawns a renderer, then either hatches on its own
 * after one second or waits for the hatch button. It hatches on its own only when the player owns
 * a free or golden egg and has already hatched a first monster. HatchMonster first rolls a rarity
 * pool in GetMonsterPrefabs and filters it by the types from GetAllowedTypes and MonsterIsAllowed.
 * It then charges the player and shows either the new monster or a duplicate XP animation. SetRare
 * and Show must be called before a hatch, since the odds, the price and the info button depend on
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HatchMonsterScreen : MonoBehaviour
{
    [SerializeField]
    HatchMonsterRenderer hatchMonsterRendererPrefab;
    /// <summary>
    /// Created on each enable and destroyed on disable; its CurrentPrefab is what GoToMonsterInfo
    /// opens.
    /// </summary>
    HatchMonsterRenderer hatchMonsterRenderer;
    [SerializeField]
    Button hatchButton = null;
    [SerializeField]
    Button infoButton = null;
    [SerializeField]
    TextMeshProUGUI titleText = null;
    [SerializeField]
    TextMeshProUGUI subtitleText = null;
    [SerializeField]
    TextMeshProUGUI rarityText = null;
    [Header("Duplicate XP bar")]
    [SerializeField]
    RectTransform xpBarScale = null;
    [SerializeField]
    TextMeshProUGUI levelTxt = null;
    [SerializeField]
    TextMeshProUGUI nextLevelTxt = null;
    [SerializeField]
    GameObject xpBar = null;
    /// <summary>
    /// Set only through SetRare; selects the rare odds table, the gem price instead of coins, and
    /// the RareEggsHatched counter.
    /// </summary>
    bool isRare;
    HatchPanel hatchPanel;
    /// <summary>
    /// Guards HatchMonster so a button tap and the timed hatch cannot both hatch and charge; reset
    /// on every enable.
    /// </summary>
    bool hatched;

    public void Show(HatchPanel hatchPanel)
    {
        this.hatchPanel = hatchPanel;
    }

    public void OnEnable()
    {
        // A fresh renderer per enable; OnDisable destroys it, so reopening the screen does not
        // pile up renderers.
        hatchMonsterRenderer = Instantiate(hatchMonsterRendererPrefab);

        hatched = false;
        hatchButton.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(false);
        xpBar.SetActive(false);
        titleText.text = "Tap To Hatch";
        subtitleText.gameObject.SetActive(false);
        rarityText.text = "";

        // The very first hatch always waits for the button, even when eggs are owned, because
        // HatchedFirstMonster is still false.
        if ((SaveData.FreeEggs > 0 || SaveData.GoldenEggs > 0) && SaveData.HatchedFirstMonster)
        {
            StartCoroutine(TimeHatch());
            titleText.text = "";
        }
        else
        {
            hatchButton.gameObject.SetActive(true);
        }
    }

    IEnumerator TimeHatch()
    {
        yield return new WaitForSeconds(1);
        HatchMonster();
    }

    private void OnDisable()
    {
        if (hatchMonsterRenderer != null)
        {
            Destroy(hatchMonsterRenderer.gameObject);
        }
    }

    public void HatchMonster()
    {
        if (!hatched)
        {
            // Labels the egg Gifted whenever free eggs remain, otherwise Bought; this reads
            // FreeEggs before ChargeUser decrements it.
            PluginInterface.GoogleAnalyticsInstance.LogEvent("Egg Hatch", SaveData.FreeEggs > 0 ? "Gifted" : "Bought", MenuManager.Instance.GetCurrentScreenName(), 0);

            AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.HatchMonster, 1);

            Monster prefab = GetRandomMonsterPrefab();
            // Captured before the hatch is applied and the player is charged, so it reflects
            // whether the monster was owned before this hatch.
            bool duplicatedMonster = prefab.Unlocked;

            hatchMonsterRenderer.HatchMonster(prefab);
            ChargeUser(prefab);

            xpBar.SetActive(duplicatedMonster);
            if (duplicatedMonster)
            {
                titleText.text = "Duplicate";
                levelTxt.text = prefab.Level.ToString("N0");
                nextLevelTxt.text = (prefab.Level + 1).ToString("N0");
                // The bar's x scale is the fraction of the way to the next level, e.g. XP 30 of
                // NextLevelXP 120 gives 0.25.
                xpBarScale.localScale = new Vector3(prefab.XP / (float)prefab.NextLevelXP, 1, 1);

                StartCoroutine(AddXPToMonster(prefab));
            }
            else
            {
                titleText.text = prefab.CharacterName;
                StartCoroutine(ChangeButtons());
            }

            switch (prefab.CharacterRarity)
            {
                case Monster.Rarity.COMMON:
                    rarityText.text = "Common";
                    break;
                case Monster.Rarity.RARE:
                    rarityText.text = "Rare";
                    break;
                case Monster.Rarity.UNCOMMON:
                    rarityText.text = "Uncommon";
                    break;
                case Monster.Rarity.EPIC:
                    rarityText.text = "Epic";
                    break;
                case Monster.Rarity.EXOTIC:
                    rarityText.text = "Exotic";
                    break;
            }
            hatched = true;
        }
    }

    private void ChargeUser(Monster prefab)
    {
        // Owned eggs are spent first, golden before free, but the first hatch spends nothing and
        // only records its type for GetAllowedTypes. Only with no eggs does it take gems for a
        // rare hatch or coins otherwise.
        if (SaveData.GoldenEggs > 0 || SaveData.FreeEggs > 0 || !SaveData.HatchedFirstMonster)
        {
            if (SaveData.HatchedFirstMonster)
            {
                if (SaveData.GoldenEggs > 0)
                {
                    SaveData.GoldenEggs--;
                }
                else
                {
                    SaveData.FreeEggs--;
                }
            }
            else
            {
                SaveData.FirstHatchedMonsterType = prefab.Type;
            }
        }
        else if (isRare)
        {
            SaveData.Gems -= EggChoicePanel.HATCH_RARE_COST;
        }
        else
        {
            SaveData.Money -= EggChoicePanel.HATCH_COST;
        }
        // These counters steer the next hatch: EggsHatched selects the pool and allowed types, and
        // on the third hatch the previous type is excluded.
        SaveData.PreviousHatchedMonsterType = prefab.Type;
        SaveData.EggsHatched++;
        if (isRare)
        {
            SaveData.RareEggsHatched++;
        }
    }

    /// <summary>
    /// Duplicate reward: after two seconds it grants one full NextLevelXP and animates the bar.
    /// Each time the bar reaches 1 it wraps to 0 and the level labels step up. It stops once the
    /// level shown matches prefab.Level and the bar reaches the new fraction.
    /// </summary>
    IEnumerator AddXPToMonster(Monster prefab)
    {
        hatchButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(2);
        // Read before XP is added, so the reward equals what the current level needed.
        int xpReward = prefab.NextLevelXP;
        subtitleText.gameObject.SetActive(true);
        subtitleText.text = "+" + xpReward.ToString("N0") + "XP";

        int preLevel = prefab.Level;
        prefab.XP += xpReward;
        // If adding the XP raised prefab.Level, each pass through this loop plays one full fill at
        // two bar widths per second; e.g. going from level 3 to 4 plays one fill.
        while (preLevel < prefab.Level)
        {
            xpBarScale.localScale += new Vector3(Time.deltaTime * 2, 0, 0);
            if (xpBarScale.localScale.x >= 1)
            {
                preLevel++;
                xpBarScale.localScale = new Vector3(0, 1, 1);
                levelTxt.text = preLevel.ToString("N0");
                nextLevelTxt.text = (preLevel + 1).ToString("N0");
            }
            yield return new WaitForEndOfFrame();
        }

        // The part of the new level already earned, using the same formula as the initial bar.
        float targetScale = prefab.XP / (float)prefab.NextLevelXP;
        while (xpBarScale.localScale.x < targetScale)
        {
            xpBarScale.localScale += new Vector3(Time.deltaTime * 2, 0, 0);
            // Clamps the overshoot of the final frame step so the bar ends exactly on the target.
            if (xpBarScale.localScale.x >= targetScale)
            {
                xpBarScale.localScale = new Vector3(targetScale, 1, 1);
            }
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
        infoButton.gameObject.SetActive(true);
    }

    IEnumerator ChangeButtons()
    {
        hatchButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        infoButton.gameObject.SetActive(true);
    }

    public void GoToMonsterInfo()
    {
        // Closes without the rating prompt before opening the info screen.
        hatchPanel.Close(false);
        // EggsHatched was already incremented by ChargeUser, so 1 means this was the first hatch:
        // the first tournament is passed with the last flag false. Later hatches pass no
        // tournament and true.
        if (SaveData.EggsHatched == 1)
        {
            MenuManager.Instance.ShowCharacterInfoScreen(Tournaments.Instance.TournamentList[0], 0, hatchMonsterRenderer.CurrentPrefab, true, false);
        }
        else
        {
            MenuManager.Instance.ShowCharacterInfoScreen(null, 0, hatchMonsterRenderer.CurrentPrefab, true, true);
        }
    }

    Monster GetRandomMonsterPrefab()
    {
        List<Monster.MonsterType> allowedTypes = GetAllowedTypes();
        string types = string.Empty;
        foreach (Monster.MonsterType type in allowedTypes)
        {
            types += type.ToString() + ",";
        }

        Monster[] monsters = GetMonsterPrefabs();
        List<Monster> allowedMonsters = new List<Monster>();
        foreach (Monster monster in monsters)//filter for allowed types
        {
            if (MonsterIsAllowed(monster, allowedTypes))
            {
                allowedMonsters.Add(monster);
            }
        }
        Debug.Log("size = " + monsters.Length);
        Debug.Log("size = " + allowedMonsters.Count);
        // Range with int bounds excludes the maximum, so the index stays in range; at least one
        // monster must pass the filter, as an empty list has no index 0.
        Monster chosenMonster = allowedMonsters[UnityEngine.Random.Range(0, allowedMonsters.Count)];
        return chosenMonster;
    }

    Monster[] GetMonsterPrefabs()
    {
        // The first two hatches always draw from the common pool.
        if (SaveData.EggsHatched < 2)
        {
            return MonsterPrefabs.Instance.CommonMonsters;
        }

        // Normal odds over 0 to 100: below 54.5 gives common (54.5%), below 89.5 uncommon (35%),
        // below 99.5 rare (10%), the rest epic (0.5%). E.g. a roll of 90.2 gives rare.
        if (!isRare)
        {
            float chanceWeighting = UnityEngine.Random.Range(0.0f, 100.0f);
            if (chanceWeighting < 54.5f)
            {
                return MonsterPrefabs.Instance.CommonMonsters;
            }
            if (chanceWeighting < 89.5f)
            {
                return MonsterPrefabs.Instance.UncommonMonsters;
            }
            if (chanceWeighting < 99.5f)
            {
                return MonsterPrefabs.Instance.RareMonster;
            }
            return MonsterPrefabs.Instance.EpicMonster;
        }

        // Rare-egg odds over 0 to 50: below 35 gives uncommon (70%), below 45 rare (20%), and the
        // top 10% epic. A player who has hatched no rare egg yet gets rare there instead, because
        // RareEggsHatched is only incremented later in ChargeUser.
        float chanceWeightingR = UnityEngine.Random.Range(0.0f, 50.0f);
        if (chanceWeightingR < 35f)
        {
            return MonsterPrefabs.Instance.UncommonMonsters;
        }
        if (chanceWeightingR < 45f)
        {
            return MonsterPrefabs.Instance.RareMonster;
        }
        if (SaveData.RareEggsHatched == 0)
        {
            return MonsterPrefabs.Instance.RareMonster;
        }
        return MonsterPrefabs.Instance.EpicMonster;
    }

    bool MonsterIsAllowed(Monster prefab, List<Monster.MonsterType> allowedTypes)
    {
        if (allowedTypes.Contains(prefab.Type) && prefab.Hatchable)
        {
            // During the first two hatches only common monsters pass, and only if none of the four
            // moves applies a stun to the opponent.
            if (SaveData.EggsHatched < 2)
            {
                if (prefab.CharacterRarity != Monster.Rarity.COMMON)
                {
                    Debug.Log("dont allow " + prefab.CharacterName);
                    return false;
                }
                else
                {
                    for(int i = 0; i < prefab.move1Prefab.EffectOnOpponent.Length;i++)
                    {
                        if(prefab.move1Prefab.EffectOnOpponent[i].Stun)
                        {
                            return false;
                        }
                    }
                    for (int i = 0; i < prefab.move2Prefab.EffectOnOpponent.Length; i++)
                    {
                        if (prefab.move2Prefab.EffectOnOpponent[i].Stun)
                        {
                            return false;
                        }
                    }
                    for (int i = 0; i < prefab.move3Prefab.EffectOnOpponent.Length; i++)
                    {
                        if (prefab.move3Prefab.EffectOnOpponent[i].Stun)
                        {
                            return false;
                        }
                    }
                    for (int i = 0; i < prefab.move4Prefab.EffectOnOpponent.Length; i++)
                    {
                        if (prefab.move4Prefab.EffectOnOpponent[i].Stun)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    List<Monster.MonsterType> GetAllowedTypes()
    {
        List<Monster.MonsterType> allowedTypes = new List<Monster.MonsterType>(); ;
        // Second hatch: a single type paired with the first one, so GREEN gives RED, BLUE gives
        // YELLOW and YELLOW gives BLUE. RED or any other first type gives GREEN.
        if (SaveData.EggsHatched == 1)
        {
            switch (SaveData.FirstHatchedMonsterType)
            {
                case Monster.MonsterType.RED:
                default:
                    allowedTypes.Add(Monster.MonsterType.GREEN);
                    break;
                case Monster.MonsterType.GREEN:
                    allowedTypes.Add(Monster.MonsterType.RED);
                    break;
                case Monster.MonsterType.BLUE:
                    allowedTypes.Add(Monster.MonsterType.YELLOW);
                    break;
                case Monster.MonsterType.YELLOW:
                    allowedTypes.Add(Monster.MonsterType.BLUE);
                    break;
            }
        }
        else if (SaveData.EggsHatched == 2)
        {
            // Third hatch: every type except PURPLE, the first hatched type and the previous one.
            // When the first and previous types are equal, only one type beyond PURPLE is removed.
            foreach (Monster.MonsterType type in System.Enum.GetValues(typeof(Monster.MonsterType)))
            {
                allowedTypes.Add(type);
            }
            allowedTypes.Remove(Monster.MonsterType.PURPLE);
            allowedTypes.Remove(SaveData.FirstHatchedMonsterType);
            allowedTypes.Remove(SaveData.PreviousHatchedMonsterType);
        }
        else
        {
            // With EggsHatched 0 or from the fourth hatch on, every type is allowed; for the first
            // hatch MonsterIsAllowed still restricts the choice to commons.
            foreach (Monster.MonsterType type in System.Enum.GetValues(typeof(Monster.MonsterType)))
            {
                allowedTypes.Add(type);
            }
        }
        return allowedTypes;
    }

    internal void SetRare(bool isRare)
    {
        // While any free egg remains, the hatch uses normal odds even if a rare hatch was
        // requested.
        if (SaveData.FreeEggs > 0)
        {
            this.isRare = false;
        }
        else
        {
            this.isRare = isRare;
        }
    }
}
