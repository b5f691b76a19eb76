/*
 * Battle-only item, usable only when the monster has a negative status, that strips every negative
 * status.
 */
using UnityEngine;
using System.Collections;

public class CurePotionItem : Item {
    public override bool CanUse(Monster monser, Monster opponent)
    {
        return monser.HasNegativeStatusEffect();
    }
    
    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // The base sound and configured statuses run to completion before the negative statuses
        // are cleared.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.RemoveNegativeStatuses();
        yield return new WaitForEndOfFrame();
    }

    public override bool UsableInBattle()
    {
        return true;
    }

    public override bool UsableOutsideBattle()
    {
        return false;
    }
}
