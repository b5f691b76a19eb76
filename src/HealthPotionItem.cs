/*
 * Heals a monster below full health by HEAL_AMOUNT, in or out of battle, after the base effects
 * finish.
 */
using UnityEngine;
using System.Collections;

public class HealthPotionItem : Item
{
    /// <summary>
    /// This is a public instance field, so a serialized inspector value can replace the default of
    /// 20.
    /// </summary>
    public int HEAL_AMOUNT = 20;
    
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.CurrentHealth < monster.MaxHealth;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        Debug.Log("HEAL ITEM START");
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.Heal(HEAL_AMOUNT);
        yield return new WaitForEndOfFrame();
    }

    public override bool UsableInBattle()
    {
        return true;
    }

    public override bool UsableOutsideBattle()
    {
        return true;
    }
}
