/*
 * Base class for items: subclasses decide when an item applies and override DoAction, usually
 * awaiting this base version first. Owned counts live in PlayerPrefs under "Item" plus
 * DisplayName, and every change to them fires OnAmountChanged. Buying spends Gems or Money
 * depending on CostsGems.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class Item : MonoBehaviour
{
    public bool InBattleList = true;
    /// <summary>
    /// Invoked after each count change; it is null-checked, so having no listeners is allowed.
    /// </summary>
    public System.Action OnAmountChanged;

    public string DisplayName;
    public string Description;
    public int Cost;
    public int X5Cost;
    public bool CostsGems;
    public Sprite Icon;
    public StatusEffect StatusEffectOnMe;
    public StatusEffect StatusEffectOnEnemy;
    public int PlayerLevelNeeded;
    public AVAchievementID.AchievementType achievementIfUsed;
    public AudioClip SoundWhenUsed;
    public StatusEffectManager.StatusEffects[] EffectOnMe;
    public StatusEffectManager.StatusEffects[] EffectOnEnemy;

    /// <summary>
    /// Plays the use sound, then applies the self status and then the enemy status, awaiting each
    /// in turn.
    /// </summary>
    public virtual IEnumerator DoAction(Monster monster, Monster opponent)
    {
        if(SoundWhenUsed!=null)
        {
            AudioManager.Instance.PlaySound(SoundWhenUsed, 1);
        }
        if (StatusEffectOnMe != null)
        {
            yield return monster.StartCoroutine(monster.AddStatusEffect(StatusEffectOnMe));
        }
        if (StatusEffectOnEnemy != null)
        {
            yield return opponent.StartCoroutine(opponent.AddStatusEffect(StatusEffectOnEnemy));
        }
    }

    internal void GiveAFreeOne()
    {
        Debug.Log("GIVING A FREE ONE");
        // Adds one to the stored count without spending any currency.
        PlayerPrefs.SetInt("Item" + DisplayName, AmountOwned + 1);
        if (OnAmountChanged != null)
            OnAmountChanged();
    }

    /// <summary>
    /// Keyed by DisplayName, so renaming an item makes its stored count read as 0.
    /// </summary>
    public int AmountOwned { get { return PlayerPrefs.GetInt("Item" + DisplayName, 0); } }
    
    public bool CanAfford()
    {
        // Compares against Cost only; X5Cost is not checked here.
        if(CostsGems)
            return SaveData.Gems >= Cost;
        return SaveData.Money >= Cost;
    }

    public void Purchase1()
    {
        if (CostsGems)
            SaveData.Gems -= Cost;
        else
            SaveData.Money -= Cost;
        PlayerPrefs.SetInt("Item" + DisplayName, AmountOwned + 1);
        if (OnAmountChanged != null)
            OnAmountChanged();
    }

    public void Purchase5()
    {
        if (CostsGems)
            SaveData.Gems -= X5Cost;
        else
            SaveData.Money -= X5Cost;
        // Example: with 3 owned, this stores 8 after deducting X5Cost once.
        PlayerPrefs.SetInt("Item" + DisplayName, AmountOwned + 5);
        if (OnAmountChanged != null)
            OnAmountChanged();
    }

    internal void ConsumeOne()
    {
        // The count has no lower bound, so consuming at 0 stores -1; one use is also recorded
        // toward achievementIfUsed.
        PlayerPrefs.SetInt("Item" + DisplayName, AmountOwned - 1);
        if (OnAmountChanged != null)
            OnAmountChanged();
        AVAchievementManager.Instance.AddProgressToAchievements(achievementIfUsed, 1);
    }

    public abstract bool CanUse(Monster monster, Monster opponent);

    public abstract bool UsableInBattle();
    public abstract bool UsableOutsideBattle();

    /// <summary>
    /// Returns 0 unless overridden; LargeXPUpItem reports its XP amount here.
    /// </summary>
    public virtual int GetRewardAmount()
    {
        return 0;
    }
}
