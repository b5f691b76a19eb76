/*
 * Shows the result screen after a battle and pays out its rewards. Tournament battles enter
 * through SetTournamentMonsters, which picks the victory or defeat layout, advances tournament
 * progress on a first win, then starts the DisplayInformation coroutine. That coroutine animates
 * XP, credits coins, gems, player XP and eggs to SaveData, and finally shows the continue, rematch
 * and double-coins controls. Gauntlet runs enter through SetMonsters instead, which shows the
 * gauntlet panel and awards XP for each defeated enemy. The reward coroutine, SkipRewards and the
 * rewarded-video callback share coinReward and skipDisplayInformation, and the monster preview is
 * created lazily and destroyed when the menu is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndBattleScreen : Menu
{
	public GameObject Victory;
	public GameObject Defeat;
	public GameObject GauntlettComplete;

	private Tournaments.Tournament tournament;
	private int roundNumber;
	[Header("Stats Text")] [SerializeField]
	private TextMeshProUGUI monsterName;

	[SerializeField] private TextMeshProUGUI statsText;
	[Header("XP Bar")] [SerializeField] private InfoBar xpBar;
	[SerializeField] private TextMeshProUGUI levelTxt;
	[SerializeField] private TextMeshProUGUI nextLevelTxt;
	[SerializeField] private TextMeshProUGUI maxLevelTxt;

	[Header("Rewards Slots")] [SerializeField]
	private GameObject xpRewardSlot;

	[SerializeField] private GameObject coinRewardSlot;
	[SerializeField] private GameObject gemRewardSlot;
	[SerializeField] private GameObject playerXpRewardSlot;
	[SerializeField] private GameObject eggRewardSlot;
	[SerializeField] private TextMeshProUGUI xpRewardText;
	[SerializeField] private TextMeshProUGUI coinRewardText;
	[SerializeField] private TextMeshProUGUI gemRewardText;
	[SerializeField] private TextMeshProUGUI playerXpRewardText;
	[SerializeField] private TextMeshProUGUI eggRewardText;
	[SerializeField] private Button continueButton;
	[SerializeField] private Button rematchButton;
	[SerializeField] private Button gauntlettContinueButton;
	[SerializeField] private Button collectButton;
	[SerializeField] private PlayerLevelBar playerLevelBar;
	[SerializeField] private MonsterPreview monsterRendererPrefab;

	/// <summary>
	/// Scene instance of monsterRendererPrefab; destroyed in MyDisable and re-created on demand by
	/// SetMonsters or SetTournamentMonsters.
	/// </summary>
	private MonsterPreview monsterRenderer;

	[Header("XP Tutorial")] [SerializeField]
	private GameObject xpTutorial;

	[SerializeField] private GameObject normalComplete;
	[SerializeField] private GameObject gauntlettComplete;
	[SerializeField] private RefillEnergyPanel refillEnergyPanel;
	[SerializeField] private Transform gauntlettDefeatedList;
	[SerializeField] private GauntlettDefeatedSlot gauntlettDefeatedPrefab;
	[SerializeField] private GameObject doubleCoins;
	[SerializeField] private GameObject doubleCoinReward;
	[SerializeField] private TextMeshProUGUI doubleCoinRewardText;
	[SerializeField] private AudioClip winSound;
	[SerializeField] private AudioClip loseSound;
	[SerializeField] private GameObject rewards;
	[SerializeField] private GameObject tryGauntlett;

	/// <summary>
	/// True only when this battle advanced tournament.Progress; it gates the first-time cash, gem
	/// and egg bonuses and the tournament-complete screen.
	/// </summary>
	private bool firstWin;
	private Monster monster;
	private IEnumerator currentDisplayInfo;
	/// <summary>
	/// Set by SkipRewards; every timed or XP wait in DisplayInformation exits early once this is
	/// true, but every reward is still credited.
	/// </summary>
	private bool skipDisplayInformation;

	/// <summary>
	/// Coins paid for the current tournament battle; VideoWatched pays this amount a second time.
	/// </summary>
	private int coinReward;

	public override void MyDisable()
	{
		base.MyDisable();
		// Destroying the preview here means it must be re-instantiated on the next entry, which
		// both Set methods check for.
		if (monsterRenderer != null)
		{
			Destroy(monsterRenderer.gameObject);
		}
	}

	public override void MyEnable()
	{
		base.MyEnable();
		AVAchievementManager.Instance.ResetOneRunAchievements();
		PluginInterface.GoogleAnalyticsInstance.LogPageView("End Battle Screen");
	}

	public void SetMonsters(Monster myMonster, Monster monsterPrefab, List<Monster> enemyMonsters)
	{
		// Lazily created because MyDisable destroys it each time the menu closes.
		if (monsterRenderer == null)
		{
			monsterRenderer = Instantiate(monsterRendererPrefab);
		}

		rematchButton.gameObject.SetActive(false);

		normalComplete.SetActive(false);
		gauntlettComplete.SetActive(true);

		monsterRenderer.SetMonster(monsterPrefab);

		monsterName.text = myMonster.CharacterName;
		statsText.text = myMonster.GetFormattedStats();
		levelTxt.text = myMonster.Level.ToString("N0");
		nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");

		if (myMonster.Level >= myMonster.MaxLevel)
		{
			maxLevelTxt.enabled = true;
			nextLevelTxt.enabled = false;
			levelTxt.enabled = false;
		}
		else
		{
			maxLevelTxt.enabled = false;
			nextLevelTxt.enabled = true;
			levelTxt.enabled = true;
		}

		xpBar.DisplayForMonsterXP(myMonster);

		StartCoroutine(ShowGauntlettMonsters(myMonster, enemyMonsters));

		Victory.SetActive(false);
		Defeat.SetActive(false);
		GauntlettComplete.SetActive(true);
	}

	private IEnumerator ShowGauntlettMonsters(Monster myMonster, List<Monster> enemyMonsters)
	{
		gauntlettContinueButton.gameObject.SetActive(false);

		foreach (Transform t in gauntlettDefeatedList)
		{
			Destroy(t.gameObject);
		}

		// The final enemy is taken off the passed list, so it gets no XP and is shown with -1
		// instead of a reward; the list stays shorter for the caller.
		Monster lastMonster = enemyMonsters[enemyMonsters.Count - 1];
		enemyMonsters.Remove(lastMonster);

		// XP grows by 15 per defeated enemy: with four enemies, the first three award 100, 115 and
		// 130, and the fourth is the one listed without XP.
		int xpReward = 100;
		GauntlettDefeatedSlot gds;
		foreach (Monster m in enemyMonsters)
		{
			gds = Instantiate(gauntlettDefeatedPrefab, gauntlettDefeatedList, false);
			gds.SetInfo(m, xpReward);
			// Waits for each XP bar animation to finish before adding the next slot, so the
			// rewards play one after another.
			yield return StartCoroutine(xpBar.IncreaseMonsterXP(myMonster, xpReward, statsText, monsterRenderer));
			xpReward += 15;
		}

		gds = Instantiate(gauntlettDefeatedPrefab, gauntlettDefeatedList, false);
		gds.SetInfo(lastMonster, -1);

		gauntlettContinueButton.gameObject.SetActive(true);

		// The enemy count is read after the removal above, so it counts only the enemies that
		// awarded XP.
		PluginInterface.GoogleAnalyticsInstance.LogEvent("Gauntlet Played", myMonster.Level + string.Empty,
			enemyMonsters.Count + string.Empty, 0);
	}

	public void SetTournamentMonsters(Monster myMonsterPrefab, Monster myMonster, Monster enemyMonster,
		Tournaments.Tournament tournament, int roundNumber)
	{
		// The prefab is kept because its name, energy and preview are used later by
		// DisplayInformation, RematchClicked and RefreshEnergyPressed.
		monster = myMonsterPrefab;
		if (monsterRenderer == null)
		{
			monsterRenderer = Instantiate(monsterRendererPrefab);
		}

		firstWin = false;

		this.tournament = tournament;
		this.roundNumber = roundNumber;

		// A monster at zero health counts as a loss; the reward area is replaced by the
		// try-gauntlet prompt.
		if (myMonster.CurrentHealth <= 0)
		{
			Victory.SetActive(false);
			Defeat.SetActive(true);
			GauntlettComplete.SetActive(false);

			AudioManager.Instance.PlaySound(loseSound);

			rewards.SetActive(false);
			tryGauntlett.SetActive(true);

			PluginInterface.GoogleAnalyticsInstance.LogEvent("Battle Lost", tournament.Name, roundNumber + string.Empty,
				0);
		}
		else
		{
			Victory.SetActive(true);
			Defeat.SetActive(false);
			GauntlettComplete.SetActive(false);

			AudioManager.Instance.PlaySound(winSound);

			// Only beating the furthest unlocked round counts as a first win: with Progress 2,
			// winning round 2 sets Progress to 3 and firstWin to true, while replaying round 1
			// changes nothing.
			if (tournament.Progress == roundNumber)
			{
				tournament.Progress++;
				firstWin = true;
			}

			rewards.SetActive(true);
			tryGauntlett.SetActive(false);
			
			PluginInterface.GoogleAnalyticsInstance.LogEvent("Battle Won", tournament.Name, roundNumber + string.Empty,
				0);
		}

		currentDisplayInfo = DisplayInformation(myMonster, myMonsterPrefab, firstWin);
		StartCoroutine(currentDisplayInfo);
		normalComplete.SetActive(true);
		gauntlettComplete.SetActive(false);
	}

	private IEnumerator DisplayInformation(Monster myMonster, Monster monsterPrefab, bool firstWin)
	{
		// Every reward slot and button is hidden first, so a re-run shows only what this battle
		// earns.
		skipDisplayInformation = false;
		coinReward = 0;
		continueButton.gameObject.SetActive(false);
		rematchButton.gameObject.SetActive(false);
		doubleCoins.SetActive(false);
		xpRewardSlot.SetActive(false);
		coinRewardSlot.SetActive(false);
		gemRewardSlot.SetActive(false);
		playerXpRewardSlot.SetActive(false);
		eggRewardSlot.SetActive(false);
		doubleCoinReward.SetActive(false);

		monsterRenderer.SetMonster(monsterPrefab);

		monsterName.text = monster.CharacterName;
		statsText.text = myMonster.GetFormattedStats();
		levelTxt.text = myMonster.Level.ToString("N0");
		nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");

		if (myMonster.Level >= myMonster.MaxLevel)
		{
			maxLevelTxt.enabled = true;
			nextLevelTxt.enabled = false;
			levelTxt.enabled = false;
		}
		else
		{
			maxLevelTxt.enabled = false;
			nextLevelTxt.enabled = true;
			levelTxt.enabled = true;
		}

		xpBar.DisplayForMonsterXP(myMonster);

		// One-second pause before rewards; SkipRewards ends it at once.
		float time = 0;
		while (time < 1 && !skipDisplayInformation)
		{
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		int xpReward = tournament.Rounds[roundNumber].XPReward;

		if (myMonster.CurrentHealth <= 0)
		{
			// Integer division halves XP on a loss, rounding down: 75 becomes 37.
			xpReward = xpReward / 2;
		}
		
		xpRewardText.text = "x" + xpReward.ToString("N0");
		StartCoroutine(xpBar.IncreaseMonsterXP(myMonster, xpReward, statsText, monsterRenderer));

		// The XP bar runs as its own coroutine; this loop only waits on its AddingXP flag, so
		// skipping moves on while the bar keeps animating.
		while (xpBar.AddingXP && !skipDisplayInformation)
		{
			yield return new WaitForEndOfFrame();
		}

		// The tutorial is marked complete before it is shown, so it appears once even if the
		// screen closes early. SkipRewards does not shorten it; it waits for DismissXPTutorial.
		if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.VICTORY))
		{
			TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.VICTORY);
			yield return StartCoroutine(ShowXPTutorial());
		}

		time = 0;
		while (time < 0.5 && !skipDisplayInformation)
		{
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// Coins, gems and player XP are paid only on a win.
		if (myMonster.CurrentHealth > 0)
		{
			coinReward = tournament.Rounds[roundNumber].CashReward;
			if (firstWin)
			{
				coinReward += tournament.Rounds[roundNumber].FirstCashReward;
			}

			if (coinReward != 0)
			{
				coinRewardText.text = "x" + coinReward.ToString("N0");
				coinRewardSlot.SetActive(true);
			}

			// Money is credited even when coinReward is 0; the slot is shown only for a nonzero
			// amount.
			SaveData.Money += coinReward;

			time = 0;
			while (time < 0.5 && !skipDisplayInformation)
			{
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			int gemReward = tournament.Rounds[roundNumber].GemReward;
			if (firstWin)
			{
				gemReward += tournament.Rounds[roundNumber].FirstGemReward;
			}

			if (gemReward != 0)
			{
				gemRewardText.text = "x" + gemReward.ToString("N0");
				gemRewardSlot.SetActive(true);
			}

			SaveData.Gems += gemReward;
			
			time = 0;
			while (time < 0.5 && !skipDisplayInformation)
			{
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			int playerXpReward = tournament.Rounds[roundNumber].PlayerXPReward;
			if (playerXpReward != 0)
			{
				playerXpRewardText.text = "x" + playerXpReward.ToString("N0");
				StartCoroutine(playerLevelBar.AddXP(playerXpReward));
			
				while (playerLevelBar.AddingXP && !skipDisplayInformation)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// firstWin can only be true after a win, so eggs are never given on a loss.
		if (tournament.Rounds[roundNumber].GivesEggFirstTime && firstWin)
		{
			SaveData.FreeEggs++;
			time = 0;
			while (time < 0.5 && !skipDisplayInformation)
			{
				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			eggRewardText.text = "x1";
			eggRewardSlot.SetActive(true);
		}

		// Ends with an interstitial ad when SaveData.ShowAds is set, waiting half a second before
		// the continue button can appear.
		if (!collectButton.gameObject.activeSelf)
		{
			if (SaveData.ShowAds)
			{
				MenuManager.Instance.ShowInterstitial();
				yield return new WaitForSeconds(0.5f);
			}

			// After a loss, continue stays hidden until the gauntlet is unlocked, leaving the
			// try-gauntlet prompt and rematch as the ways forward.
			if (!tryGauntlett.activeSelf || SaveData.UnlockedGauntlett)
			{
				continueButton.gameObject.SetActive(true);
			}
		}

		if (myMonster.CurrentHealth <= 0)
		{
			rematchButton.gameObject.SetActive(true);
		}

		// The double-coins offer appears after both wins and losses; on a loss coinReward is 0, so
		// it pays nothing.
		doubleCoins.SetActive(true);
	}

	void Awake()
	{
		// Registers for rewarded-video completion; only the "Double Coins" video is handled.
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
	}

	private void VideoWatched(string obj)
	{
		if (obj.Equals("Double Coins"))
		{
			// Pays coinReward once more and then doubles the field: with 50 coins the player gets
			// another 50, the text reads x50 and coinReward becomes 100.
			SaveData.Money += coinReward;
			doubleCoinRewardText.text = "x" + coinReward;
			coinReward = coinReward * 2;
			doubleCoins.SetActive(false);
			doubleCoinReward.SetActive(true);
		}
	}

	public void DoubleClick()
	{
		doubleCoins.SetActive(false);
		// The offer is hidden before the video plays; payment happens only if VideoWatched is
		// later called with this name.
		PluginInterface.UnityAdsInstance.ShowVideo("Double Coins", "rewardedVideo");
	}

	public void GauntlettCompleteContinue()
	{
		MenuManager.Instance.ShowMapScreen();
	}

	public void ReturnToTournamentInfoScreen()
	{
		// The complete screen appears only when this win advanced progress to the end: with 5
		// rounds, a first win on round 4 sets Progress to 5.
		if (firstWin && tournament.Progress >= tournament.Rounds.Length)
		{
			MenuManager.Instance.ShowTournamentCompleteScreen(tournament);
		}
		else
		{
			MenuManager.Instance.ShowTournamentInfoScreen(tournament);
		}
	}

	private IEnumerator ShowXPTutorial()
	{
		xpTutorial.SetActive(true);
		// Blocks DisplayInformation until DismissXPTutorial hides the tutorial object.
		while (xpTutorial.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public void DismissXPTutorial()
	{
		xpTutorial.SetActive(false);
	}

	public void RematchClicked()
	{
		// With too little energy, the refill panel opens instead of starting the battle.
		if (monster.EnergyRemaining >= tournament.Rounds[roundNumber].EnergyCost)
		{
			monster.ConsumeEnergy(tournament, roundNumber);
			StartCoroutine(MenuManager.Instance.ShowBattleScreen(tournament, roundNumber,
				monsterRenderer.MonsterPrefab));
		}
		else
		{
			RefreshEnergyPressed();
		}
	}

	public void TryGauntletPressed()
	{
		StartCoroutine(MenuManager.Instance.ShowBattleScreenGauntlett(monsterRenderer.MonsterPrefab));
		// Unlocking the gauntlet here lets the continue button appear after later losses.
		SaveData.UnlockedGauntlett = true;
	}

	public void RefreshEnergyPressed()
	{
		refillEnergyPanel.DisplayForMonster(monster);
	}

	public void SkipRewards()
	{
		// Shortens only the waits that check this flag; rewards are still paid in full.
		skipDisplayInformation = true;
	}
}
