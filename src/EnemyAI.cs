/*
 * Chooses and plays the enemy monster's action on each battle turn. CalculateMove first fires at
 * most one scripted item, then either plays a fixed tutorial move or picks one of four moves at
 * random. The random pick weights each move by its priority and drops moves on cooldown and
 * heal-only moves the monster does not yet need; the turn counter it advances drives the item
 * timing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
	public TutorialInfo.Tutorial WhichTutorial;
	public MoveInfo TutorialMove;

	public string Name = string.Empty;

	[Range(0, 1)] public float Move1Priority = 1;
	[Range(0, 1)] public float Move2Priority = 1;
	[Range(0, 1)] public float Move3Priority = 1;
	[Range(0, 1)] public float Move4Priority = 1;
	public float HealThreshold = 0.5f;

	public List<AIItem> AIItems = new List<AIItem>();

	/// <summary>
	/// Counts enemy turns from 1 and is incremented at the end of each CalculateMove; compared with
	/// AIItem.UseOnTurn.
	/// </summary>
	private int turn = 1;

	private IEnumerator UseItem(BattleScreen battleScreen, AIItem item)
	{
		yield return battleScreen.StartCoroutine(battleScreen.EnemyItemUse(item.EnemyItem));
		// Removing the item after use means each scripted item fires at most once per battle.
		AIItems.Remove(item);
	}

	public IEnumerator CalculateMove(BattleScreen battleScreen, Monster monster, Monster enemy)
	{
		for (int i = 0; i < AIItems.Count; i++)
		{
			// At most one item is used per turn. UseOnTurn -1 means no turn is set, so only the
			// health threshold can fire it.
			if (AIItems[i].UseOnTurn != -1 && AIItems[i].UseOnTurn <= turn)
			{
				yield return monster.StartCoroutine(UseItem(battleScreen, AIItems[i]));
				break;
			}
			else if (AIItems[i].UseWhenFirstBelowHealth > monster.HealthPerc)
			{
				yield return monster.StartCoroutine(UseItem(battleScreen, AIItems[i]));
				break;
			}
		}

		// Until the chosen tutorial is completed, the enemy always plays TutorialMove instead of a
		// weighted pick.
		if (TutorialInfo.Tutorial.NONE != WhichTutorial && !TutorialInfo.CompletedTutorial(WhichTutorial))
		{
			yield return monster.StartCoroutine(monster.PerformMove(enemy, TutorialMove));
		}
		else
		{
			float[] moveAvailable = new float[4];

			moveAvailable[0] = CalculateMoveProbability(monster, enemy, monster.Move1, Move1Priority);
			moveAvailable[1] = CalculateMoveProbability(monster, enemy, monster.Move2, Move2Priority);
			moveAvailable[2] = CalculateMoveProbability(monster, enemy, monster.Move3, Move3Priority);
			moveAvailable[3] = CalculateMoveProbability(monster, enemy, monster.Move4, Move4Priority);

			float total = moveAvailable[0] + moveAvailable[1] + moveAvailable[2] + moveAvailable[3];

			// Weighted pick: with weights 1, 1, 0, 1 the total is 3; a roll of 1.5 brings count to
			// 1 and then 2, leaving pos at 2, so pos - 1 is 1 and Move2 is played.
			float random = Random.Range(0, total);
			float count = 0;
			int pos = 0;
			while (pos < moveAvailable.Length && count < random)
			{
				count += moveAvailable[pos];
				pos++;
			}

			// If every weight is 0 the roll is 0, the loop never runs, pos - 1 is -1, and the
			// default case plays Move1.
			switch (pos - 1)
			{
				case 1:
					yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move2));
					break;
				case 2:
					yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move3));
					break;
				case 3:
					yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move4));
					break;
				default:
					yield return monster.StartCoroutine(monster.PerformMove(enemy, monster.Move1));
					break;
			}
		}

		yield return new WaitForEndOfFrame();
		turn++;
	}

	private float CalculateMoveProbability(Monster monster, Monster enemy, MoveInfo move, float movePriority)
	{
		// A move that heals without damage gets weight 0 while CurrentHealth is above
		// HealThreshold; otherwise any move with cooldown left gets 0.
		if (move.AttackDamage <= 0 && move.HealAmount > 0 && monster.CurrentHealth > HealThreshold)
		{
			return 0;
		}

		return move.CoolDownLeft <= 0 ? movePriority : 0;
	}

	public EnemyAI Clone()
	{
		EnemyAI enemyAI = new EnemyAI();

		enemyAI.Name = Name;
		enemyAI.Move1Priority = Move1Priority;
		enemyAI.Move2Priority = Move2Priority;
		enemyAI.Move3Priority = Move3Priority;
		enemyAI.Move4Priority = Move4Priority;
		enemyAI.HealThreshold = HealThreshold;
		enemyAI.WhichTutorial = WhichTutorial;
		enemyAI.TutorialMove = TutorialMove;

		foreach (AIItem item in AIItems)
		{
			enemyAI.AIItems.Add(item.Clone());
		}

		return enemyAI;
	}

	[System.Serializable]
	public class AIItem
	{
		public Item EnemyItem;
		[Range(0, 1)] public float UseWhenFirstBelowHealth;
		/// <summary>
		/// -1 means no scripted turn, leaving only the health threshold to trigger the item.
		/// </summary>
		public int UseOnTurn = -1;

		public AIItem Clone()
		{
			return new AIItem
			{
				EnemyItem = EnemyItem,
				UseOnTurn = UseOnTurn,
				UseWhenFirstBelowHealth = UseWhenFirstBelowHealth
			};
		}
	}
}
