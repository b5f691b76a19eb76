/*
 * Battle-only item that can be used only on a poisoned monster, and removes its "Poison" status.
 */
using UnityEngine;
using System.Collections;

public class CurePoisonItem : Item 
{    
    public override bool CanUse(Monster monser, Monster opponent)
    {
        return monser.HasStatusEffect("Poison");
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // Waits for the base sound and configured status effects to finish before the status is
        // removed.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.RemoveStatus("Poison");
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
