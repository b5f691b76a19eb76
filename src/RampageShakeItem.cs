/*
 * Battle-only item that calls FillRampage(2) on a monster whose RampagePerc is below 2, after the
 * base sound and statuses finish.
 */
using UnityEngine;
using System.Collections;

public class RampageShakeItem : Item {

    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.RampagePerc < 2;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.FillRampage(2);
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
