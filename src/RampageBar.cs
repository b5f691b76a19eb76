/*
 * Shows a monster's rampage meter as a bar whose y scale is 1 minus RampagePerc, eased toward that
 * value each frame. Once the meter is full and the potion tutorial is done, the bar flashes and
 * the blocker turns off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RampageBar : MonoBehaviour
{
	private Monster monster;

	public RectTransform Bar;

	[SerializeField]
	private TextMeshProUGUI x2Text;

	[SerializeField]
	private Image flashImage;

	[SerializeField]
	public Image blocker;

	private float flashTime = 0.0f;

	public void SetMonster(Monster monster)
	{
		this.monster = monster;
		Bar.localScale = new Vector3(Bar.localScale.x, 1 - monster.RampagePerc, Bar.localScale.z);
	}

	private void Update()
	{
		if (monster != null)
		{
			// Lerping by three times the frame time closes that fraction of the gap each frame; at
			// 0.02 s, a gap of 0.5 shrinks by 0.03.
			Bar.localScale = new Vector3(Bar.localScale.x, Mathf.Lerp(Bar.localScale.y, 1 - monster.RampagePerc, Time.deltaTime * 3f), Bar.localScale.z);

			//flash when ready
			if (monster.RampagePerc >= 1 && TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION))
			{
				flashTime += (Time.deltaTime * 1.5f);
				// The absolute sine swings between white and grey about every 2.1 s at this rate.
				flashImage.color = Color.LerpUnclamped(Color.white, Color.grey, Mathf.Abs(Mathf.Sin(flashTime)));
				blocker.enabled = false;
            } else
			{
				flashTime = 0;
				flashImage.color = Color.white;
				blocker.enabled = true;
            }

			x2Text.gameObject.SetActive(monster.HasDoubleRampage);
		}
	}

}
