/*
 * Battle-only item, usable only while the opponent is not poisoned; its effect comes from the
 * inherited Item.DoAction.
 */
using UnityEngine;

public class PoisonItem : Item {
    public Sprite PoisonIcon;
    public override bool CanUse(Monster monser, Monster opponent)
    {
        return !opponent.HasStatusEffect("Poison");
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
