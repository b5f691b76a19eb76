/*
 * Out-of-battle item that adds a fixed 2000 XP to a monster below its maximum level, logging Level
 * and XP before and after.
 */
using UnityEngine;
using System.Collections;

public class LargeXPUpItem : Item {

    public const int XP_AMOUNT = 2000;
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.Level < monster.MaxLevel;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        Debug.Log("start Monster Level = " + monster.Level +" , " +monster.XP);
        monster.XP += XP_AMOUNT;
        Debug.Log("end Monster Level = " + monster.Level + " , " + monster.XP);
        yield return new WaitForEndOfFrame();
    }

    public override bool UsableInBattle()
    {
        return false;
    }

    public override bool UsableOutsideBattle()
    {
        return true;
    }

    /// <summary>
    /// Reports the same 2000 XP as its reward amount, in place of the base value of 0.
    /// </summary>
    public override int GetRewardAmount()
    {
        return XP_AMOUNT;
    }
}
