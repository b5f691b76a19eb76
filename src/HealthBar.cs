/*
 * Drives one monster's battle HUD. SetMonster fills in the name, level, portrait, type colour and
 * type matchup against the opponent, snaps both bars and subscribes to the monster's health
 * changes. After that, Update passes the current health and shield fractions to the two
 * HealthBarScaler targets each frame, rewrites the health text and lays out the status icons. Each
 * health change borrows an inactive HealthChange popup from a fixed pool, and the popup goes back
 * to the pool by deactivating itself when its fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HealthBar : MonoBehaviour
{
	[SerializeField]
	private Sprite red;
	[SerializeField]
	private Sprite blue;
	[SerializeField]
	private Sprite green;
	[SerializeField]
	private Sprite yellow;
	[SerializeField]
	private Sprite purple;

	[SerializeField]
	private TextMeshProUGUI MonsterNameTxt;

	[SerializeField]
	private TextMeshProUGUI HealthTxt;

	[SerializeField]
	private TextMeshProUGUI levelTxt;

	[SerializeField]
	private Monster monster;

	[SerializeField]
	private Image[] statusImages;

	[SerializeField]
	private Image monsterPortrait;

	[SerializeField]
	private Image colorImage;

	[SerializeField]
	private HealthChange[] healthChanges;

	[SerializeField]
	private GameObject advantage;

	[SerializeField]
	private GameObject disadvantage;

	[SerializeField]
	private GameObject neutral;

	[SerializeField]
	private HealthBarScaler hpBar;

	[SerializeField]
	private HealthBarScaler shieldBar;

	public void SetMonster(Monster monster, Monster opponent)
	{
		this.monster = monster;
		monster.HealthChanged += HealthChanged;
		levelTxt.text = monster.Level.ToString("N0");
		MonsterNameTxt.text = monster.CharacterName;
		if (monsterPortrait != null)
		{
			monsterPortrait.sprite = monster.Portrait;
		}
		float hpScale = monster.HealthPerc;
		float shieldScale = monster.ShieldPerc;
		// SetValue snaps the bar and its trail with no animation; later frames animate through
		// TargetScale.
		hpBar.SetValue(hpScale);
		shieldBar.SetValue(shieldScale);
		// The matchup markers are optional; when the advantage object is assigned, the other two
		// must be as well, and at most one of the three stays on.
		if (advantage != null)
		{
			advantage.SetActive(false);
			disadvantage.SetActive(false);
			neutral.SetActive(false);
			switch (monster.GetTypeAdvantage(opponent))
			{
				case Monster.TypeAdvantage.Advantage:
					advantage.SetActive(true);
					break;
				case Monster.TypeAdvantage.Neutral:
					neutral.SetActive(true);
					break;
				case Monster.TypeAdvantage.Disadvantage:
					disadvantage.SetActive(true);
					break;
			}
		}
		switch (monster.Type)
		{
			case Monster.MonsterType.BLUE:
				colorImage.sprite = blue;
				break;
			case Monster.MonsterType.RED:
				colorImage.sprite = red;
				break;
			case Monster.MonsterType.GREEN:
				colorImage.sprite = green;
				break;
			case Monster.MonsterType.YELLOW:
				colorImage.sprite = yellow;
				break;
			case Monster.MonsterType.PURPLE:
				colorImage.sprite = purple;
				break;
		}
	}

	private void HealthChanged(int amount)
	{
		// Uses the first inactive popup; if every popup is busy, this change gets none.
		for (int i = 0; i < healthChanges.Length; i++)
		{
			if (!healthChanges[i].gameObject.activeSelf)
			{
				healthChanges[i].gameObject.SetActive(true);
				float xPos = 1f;
				healthChanges[i].SetValue(amount, xPos);
				return;
			}
		}
	}

	private void OnEnable()
	{
		if (monster != null)
		{
			MonsterNameTxt.text = monster.CharacterName;
		}
		foreach (HealthChange change in healthChanges)
		{
			change.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		float hpScale = monster.HealthPerc;
		float shieldScale = monster.ShieldPerc;
		hpBar.TargetScale = hpScale;
		shieldBar.TargetScale = shieldScale;
		int shield = monster.CurrentShield;
		// The shield part shows CurrentShield halved with integer division, so a shield of 7 shows
		// (3).
		HealthTxt.text = monster.CurrentHealth + "/" + monster.MaxHealth + (shield > 0 ? "<color=\"blue\"> (" + monster.CurrentShield / 2 + ")" : string.Empty);
		int currentIndex = 0;
		// Effects without an icon are skipped and take no image, and effects beyond the image
		// count are dropped; the loop below then hides the unused images.
		foreach (StatusEffect effect in monster.StatusEffects)
		{
			if (effect.Icon != null && currentIndex < statusImages.Length)
			{
				statusImages[currentIndex].sprite = effect.Icon;
				statusImages[currentIndex].gameObject.SetActive(true);
				currentIndex++;
			}
		}
		for (; currentIndex < statusImages.Length; currentIndex++)
		{
			statusImages[currentIndex].gameObject.SetActive(false);
		}
	}
}
