/*
 * Shows three gauntlet perks as button labels and passes a chosen one to the battle screen.
 * SetPerks must run before any Trigger method, because the triggers read the stored array at
 * indexes 0 to 2 and fail on a null or shorter array.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GauntlettPerkPanel : MonoBehaviour
{

	[SerializeField]
	private TextMeshProUGUI slot1Text;

	[SerializeField]
	private TextMeshProUGUI slot2Text;

	[SerializeField]
	private TextMeshProUGUI slot3Text;

	[SerializeField]
	private BattleScreen battleScreen;

	private BattleScreen.GauntlettPerk[] perks;

	public void SetPerks(BattleScreen.GauntlettPerk[] perks)
	{
		this.perks = perks;
		// Needs at least three entries; any beyond the third are stored but never shown or
		// triggered.
		slot1Text.text = PerkToString(perks[0]);
		slot2Text.text = PerkToString(perks[1]);
		slot3Text.text = PerkToString(perks[2]);
	}

	private string PerkToString(BattleScreen.GauntlettPerk perk)
	{
		switch (perk)
		{ 
			case BattleScreen.GauntlettPerk.HEAL_50:
				return 
				"Heal 50";
			case BattleScreen.GauntlettPerk.HEAL_100:
				return "Heal 100";
			case BattleScreen.GauntlettPerk.HEAL_200:
				return "Heal 200";
			case BattleScreen.GauntlettPerk.MY_DEFENCE_UP:
				return "Defence Up";
			case BattleScreen.GauntlettPerk.ENEMY_DEFENCE_DOWN:
				return "Enemy Defence Down";
			case BattleScreen.GauntlettPerk.MY_ATTACK_UP:
				return "Attack Up";
			case BattleScreen.GauntlettPerk.ENEMY_ATTACK_DOWN:
				return "Enemy Attack Down";
			case BattleScreen.GauntlettPerk.MY_SPEED_UP:
				return "Speed Up";
			case BattleScreen.GauntlettPerk.ENEMY_SPEED_DOWN:
				return "Enemy Speed Down";
			case BattleScreen.GauntlettPerk.RESET_COOLDOWNS:
				return "Reset Cooldowns";
			case BattleScreen.GauntlettPerk.FILL_RAMPAGE:
				return "Fill Rampage";
		}
		// Any perk value without a case gets an empty label.
		return string.Empty;
	}

	public void Trigger1()
	{
		// Each trigger uses the same index as the label it sits under, so Trigger1 fires perks[0].
		battleScreen.TriggerPerk(perks[0]);
	}

	public void Trigger2()
	{
		battleScreen.TriggerPerk(perks[1]);
	}

	public void Trigger3()
	{
		battleScreen.TriggerPerk(perks[2]);
	}


}
