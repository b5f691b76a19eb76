/*
 * A single shared panel that describes a move; the static Instance is whichever panel ran Awake
 * last and is null before that. SetMove opens and fills the panel, then notifies Displayed
 * listeners; Pressed closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MoveInfoPanel : MonoBehaviour
{
	private static MoveInfoPanel instance;

	public TextMeshProUGUI MoveNameText;
	public TextMeshProUGUI MoveDescriptionText;
	public TextMeshProUGUI MoveCoolDownText;
	public Image MoveIcon;
	public Action Displayed;

	public static MoveInfoPanel Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void SetMove(MoveInfo move)
	{
		gameObject.SetActive(true);
		MoveNameText.text = move.moveName;
		MoveDescriptionText.text = move.moveDesctiption;
		MoveIcon.sprite = move.Icon;
        // Shows the full cooldown duration, not the turns left.
        MoveCoolDownText.text = "<sprite=3> " + move.CoolDownDuration + " TURNS";
        if (Displayed != null)
		{
			Displayed();
        }
	}

    public void Pressed()
	{
		gameObject.SetActive(false);
	}
}
