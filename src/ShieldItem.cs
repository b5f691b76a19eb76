/*
 * Battle-only item, usable only when the user has no "Shield" status; its effect comes from the
 * inherited Item.DoAction.
 */
using UnityEngine;

public class ShieldItem : Item 
{
    public Sprite ShieldIcon;

    public override bool CanUse(Monster monser, Monster opponent)
    {
        return !monser.HasStatusEffect("Shield");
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
