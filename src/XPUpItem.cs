/*
 * An item usable only outside battle that adds XP_AMOUNT experience to a monster, which is also
 * its reward amount. It can be used only while the monster is below its maximum level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants the user 1,000 EXP points.
/// </summary>
public class XPUpItem : Item
{
    public const int XP_AMOUNT = 1000;

    public XPUpItem()
	{
		
	}

	public override bool CanUse(Monster monster, Monster opponent)
	{
        return monster.Level < monster.MaxLevel;
    }

	public override IEnumerator DoAction(Monster monster, Monster opponent)
	{
        // The base action runs to completion on the menu manager's coroutine runner before the XP
        // is added.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));

        monster.XP += XP_AMOUNT;
        yield return new WaitForEndOfFrame();
    }

	public override bool UsableInBattle()
	{
		return false;
	}

	public override bool UsableOutsideBattle()
	{
		return true;
	}

	public override int GetRewardAmount()
	{
		return XP_AMOUNT;
	}
}
