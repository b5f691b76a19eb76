/*
 * Battle-only item, usable only when the user has no "CritUp" status; its effect comes from the
 * inherited Item.DoAction.
 */
using UnityEngine;

public class CriticalHitItem : Item {
    public Sprite CriticalHitIcon;

    public override bool CanUse(Monster monser, Monster opponent)
    {
        return !monser.HasStatusEffect("CritUp");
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
