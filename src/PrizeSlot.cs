/*
 * Fills one prize row from a tournament. Each reward icon shows only when its amount is above
 * zero, but all three amount texts are set either way.
 */
using UnityEngine;
using TMPro;

public class PrizeSlot : MonoBehaviour {
	[SerializeField]
	GameObject egg;

	[SerializeField]
	GameObject coin;

	[SerializeField]
	GameObject gem;

	[SerializeField]
	TextMeshProUGUI eggText;

	[SerializeField]
	TextMeshProUGUI coinText;

	[SerializeField]
	TextMeshProUGUI gemText;

	public void SetTournament (Tournaments.Tournament tournament)
	{

		coin.SetActive (tournament.CoinReward > 0);
		egg.SetActive (tournament.EggReward > 0);
		gem.SetActive (tournament.GemReward > 0);

		coinText.text = tournament.CoinReward.ToString ("N0");
		eggText.text = tournament.EggReward.ToString ("N0");
		gemText.text = tournament.GemReward.ToString ("N0");
	}
}
