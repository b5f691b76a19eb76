/*
 * Shows one gauntlet result slot: the monster's portrait, plus xp text and a defeated icon unless
 * xp is -1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GauntlettDefeatedSlot : MonoBehaviour
{

	[SerializeField]
	private Image defeatedMonsterImage;

	[SerializeField]
	private TextMeshProUGUI xpText;

	[SerializeField]
	private GameObject defeatedIcon;

	public void SetInfo(Monster monster, int xp)
	{
		defeatedMonsterImage.sprite = monster.Portrait;
		// An xp of -1 blanks the text and hides the icon.
		if (xp == -1)
		{
			xpText.text = string.Empty;
			defeatedIcon.SetActive(false);
		}
		else
		{
			xpText.text = xp.ToString("N0") + "xp";
			defeatedIcon.SetActive(true);
		}
	}
}
