/*
 * Revives a fallen monster with Revive(1), and reports itself usable neither in battle nor outside
 * it.
 */
using UnityEngine;
using System.Collections;

public class FullReviveItem : Item 
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.CurrentHealth <= 0;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // The base coroutine is started but not awaited, so the revive happens while its sound and
        // statuses are still playing.
        MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.Revive(1);
        yield return new WaitForEndOfFrame();
    }
    public override bool UsableInBattle()
    {
        return false;
    }

    public override bool UsableOutsideBattle()
    {
        return false;
    }
}
