/*
 * Battle-only item, usable only when the user has no "Berserk" status; its effect comes from the
 * inherited Item.DoAction.
 */
using UnityEngine;

public class BerserkItem : Item 
{
    public Sprite BerserkIcon;

    public override bool CanUse(Monster monser, Monster opponent)
    {
        return !monser.HasStatusEffect("Berserk");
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
