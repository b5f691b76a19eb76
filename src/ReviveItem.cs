/*
 * Revives a fallen monster with Revive(0.5f), and reports itself usable neither in battle nor
 * outside it.
 */
using UnityEngine;
using System.Collections;

public class ReviveItem : Item 
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.CurrentHealth <= 0;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // Started on the monster and not awaited, so the revive runs at once while the base
        // effects play.
        monster.StartCoroutine(base.DoAction(monster, opponent));
        monster.Revive(0.5f);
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
