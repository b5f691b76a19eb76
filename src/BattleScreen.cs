/*
 * Runs a turn-based battle between the player's monster and an enemy, either as one tournament
 * round or as an endless gauntlet of random foes. SetUpBattle or SetUpGauntlett builds the stage
 * and both monsters and wires them to the UI through LinkUIToMonsters, and MyEnable then plays the
 * intro. CurrentTurnPhase is the shared state: every assignment through it refreshes which buttons
 * can be pressed, and a move or rampage starts a turn only in a few phases. ExecuteTurn orders
 * PlayerTurn and EnemyTurn by speed, and each of them checks for fainting and moves the phase to
 * revive, battle over or a new gauntlet foe. ExecuteTurn then picks the next phase, including
 * tutorial steps stored through TutorialInfo. Revive choices, perk picks and EndBattle lead either
 * back to input or on to the end screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleScreen : Menu
{
	/// <summary>
	/// Created from a prefab for each battle; it provides the monster holders and the camera
	/// holder, and ClearBattle destroys it.
	/// </summary>
	private BattleStage battleStage;
	/// <summary>
	/// Hidden by CameraMoved while the camera is in a close-up on either monster.
	/// </summary>
	[SerializeField]
	private GameObject rootObject;
	/// <summary>
	/// The scene instance cloned from the chosen prefab; monsterPrefab keeps the prefab itself for
	/// the end screen.
	/// </summary>
	[SerializeField]
	private Monster myMonster;
	/// <summary>
	/// In the gauntlet this is replaced by a fresh instance for each new foe.
	/// </summary>
	[SerializeField]
	private Monster enemyMonster;
	public HealthBar MyHealthBar;
	public HealthBar EnemyHealthBar;
	[SerializeField]
	private StatusEffectManager statusEffecManagerPrefab;
	[SerializeField]
	private AttackEffectManager attackEffecManagerPrefab;
	[SerializeField]
	private RampageBar rampagebar;
	[SerializeField]
	private PauseScreen pauseScreen;

	/// <summary>
	/// Write this through CurrentTurnPhase and not directly, or the button states fall out of step
	/// with the phase.
	/// </summary>
	private BattleScreen.TurnPhase currentTurnPhase;

	/// <summary>
	/// The setter calls UpdateButtons on every assignment, even when the value is unchanged.
	/// </summary>
	public BattleScreen.TurnPhase CurrentTurnPhase
	{
		get
		{
			return this.currentTurnPhase;
		}
		set
		{
			this.currentTurnPhase = value;
			this.UpdateButtons();
		}
	}

	/// <summary>
	/// Subscribed once for the screen's lifetime; MoveInfoDisplayed uses it to advance the second
	/// move tutorial.
	/// </summary>
	private void Start()
	{
		this.moveInfoPanel.Displayed += this.MoveInfoDisplayed;
	}

	/// <summary>
	/// Resets every tutorial overlay and the hit and miss texts, then sets the Intro phase so all
	/// buttons stay locked until PlayBattleIntro opens input 2 seconds later. The intro is given
	/// whichever monsters the latest setup call created.
	/// </summary>
	public override void MyEnable()
	{
		base.MyEnable();
		PluginInterface.GoogleAnalyticsInstance.LogPageView("Battle Screen");
		this.firstMoveTutorial.SetActive(false);
		this.firstDamageTutorial.SetActive(false);
		this.secondMoveTutorial.SetActive(false);
		this.potionTutorial.SetActive(false);
		this.rampageTutorial.SetActive(false);
		this.CurrentTurnPhase = BattleScreen.TurnPhase.Intro;
		base.StartCoroutine(this.PlayBattleIntro());
		this.criticalHitText.gameObject.SetActive(false);
		this.missText.gameObject.SetActive(false);
		this.revivePanel.gameObject.SetActive(false);
		// The battle log is shown or hidden according to the saved setting.
		this.battleLog.gameObject.SetActive(SaveData.ShowBattleLog);
		this.battleIntro.PlayIntro(this.myMonster, this.enemyMonster);
		this.gauntlettPerkPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Destroys the stage and both monster instances. Only enemyMonster is set back to null, so a
	/// following SpawnNextGauntlettMonster neither destroys a foe nor counts one as beaten.
	/// </summary>
	public void ClearBattle()
	{
		if (this.battleStage != null)
		{
			UnityEngine.Object.Destroy(this.battleStage.gameObject);
		}
		if (this.myMonster != null)
		{
			UnityEngine.Object.Destroy(this.myMonster.gameObject);
		}
		if (this.enemyMonster != null)
		{
			UnityEngine.Object.Destroy(this.enemyMonster.gameObject);
			this.enemyMonster = null;
		}
	}

	/// <summary>
	/// Sets up a tournament round. roundNumber must be a valid index into tournament.Rounds.
	/// Because gauntlett is set to false, a fainted foe ends the battle, and EndBattle uses the
	/// tournament overload.
	/// </summary>
	public void SetUpBattle(Tournaments.Tournament tournament, int roundNumber, Monster monster)
	{
		this.pauseScreen.gameObject.SetActive(false);
		this.pauseScreen.SetTournament(tournament);
		this.monsterPrefab = monster;
		this.gauntlett = false;
		this.battleStage = UnityEngine.Object.Instantiate<BattleStage>(tournament.battleStagePrefab);
		this.battleStage.SetBattlePosition(tournament.BattlePosition);
		// Each battle has a new stage, so the handler is attached to that stage's own camera
		// holder.
		this.battleStage.GameCameraHolder.CameraMoved += this.CameraMoved;
		this.tournament = tournament;
		this.roundNumber = roundNumber;
		// Passing false keeps the holder's local placement instead of the prefab's world position,
		// so each monster sits at its holder.
		this.myMonster = UnityEngine.Object.Instantiate<Monster>(monster, this.battleStage.MyMonsterHolder.transform, false);
		this.enemyMonster = UnityEngine.Object.Instantiate<Monster>(tournament.Rounds[roundNumber].EnemyPrefab, this.battleStage.EnemyMonsterHolder.transform, false);
		this.enemyMonster.IsEnemy = true;
		this.enemyMonster.SetAIControlled(tournament.Rounds[roundNumber]);
		// Must run after both monsters exist, because it cross-links them.
		this.LinkUIToMonsters();
		if (BattleLog.Instance != null)
		{
			BattleLog.Instance.ClearLog();
			BattleLog.Instance.SetNextLine("Battle Commence");
		}
		this.revivePanel.ResetValues();
	}

	/// <summary>
	/// The four close-up camera positions hide the overlay UI; any other position shows it again.
	/// </summary>
	private void CameraMoved(GameCameraController.CameraPosition position)
	{
		Debug.Log("Camera Moved");
		if (position == GameCameraController.CameraPosition.ENEMY_MONSTER_CAMERA || position == GameCameraController.CameraPosition.PLAYER_MONSTER_CAMERA || position == GameCameraController.CameraPosition.ENEMY_MONSTER_FRONT || position == GameCameraController.CameraPosition.PLAYER_MONSTER_FRONT)
		{
			this.rootObject.SetActive(false);
		}
		else
		{
			this.rootObject.SetActive(true);
		}
	}

	/// <summary>
	/// Links both monsters to each other, to the stage, to the camera, to the effect managers and
	/// to the UI. Called once per tournament battle and once for each gauntlet foe.
	/// </summary>
	private void LinkUIToMonsters()
	{
		this.myMonster.SetCameraController(this.battleStage.GameCameraHolder);
		this.enemyMonster.SetCameraController(this.battleStage.GameCameraHolder);
		this.MyHealthBar.SetMonster(this.myMonster, this.enemyMonster);
		this.EnemyHealthBar.SetMonster(this.enemyMonster, this.myMonster);
		this.moveButton1.SetMove(this.myMonster.Move1);
		this.moveButton2.SetMove(this.myMonster.Move2);
		this.moveButton3.SetMove(this.myMonster.Move3);
		this.moveButton4.SetMove(this.myMonster.Move4);
		this.rampagebar.SetMonster(this.myMonster);
		// Clearing the delegates drops handlers from an earlier link. In the gauntlet this method
		// runs again for each new foe on the same player monster, so critical hits and misses are
		// not reported twice.
		this.myMonster.CriticalHitLanded = null;
		this.myMonster.CriticalHitLanded += this.CriticalHitLanded;
		// The enemy's delegates are not cleared, because each foe is a new instance that this
		// method links only once.
		this.enemyMonster.CriticalHitLanded += this.CriticalHitLanded;
		this.myMonster.MoveMissed = null;
		this.myMonster.MoveMissed += this.MoveMissed;
		this.enemyMonster.MoveMissed += this.MoveMissed;
		// Each monster gets the other as its target, so moves and the AI act on the right foe.
		this.myMonster.SetEnemy(this.enemyMonster);
		this.enemyMonster.SetEnemy(this.myMonster);
		this.myMonster.SetArena(this.battleStage);
		this.enemyMonster.SetArena(this.battleStage);
		this.itemPanel.SetUp(this.myMonster, this.enemyMonster, this);
		// Prepared here but kept hidden until ToggleItemPanel opens it.
		this.itemPanel.gameObject.SetActive(false);
		this.myMonster.SetStatusEffectController(this.statusEffecManagerPrefab);
		this.enemyMonster.SetStatusEffectController(this.statusEffecManagerPrefab);
		this.myMonster.SetAttackEffectController(this.attackEffecManagerPrefab);
		this.enemyMonster.SetAttackEffectController(this.attackEffecManagerPrefab);
		this.dismissedRevive = false;
	}

	/// <summary>
	/// The item is compared by reference with the shop's potion prefab, so only that exact asset
	/// completes the potion tutorial.
	/// </summary>
	public void UseItem(Item item)
	{
		base.StartCoroutine(this.ItemCoroutine(item));
		if (item == MenuManager.Instance.ItemShopScreen.PotionPrefab)
		{
			TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.POTION);
		}
	}

	/// <summary>
	/// Locks input with WaitForItem and waits for the item's action. It then uses up one item, logs
	/// the use, and plays each status effect one after another, first on the player and then on the
	/// enemy. Finally it returns to AwaitingInput. Using an item here does not start an enemy turn.
	/// </summary>
	private IEnumerator ItemCoroutine(Item item)
	{
		this.CurrentTurnPhase = BattleScreen.TurnPhase.WaitForItem;
		MenuManager.Instance.HideTop();
		this.itemPanel.gameObject.SetActive(false);
		yield return base.StartCoroutine(item.DoAction(this.myMonster, this.enemyMonster));
		item.ConsumeOne();
		BattleLog.Instance.SetNextLine(string.Concat(new string[]
		{
			"<color=#93c1f6>",
			this.myMonster.CharacterName,
			"<color=#f1eded> used <color=#37e5f5>",
			item.DisplayName
		}));
		if (item.EffectOnMe.Length > 0)
		{
			foreach (StatusEffectManager.StatusEffects effect in item.EffectOnMe)
			{
				yield return base.StartCoroutine(this.myMonster.StatusEffectmanager.PlayStatusEffect(effect, this.myMonster.monsterMaterial));
			}
		}
		if (item.EffectOnEnemy.Length > 0)
		{
			foreach (StatusEffectManager.StatusEffects effect2 in item.EffectOnEnemy)
			{
				yield return base.StartCoroutine(this.enemyMonster.StatusEffectmanager.PlayStatusEffect(effect2, this.enemyMonster.monsterMaterial));
			}
		}
		this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
		yield break;
	}

	/// <summary>
	/// Mirrors ItemCoroutine with the roles swapped, and returns an IEnumerator for the caller to
	/// run. It does not set the phase back, so WaitForItem stays until later turn code replaces it.
	/// </summary>
	public IEnumerator EnemyItemUse(Item item)
	{
		this.CurrentTurnPhase = BattleScreen.TurnPhase.WaitForItem;
		MenuManager.Instance.HideTop();
		this.itemPanel.gameObject.SetActive(false);
		yield return base.StartCoroutine(item.DoAction(this.enemyMonster, this.myMonster));
		BattleLog.Instance.SetNextLine(string.Concat(new string[]
		{
			"<color=#93c1f6>",
			this.enemyMonster.CharacterName,
			"<color=#f1eded> used <color=#37e5f5>",
			item.DisplayName
		}));
		if (item.EffectOnMe.Length > 0)
		{
			foreach (StatusEffectManager.StatusEffects effect in item.EffectOnMe)
			{
				// Here "EffectOnMe" applies to the enemy, because the enemy is the item's user.
				yield return base.StartCoroutine(this.enemyMonster.StatusEffectmanager.PlayStatusEffect(effect, this.enemyMonster.monsterMaterial));
			}
		}
		if (item.EffectOnEnemy.Length > 0)
		{
			foreach (StatusEffectManager.StatusEffects effect2 in item.EffectOnEnemy)
			{
				yield return base.StartCoroutine(this.myMonster.StatusEffectmanager.PlayStatusEffect(effect2, this.myMonster.monsterMaterial));
			}
		}
		yield break;
	}

	/// <summary>
	/// The tutorial phase is read before the toggle, so the panel learns whether it is opening for
	/// the potion tutorial. Opening the panel also shows the top bar and hides the potion overlay.
	/// </summary>
	public void ToggleItemPanel()
	{
		bool firstTutorial = this.CurrentTurnPhase == BattleScreen.TurnPhase.PotionTutorial;
		this.itemPanel.gameObject.SetActive(!this.itemPanel.gameObject.activeSelf);
		if (this.itemPanel.gameObject.activeSelf)
		{
			MenuManager.Instance.ShowTop();
			this.itemPanel.UpdateInfo(this.myMonster, this.enemyMonster, this, firstTutorial);
			this.potionTutorial.SetActive(false);
		}
		else
		{
			MenuManager.Instance.HideTop();
		}
	}

	/// <summary>
	/// Subscribed on both monsters, so a critical hit by either side is logged and shown.
	/// </summary>
	private void CriticalHitLanded()
	{
		BattleLog.Instance.SetNextLine("<color=#f39099>Critical hit!");
		base.StartCoroutine(this.ShowCriticalHit());
	}

	private void MoveMissed()
	{
		base.StartCoroutine(this.ShowMiss());
	}

	/// <summary>
	/// Shows the text at full opacity for 0.5 seconds, then fades it. time grows by deltaTime times
	/// 2 and is capped at 1, so at 60 fps each frame adds about 0.033 and the fade lasts about 30
	/// frames, or half a second.
	/// </summary>
	private IEnumerator ShowCriticalHit()
	{
		this.criticalHitText.gameObject.SetActive(true);
		this.criticalHitText.alpha = 1f;
		yield return new WaitForSeconds(0.5f);
		float time = 0f;
		while (time < 1f)
		{
			time += Time.deltaTime * 2f;
			if (time > 1f)
			{
				time = 1f;
			}
			this.criticalHitText.alpha = 1f - time;
			yield return new WaitForEndOfFrame();
		}
		this.criticalHitText.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Same timing as ShowCriticalHit, on the miss text.
	/// </summary>
	private IEnumerator ShowMiss()
	{
		this.missText.gameObject.SetActive(true);
		this.missText.alpha = 1f;
		yield return new WaitForSeconds(0.5f);
		float time = 0f;
		while (time < 1f)
		{
			time += Time.deltaTime * 2f;
			if (time > 1f)
			{
				time = 1f;
			}
			this.missText.alpha = 1f - time;
			yield return new WaitForEndOfFrame();
		}
		this.missText.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// A player who has not done the first move tutorial gets its overlay and a pulsing first move
	/// button. Otherwise input opens directly.
	/// </summary>
	private IEnumerator PlayBattleIntro()
	{
		yield return new WaitForSeconds(2f);
		if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_MOVE))
		{
			this.firstMoveTutorial.SetActive(true);
			this.moveButton1.gameObject.AddComponent<PulseButton>();
			this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingFirstMoveTutorial;
		}
		else
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
		}
		yield break;
	}

	/// <summary>
	/// Refreshes the debug stat texts every update; both monster fields must be set.
	/// </summary>
	public override void MyUpdate()
	{
		this.myMonsterStats.text = this.myMonster.GetFormattedStats();
		this.enemyMonsterStats.text = this.enemyMonster.GetFormattedStats();
	}

	/// <summary>
	/// AwaitingInput and AwaitingSecondMoveTutorial unlock the move buttons and allow items only
	/// once the potion tutorial is done. The first move tutorial allows only the basic attack.
	/// Every phase not listed, including Intro, MyAttack, EnemyAttack, RampageTutorial and the
	/// gauntlet phases, locks all buttons and the item button.
	/// </summary>
	private void UpdateButtons()
	{
		switch (this.CurrentTurnPhase)
		{
		case BattleScreen.TurnPhase.AwaitingInput:
			foreach (Button b in this.buttons)
			{
				b.interactable = true;
			}
			this.itemButton.interactable = TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION);
			break;
		case BattleScreen.TurnPhase.AwaitingFirstMoveTutorial:
			foreach (Button g in this.buttons)
			{
				g.interactable = false;
			}
			this.itemButton.interactable = false;
			this.basicAttackButton.interactable = true;
			break;
		case BattleScreen.TurnPhase.AwaitingSecondMoveTutorial:
			foreach (Button m in this.buttons)
			{
				m.interactable = true;
			}
			this.itemButton.interactable = TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION);
			break;
		// Only the item button is changed; the other buttons keep whatever state the previous
		// phase gave them.
		case BattleScreen.TurnPhase.PotionTutorial:
			this.itemButton.interactable = true;
			break;
		default:
			foreach (Button s in this.buttons)
			{
				s.interactable = false;
			}
			this.itemButton.interactable = false;
			break;
		}
	}

	/// <summary>
	/// The base back handling runs first, then the pause screen is toggled, so a second press
	/// closes it.
	/// </summary>
	public override void BackPressed()
	{
		Debug.Log("Pause Clicked");
		base.BackPressed();
		this.pauseScreen.gameObject.SetActive(!this.pauseScreen.gameObject.activeSelf);
	}

	/// <summary>
	/// The move coroutine returned by PerformMove is started only if PerformTurn accepts the
	/// current phase; otherwise it is dropped.
	/// </summary>
	public void TriggerUserMove(MoveInfo moveInfo)
	{
		this.PerformTurn(this.myMonster.PerformMove(this.enemyMonster, moveInfo), false);
	}

	/// <summary>
	/// Does nothing until the rampage bar is full (RampagePerc at least 1). A rampage always makes
	/// the player act first.
	/// </summary>
	public void TriggerRampage()
	{
		if (this.myMonster.RampagePerc >= 1f)
		{
			TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.RAMPAGE);
			this.rampageTutorial.SetActive(false);
			this.PerformTurn(this.myMonster.PerformRampage(this.enemyMonster), true);
		}
	}

	/// <summary>
	/// Accepts input only in AwaitingInput, the first move tutorial and the rampage tutorial.
	/// Setting MyAttack at once means taps made while a turn runs are ignored, so two turns cannot
	/// overlap.
	/// </summary>
	private void PerformTurn(IEnumerator playerMove, bool playerForcedFirst = false)
	{
		// The second move overlay is hidden on any move attempt, even one that is rejected.
		this.secondMoveTutorial.SetActive(false);
		if (this.CurrentTurnPhase == BattleScreen.TurnPhase.AwaitingInput || this.CurrentTurnPhase == BattleScreen.TurnPhase.AwaitingFirstMoveTutorial || this.CurrentTurnPhase == BattleScreen.TurnPhase.RampageTutorial)
		{
			if (this.CurrentTurnPhase == BattleScreen.TurnPhase.AwaitingFirstMoveTutorial)
			{
				TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.FIRST_MOVE);
				this.firstMoveTutorial.SetActive(false);
			}
			this.CurrentTurnPhase = BattleScreen.TurnPhase.MyAttack;
			base.StartCoroutine(this.ExecuteTurn(playerMove, playerForcedFirst));
		}
	}

	/// <summary>
	/// Opening the move info during the second move tutorial phase completes that tutorial and
	/// returns to normal input.
	/// </summary>
	private void MoveInfoDisplayed()
	{
		if (this.CurrentTurnPhase == BattleScreen.TurnPhase.AwaitingSecondMoveTutorial)
		{
			TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE);
			this.secondMoveTutorial.SetActive(false);
			this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
		}
	}

	/// <summary>
	/// Runs the player's move, sets EnemyAttack to lock input, and waits 1 second before checking
	/// health. The player's faint is checked first, so if both sides reach 0 the revive panel
	/// appears, and StartRevive deals with the fallen foe. In the gauntlet a beaten foe only sets
	/// GauntlettNewEnemy, and ExecuteTurn does the spawning.
	/// </summary>
	private IEnumerator PlayerTurn(IEnumerator playerMove)
	{
		yield return base.StartCoroutine(playerMove);
		this.CurrentTurnPhase = BattleScreen.TurnPhase.EnemyAttack;
		yield return new WaitForSeconds(1f);
		if (this.enemyMonster.CurrentHealth <= 0 || this.myMonster.CurrentHealth <= 0)
		{
			if (this.myMonster.CurrentHealth <= 0)
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.WaitOnRevive;
				this.revivePanel.gameObject.SetActive(true);
				BattleLog.Instance.SetNextLine("<color=#93c1f6>" + this.myMonster.CharacterName + "<color=#f1eded> fainted");
				yield break;
			}
			if (this.enemyMonster.CurrentHealth <= 0)
			{
				BattleLog.Instance.SetNextLine("<color=#93c1f6>" + this.enemyMonster.CharacterName + "<color=#f1eded> fainted");
				if (this.gauntlett)
				{
					this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettNewEnemy;
				}
				else
				{
					this.CurrentTurnPhase = BattleScreen.TurnPhase.BattleOver;
					base.StartCoroutine(this.EndBattle());
				}
				yield break;
			}
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// Passes this screen to the AI so the enemy's turn can call back into it. The faint checks
	/// match PlayerTurn, with the player checked first.
	/// </summary>
	private IEnumerator EnemyTurn()
	{
		yield return base.StartCoroutine(this.enemyMonster.PerformAITurn(this, this.myMonster));
		yield return new WaitForSeconds(1f);
		if (this.myMonster.CurrentHealth <= 0)
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.WaitOnRevive;
			this.revivePanel.gameObject.SetActive(true);
			BattleLog.Instance.SetNextLine("<color=#93c1f6>" + this.myMonster.CharacterName + "<color=#f1eded> fainted");
			yield break;
		}
		if (this.enemyMonster.CurrentHealth <= 0)
		{
			if (this.gauntlett)
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettNewEnemy;
			}
			else
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.BattleOver;
				base.StartCoroutine(this.EndBattle());
			}
			BattleLog.Instance.SetNextLine("<color=#93c1f6>" + this.enemyMonster.CharacterName + "<color=#f1eded> fainted");
			yield break;
		}
		yield break;
	}

	/// <summary>
	/// The player goes first when faster, on a coin flip when speeds are equal, or when forced by a
	/// rampage. For example, at speeds 10 and 10, Random.Range(0,1) at or below 0.5 puts the player
	/// first about half the time.
	/// </summary>
	private IEnumerator ExecuteTurn(IEnumerator playerMove, bool playerForcedFirst = false)
	{
		if (this.myMonster.Speed > this.enemyMonster.Speed || (this.myMonster.Speed == this.enemyMonster.Speed && UnityEngine.Random.Range(0f, 1f) <= 0.5f) || playerForcedFirst)
		{
			yield return base.StartCoroutine(this.PlayerTurn(playerMove));
			// A gauntlet foe beaten by the player's move is replaced at once, and that foe's turn
			// is skipped.
			if (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettNewEnemy)
			{
				Debug.Log("GGGGG NEW ENEMY START");
				this.SpawnNextGauntlettMonster();
			}
			else if (this.CurrentTurnPhase != BattleScreen.TurnPhase.WaitOnRevive && this.CurrentTurnPhase != BattleScreen.TurnPhase.BattleOver)
			{
				yield return base.StartCoroutine(this.EnemyTurn());
				// The first damage tutorial shows for 3 seconds after the enemy's first attack of
				// a new player.
				if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE))
				{
					yield return base.StartCoroutine(this.ShowDamageTutorial());
				}
				if (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettNewEnemy)
				{
					Debug.Log("GGGGG NEW ENEMY START 23");
					this.SpawnNextGauntlettMonster();
				}
			}
		}
		else if (this.CurrentTurnPhase != BattleScreen.TurnPhase.GauntlettNewEnemy)
		{
			yield return base.StartCoroutine(this.EnemyTurn());
			if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE))
			{
				yield return base.StartCoroutine(this.ShowDamageTutorial());
			}
			if (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettNewEnemy)
			{
				this.SpawnNextGauntlettMonster();
			}
			else if (this.CurrentTurnPhase != BattleScreen.TurnPhase.WaitOnRevive && this.CurrentTurnPhase != BattleScreen.TurnPhase.BattleOver)
			{
				yield return base.StartCoroutine(this.PlayerTurn(playerMove));
				if (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettNewEnemy)
				{
					this.SpawnNextGauntlettMonster();
				}
			}
		}
		// After any gauntlet spawn, a perk must be picked. This coroutine waits frame by frame
		// until TriggerPerk changes the phase.
		if (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettNewEnemy)
		{
			Debug.Log("GGGGG PICK PERK");
			this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettPerkPick;
			this.ShowGauntlettPerkPick();
			while (this.CurrentTurnPhase == BattleScreen.TurnPhase.GauntlettPerkPick)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// A new player whose monster is down to 5 health or less gets a free potion and the potion
		// tutorial. This takes the place of the normal return to input. A fainted monster waits on
		// the revive panel instead.
		if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION) && this.myMonster.CurrentHealth <= 5 && this.CurrentTurnPhase != BattleScreen.TurnPhase.WaitOnRevive)
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.PotionTutorial;
			MenuManager.Instance.ItemShopScreen.GiveFreePotion();
			this.potionTutorial.SetActive(true);
			this.itemButton.gameObject.AddComponent<PulseButton>();
		}
		else if (this.CurrentTurnPhase != BattleScreen.TurnPhase.BattleOver && this.CurrentTurnPhase != BattleScreen.TurnPhase.WaitOnRevive)
		{
			// The first completed turn of a new player shows the second move overlay and marks
			// that tutorial done at once, leaving input open.
			if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE))
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
				TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE);
				this.secondMoveTutorial.SetActive(true);
			}
			else if (this.myMonster.RampagePerc >= 1f && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.RAMPAGE))
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.RampageTutorial;
				this.rampageTutorial.SetActive(true);
			}
			else
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
			}
		}
		yield break;
	}

	/// <summary>
	/// Marks the first damage tutorial done only after its 3-second display has finished.
	/// </summary>
	private IEnumerator ShowDamageTutorial()
	{
		this.firstDamageTutorial.SetActive(true);
		yield return new WaitForSeconds(3f);
		this.firstDamageTutorial.SetActive(false);
		TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE);
		yield break;
	}

	/// <summary>
	/// Waits 1 second, then opens the end screen. The gauntlet version gets the list of every foe
	/// prefab spawned in the run, including the last one. The tournament version gets the enemy
	/// instance, the tournament and the round.
	/// </summary>
	private IEnumerator EndBattle()
	{
		yield return new WaitForSeconds(1f);
		if (this.gauntlett)
		{
			Debug.Log("GAUNTLETT END");
			Debug.Log("Monster prefab = " + this.monsterPrefab);
			Debug.Log("myMonster = " + this.myMonster);
			Debug.Log("enemies = " + this.enemies);
			MenuManager.Instance.ShowEndBattleScreen(this.monsterPrefab, this.myMonster, this.enemies);
		}
		else
		{
			MenuManager.Instance.ShowEndBattleScreen(this.monsterPrefab, this.myMonster, this.enemyMonster, this.tournament, this.roundNumber);
		}
		yield break;
	}

	/// <summary>
	/// Hides the revive panel and switches the music back to the battle track while the revive
	/// plays.
	/// </summary>
	public void ReviveMe(Item reviveItem)
	{
		this.revivePanel.gameObject.SetActive(false);
		base.StartCoroutine(this.StartRevive(reviveItem));
		BGMManager.Instance.SwitchBGM(BGMManager.BGM.BATTLE);
	}

	/// <summary>
	/// With no item the monster is revived through Revive(0.5f). An item's action is started
	/// without being waited on, so only the fixed 1-second wait comes before the phase changes.
	/// </summary>
	private IEnumerator StartRevive(Item reviveItem)
	{
		if (reviveItem != null)
		{
			base.StartCoroutine(reviveItem.DoAction(this.myMonster, this.enemyMonster));
			reviveItem.ConsumeOne();
		}
		else
		{
			this.myMonster.Revive(0.5f);
		}
		yield return new WaitForSeconds(1f);
		// An enemy already at 0 health when the player revives means the foe fell in the same
		// turn, so it moves on instead of giving the player another turn: in the gauntlet the next
		// foe comes in and a perk is picked, as after any beaten foe.
		if (this.enemyMonster.CurrentHealth <= 0)
		{
			if (this.gauntlett)
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettNewEnemy;
				this.SpawnNextGauntlettMonster();
				// Here the perk pick is shown without a waiting loop; TriggerPerk then sets the
				// phase back to input.
				this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettPerkPick;
				this.ShowGauntlettPerkPick();
			}
			else
			{
				this.CurrentTurnPhase = BattleScreen.TurnPhase.BattleOver;
				BattleLog.Instance.SetNextLine("<color=#93c1f6>" + this.enemyMonster.CharacterName + "<color=#f1eded> fainted");
				base.StartCoroutine(this.EndBattle());
			}
		}
		else
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
		}
		yield break;
	}

	/// <summary>
	/// Declining the revive ends the run. Both end phases lock all buttons, and EndBattle chooses
	/// the end screen from the gauntlett flag.
	/// </summary>
	public void DontReviveMe()
	{
		if (this.gauntlett)
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.GauntlettOver;
		}
		else
		{
			this.CurrentTurnPhase = BattleScreen.TurnPhase.BattleOver;
		}
		this.revivePanel.gameObject.SetActive(false);
		base.StartCoroutine(this.EndBattle());
	}

	/// <summary>
	/// Unlike BackPressed, this only ever opens the pause screen.
	/// </summary>
	public void PauseClicked()
	{
		this.pauseScreen.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns three different perks. All enum values are copied into a list, and each draw takes a
	/// random index and removes it. With the 11 current values, the draws pick from 11, then 10,
	/// then 9. The enum needs at least three values.
	/// </summary>
	public BattleScreen.GauntlettPerk[] GetNextPerks()
	{
		List<BattleScreen.GauntlettPerk> list = new List<BattleScreen.GauntlettPerk>();
		foreach (object obj in Enum.GetValues(typeof(BattleScreen.GauntlettPerk)))
		{
			BattleScreen.GauntlettPerk item = (BattleScreen.GauntlettPerk)obj;
			list.Add(item);
		}
		BattleScreen.GauntlettPerk[] array = new BattleScreen.GauntlettPerk[3];
		for (int i = 0; i < array.Length; i++)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			array[i] = list[index];
			list.RemoveAt(index);
		}
		return array;
	}

	/// <summary>
	/// Sets up a gauntlet run: it records achievement progress, places a random stage, clears the
	/// foe list, starts at level 1, and spawns and links the first foe. The gauntlet info panel is
	/// shown only on the first run, through the saved flag.
	/// </summary>
	internal void SetUpGauntlett(Monster monster)
	{
		AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.PlayGauntlet, 1f);
		this.pauseScreen.SetForGauntlett();
		this.pauseScreen.gameObject.SetActive(false);
		this.gauntlett = true;
		this.battleStage = UnityEngine.Object.Instantiate<BattleStage>(this.gauntlettStagePrefab);
		this.battleStage.SetRandomBattlePosition();
		this.battleStage.GameCameraHolder.CameraMoved += this.CameraMoved;
		// Cleared so that the end screen lists only this run's foes.
		this.enemies.Clear();
		this.gauntlettLevel = 1;
		this.monsterPrefab = monster;
		this.myMonster = UnityEngine.Object.Instantiate<Monster>(monster, this.battleStage.MyMonsterHolder.transform, false);
		this.SpawnNextGauntlettMonster();
		this.revivePanel.ResetValues();
		this.battleLog.ClearLog();
		this.battleLog.SetNextLine("Battle Commence");
		if (!SaveData.ShowGauntlettFirst)
		{
			SaveData.ShowGauntlettFirst = true;
			this.gauntletInfo.SetActive(true);
		}
	}

	/// <summary>
	/// Destroys the current foe before spawning the next, counting it as beaten, records the new
	/// one's prefab for the end screen, and relinks the UI and events to the new foe.
	/// </summary>
	private void SpawnNextGauntlettMonster()
	{
		if (this.enemyMonster != null)
		{
			UnityEngine.Object.Destroy(this.enemyMonster.gameObject);
			AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.BeatGautletMonster, 1f);
		}
		// The level picks both the foe prefab and its AI, then goes up by one: the first foe uses
		// level 1 and the second uses level 2.
		Monster randomGauntlettMonster = MonsterPrefabs.Instance.GetRandomGauntlettMonster(this.gauntlettLevel);
		this.enemies.Add(randomGauntlettMonster);
		this.enemyMonster = UnityEngine.Object.Instantiate<Monster>(randomGauntlettMonster, this.battleStage.EnemyMonsterHolder.transform, false);
		this.enemyMonster.IsEnemy = true;
		this.enemyMonster.SetAIControlled(this.gauntlettLevel);
		this.LinkUIToMonsters();
		this.gauntlettLevel++;
	}

	private void ShowGauntlettPerkPick()
	{
		this.gauntlettPerkPanel.gameObject.SetActive(true);
		this.gauntlettPerkPanel.SetPerks(this.GetNextPerks());
	}

	/// <summary>
	/// Applies the chosen perk, then returns to input, which also ends ExecuteTurn's waiting loop.
	/// Status effect perks run as coroutines that are not waited on. RESET_COOLDOWNS clears all
	/// four move cooldowns.
	/// </summary>
	public void TriggerPerk(BattleScreen.GauntlettPerk perk)
	{
		switch (perk)
		{
		case BattleScreen.GauntlettPerk.HEAL_50:
			this.myMonster.Heal(50);
			break;
		case BattleScreen.GauntlettPerk.HEAL_100:
			this.myMonster.Heal(100);
			break;
		case BattleScreen.GauntlettPerk.HEAL_200:
			this.myMonster.Heal(200);
			break;
		case BattleScreen.GauntlettPerk.MY_DEFENCE_UP:
			base.StartCoroutine(this.myMonster.AddStatusEffect(this.statusEffectDefenceUp));
			break;
		case BattleScreen.GauntlettPerk.ENEMY_DEFENCE_DOWN:
			base.StartCoroutine(this.enemyMonster.AddStatusEffect(this.statusEffectDefenceDown));
			break;
		case BattleScreen.GauntlettPerk.MY_ATTACK_UP:
			base.StartCoroutine(this.myMonster.AddStatusEffect(this.statusEffectAttackUp));
			break;
		case BattleScreen.GauntlettPerk.ENEMY_ATTACK_DOWN:
			base.StartCoroutine(this.enemyMonster.AddStatusEffect(this.statusEffectAttackDown));
			break;
		case BattleScreen.GauntlettPerk.MY_SPEED_UP:
			base.StartCoroutine(this.myMonster.AddStatusEffect(this.statusEffectSpeedUp));
			break;
		case BattleScreen.GauntlettPerk.ENEMY_SPEED_DOWN:
			base.StartCoroutine(this.enemyMonster.AddStatusEffect(this.statusEffectSpeedDown));
			break;
		case BattleScreen.GauntlettPerk.RESET_COOLDOWNS:
			this.myMonster.Move1.CoolDownLeft = 0;
			this.myMonster.Move2.CoolDownLeft = 0;
			this.myMonster.Move3.CoolDownLeft = 0;
			this.myMonster.Move4.CoolDownLeft = 0;
			break;
		case BattleScreen.GauntlettPerk.FILL_RAMPAGE:
			this.myMonster.FillRampage(1);
			break;
		}
		this.CurrentTurnPhase = BattleScreen.TurnPhase.AwaitingInput;
		this.gauntlettPerkPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// GetNextPerks offers every value, so a new value needs a case in TriggerPerk; without one,
	/// choosing it only returns to input.
	/// </summary>
	public enum GauntlettPerk
	{
		HEAL_50,
		HEAL_100,
		HEAL_200,
		MY_DEFENCE_UP,
		ENEMY_DEFENCE_DOWN,
		MY_ATTACK_UP,
		ENEMY_ATTACK_DOWN,
		MY_SPEED_UP,
		ENEMY_SPEED_DOWN,
		RESET_COOLDOWNS,
		FILL_RAMPAGE
	}

	/// <summary>
	/// UpdateButtons uses these values to decide which buttons can be pressed.
	/// </summary>
	public enum TurnPhase
	{
		Intro,
		AwaitingFirstMoveTutorial,
		AwaitingSecondMoveTutorial,
		AwaitingInput,
		RampageTutorial,
		MyAttack,
		EnemyAttack,
		BattleOver,
		WaitOnRevive,
		WaitForItem,
		PotionTutorial,
		GauntlettNewEnemy,
		GauntlettOver,
		GauntlettPerkPick
	}

	/// <summary>
	/// Enabled or disabled as a group by UpdateButtons; the item button and the basic attack button
	/// are handled on their own.
	/// </summary>
	[SerializeField]
	private Button[] buttons;

	[SerializeField]
	private MoveButton moveButton1;

	[SerializeField]
	private MoveButton moveButton2;

	[SerializeField]
	private MoveButton moveButton3;

	[SerializeField]
	private MoveButton moveButton4;

	[SerializeField]
	private Button itemButton;

	[SerializeField]
	private Button secondMoveButton;

	/// <summary>
	/// Set only by SetUpBattle and used by EndBattle for tournament results.
	/// </summary>
	private Tournaments.Tournament tournament;

	private int roundNumber;

	[SerializeField]
	private CanvasGroup criticalHitText;

	[SerializeField]
	private CanvasGroup missText;

	[SerializeField]
	private ItemPanel itemPanel;

	[SerializeField]
	private RevivePanel revivePanel;

	[SerializeField]
	private BattleLog battleLog;

	private bool dismissedRevive;

	[SerializeField]
	private BattleIntro battleIntro;

	[SerializeField]
	[Header("First Move Tutorial")]
	private GameObject firstMoveTutorial;

	[SerializeField]
	private Button basicAttackButton;

	[SerializeField]
	[Header("First Damage Tutorial")]
	private GameObject firstDamageTutorial;

	[SerializeField]
	[Header("Second Move Tutorial")]
	private GameObject secondMoveTutorial;

	[SerializeField]
	private MoveInfoPanel moveInfoPanel;

	[SerializeField]
	[Header("Potion Tutorial")]
	private GameObject potionTutorial;

	[SerializeField]
	[Header("Potion Tutorial")]
	private GameObject rampageTutorial;

	[SerializeField]
	[Header("Debug Info")]
	private TextMeshProUGUI myMonsterStats;

	[SerializeField]
	private TextMeshProUGUI enemyMonsterStats;

	/// <summary>
	/// The prefab asset, as opposed to the myMonster instance; both are passed to the end screen.
	/// </summary>
	private Monster monsterPrefab;

	[Header("Gauntlett")]
	[SerializeField]
	private BattleStage gauntlettStagePrefab;

	[SerializeField]
	private GauntlettPerkPanel gauntlettPerkPanel;

	[SerializeField]
	private GameObject gauntletInfo;

	/// <summary>
	/// Chooses between gauntlet handling and tournament handling for beaten foes, revives and the
	/// end screen.
	/// </summary>
	private bool gauntlett;

	/// <summary>
	/// Status effects applied by the matching perks in TriggerPerk.
	/// </summary>
	[SerializeField]
	private StatusEffect statusEffectSpeedUp;

	[SerializeField]
	private StatusEffect statusEffectDefenceUp;

	[SerializeField]
	private StatusEffect statusEffectAttackUp;

	[SerializeField]
	private StatusEffect statusEffectSpeedDown;

	[SerializeField]
	private StatusEffect statusEffectDefenceDown;

	[SerializeField]
	private StatusEffect statusEffectAttackDown;

	/// <summary>
	/// Prefabs of every foe spawned during the current gauntlet run, in order.
	/// </summary>
	private List<Monster> enemies = new List<Monster>();

	/// <summary>
	/// Level given to the next gauntlet foe; reset to 1 by SetUpGauntlett.
	/// </summary>
	private int gauntlettLevel = 1;
}
