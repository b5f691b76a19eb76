/*
 * Shows the pre-battle intro panel for two monsters. PlayIntro activates the panel, fills in names
 * and portraits, starts the intro animation and picks each side's background sprite from its
 * monster type. A coroutine then waits one frame, applies the names, portraits and animation
 * again, and polls the animator until it leaves the intro state. At that point it hides the panel
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Plays the battle intro showing both monsters' names, portraits
/// and type-coloured backgrounds.
/// </summary>
public class BattleIntro : MonoBehaviour {

    [SerializeField] TextMeshProUGUI playerName, enemyName;
    [SerializeField] Animator animator;
    [SerializeField] Image playerImage, enemyImage;

    [SerializeField] Sprite red, blue, green, yellow, purple;
    [SerializeField] Image playerBack, opponentBack;

    [SerializeField] GameObject vs;

    internal void PlayIntro(Monster myMonster, Monster enemyMonster)
    {
        // Hide vs icon
        vs.SetActive(false);

        // The object is activated before StartCoroutine below, because Unity will not start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);

        // Set names
        playerName.text = myMonster.CharacterName;
        enemyName.text = enemyMonster.CharacterName;

        animator.Play("BattleIntro");

        playerImage.sprite = myMonster.Portrait;
        enemyImage.sprite = enemyMonster.Portrait;

        StartCoroutine(Disable(myMonster, enemyMonster));

		// A type not listed here leaves the previous background sprite in place.
		switch (myMonster.Type)
		{
			case Monster.MonsterType.RED:
				playerBack.sprite = red;
				break;
			case Monster.MonsterType.BLUE:
				playerBack.sprite = blue;
				break;
			case Monster.MonsterType.GREEN:
				playerBack.sprite = green;
				break;
			case Monster.MonsterType.YELLOW:
				playerBack.sprite = yellow;
				break;
			case Monster.MonsterType.PURPLE:
				playerBack.sprite = purple;
				break;
		}

		switch (enemyMonster.Type)
		{
			case Monster.MonsterType.RED:
				opponentBack.sprite = red;
				break;
			case Monster.MonsterType.BLUE:
				opponentBack.sprite = blue;
				break;
			case Monster.MonsterType.GREEN:
				opponentBack.sprite = green;
				break;
			case Monster.MonsterType.YELLOW:
				opponentBack.sprite = yellow;
				break;
			case Monster.MonsterType.PURPLE:
				opponentBack.sprite = purple;
				break;
		}
	}

    IEnumerator Disable(Monster myMonster, Monster enemyMonster)
    {
        yield return new WaitForEndOfFrame();

        // Set names
        playerName.text = myMonster.CharacterName;
        enemyName.text = enemyMonster.CharacterName;

        animator.Play("BattleIntro");

        playerImage.sprite = myMonster.Portrait;
        enemyImage.sprite = enemyMonster.Portrait;

        // Layer 0 is checked each frame, and once the animator is in any other state the panel is
        // deactivated, which also ends this coroutine.
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("BattleIntro"))
        {
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }
}
