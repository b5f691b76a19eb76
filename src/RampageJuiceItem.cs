/*
 * Battle-only item that calls FillRampage(1) on a monster whose RampagePerc is below 1, after the
 * base sound and statuses finish.
 */
using UnityEngine;
using System.Collections;

public class RampageJuiceItem : Item
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.RampagePerc < 1;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.FillRampage(1);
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
