/*
 * Pause menu. Abandoning goes to the tournament info screen when a tournament is set and to the
 * map otherwise, which SetForGauntlett forces. Either exit button saves the slider volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreen : MonoBehaviour
{
	private Tournaments.Tournament tournament;

	[SerializeField]
	private Slider volumeSlider;

	public void OnEnable()
	{
		volumeSlider.value = SaveData.Volume;
	}

	public void SetTournament(Tournaments.Tournament tournament)
	{
		this.tournament = tournament;
	}

	public void AbandonClick()
	{
		if (tournament == null)
		{
			SaveData.Volume = volumeSlider.value;
			//end battle prematurely
			MenuManager.Instance.ShowMapScreen();
		}
		else
		{
			SaveData.Volume = volumeSlider.value;
			MenuManager.Instance.ShowTournamentInfoScreen(tournament);
		}
	}

	public void CloseClick()
	{
		SaveData.Volume = volumeSlider.value;
		gameObject.SetActive(false);
	}

	internal void SetForGauntlett()
	{
		tournament = null;
	}

	public void VolumeChange(float s)
	{
		// Applies the volume live, reading the slider rather than the argument.
		AudioListener.volume = volumeSlider.value;
	}
}
