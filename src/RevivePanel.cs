/*
 * Runs the revive offer. Opening the panel sets the button labels and starts a countdown. Running
 * out of time or declining calls DontReviveMe, while a stored or bought revive item, or a watched
 * ad, calls ReviveMe. Ad events come from the shared ads plugin, subscribed once in Awake.
 * usedVideo and usedBasicRevive hide their buttons after use until ResetValues clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class RevivePanel : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI reviveCountText;

    [SerializeField]
    private TextMeshProUGUI fullReviveCountText;

    [SerializeField]
	private Item reviveItem;

	[SerializeField]
	private Item fullReviveItem;

	[SerializeField]
	private BattleScreen battleScreen;

	[SerializeField]
	private Button reviveButton;

    [SerializeField]
    private Button fullReviveButton;

    [SerializeField]
	private Button videoButton;

	[SerializeField]
	private Material timerMaterial;

	private IEnumerator countdown;

	private bool usedVideo = false;

    private bool usedBasicRevive = false;

    [SerializeField]
    private TextMeshProUGUI reviveText;

    [SerializeField]
    private TextMeshProUGUI fullReviveText;

	private bool pressed = false;

	private void Awake()
	{
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
		PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideoAvailable;
	}

	/// <summary>
	/// If no ad is available, a fresh countdown starts, because VideoClicked stopped the old one.
	/// It is kept, so a later VideoClicked stops it too.
	/// </summary>
	private void NoVideoAvailable(string obj)
	{
		countdown = Countdown();
		StartCoroutine(countdown);
	}

	private void VideoWatched(string obj)
	{
		// Only the ad shown with the Revive placement revives, and it passes no item.
		if (obj.Equals("Revive"))
		{
			usedVideo = true;
			battleScreen.ReviveMe(null);
		}
	}

	public void ResetValues()
	{
		usedVideo = false;
		usedBasicRevive = false;
	}

	private void OnEnable()
	{
		pressed = false;
		countdown = Countdown();
		StopCoroutine(countdown);
		reviveCountText.text = reviveItem.AmountOwned.ToString("N0");
        fullReviveCountText.text = fullReviveItem.AmountOwned.ToString("N0");
		// With none owned, the label shows the price with a currency sprite instead of USE.
		if (reviveItem.AmountOwned > 0)
		{
			reviveText.text = "USE";
		}
		else
		{
			reviveText.text = reviveItem.Cost.ToString("N0") + " <sprite=0>";
		}
        if (fullReviveItem.AmountOwned > 0)
        {
            fullReviveText.text = "USE";
        }
        else
        {
            fullReviveText.text = fullReviveItem.Cost.ToString("N0") + " <sprite=2>";
        }
        reviveButton.gameObject.SetActive(!usedBasicRevive);
        videoButton.gameObject.SetActive(!usedVideo);
		BGMManager.Instance.SwitchBGM(BGMManager.BGM.REVIVE);
		StartCoroutine(countdown);
	}

	private IEnumerator Countdown()
	{
		// 2551443.8 / 250000 gives about 10.2 seconds for the whole timer.
		float lunarMonthInSeconds = 2551443.8f;
		float reviveDuration = lunarMonthInSeconds / 250000f;
		Debug.Log("reviveDuration = " + reviveDuration);
		float t = 0f;
		while (t < 1f)
		{
			// The timer holds still while the purchase screen is open, so time spent there doesn't
			// count.
			if (!MenuManager.Instance.IsIAPScreenShowing())
			{
				t += (Time.deltaTime / reviveDuration);
				if (pressed)
				{
					// Holding adds 1.5 times more on top, so time runs 2.5 times as fast: about
					// 4.1 s instead of 10.2.
					t += (Time.deltaTime / reviveDuration * 1.5f);
				}
				if (t > 1f)
				{
					t = 1f;
				}
			}
			// The material's _Cutoff receives the progress from 0 to 1.
			timerMaterial.SetFloat("_Cutoff", t);
			yield return new WaitForEndOfFrame();
		}
		battleScreen.DontReviveMe();
	}

	public void Press()
	{
		pressed = true;
	}

	public void Release()
	{
		pressed = false;
	}

	public void NoThanksClicked()
	{
		battleScreen.DontReviveMe();
	}

	public void ReviveClicked()
	{
        Debug.Log("REVIVES clciked");
		// Uses an owned item first, otherwise buys one if affordable, otherwise opens the purchase
		// screen, where the countdown pauses.
		if (reviveItem.AmountOwned > 0)
		{
			battleScreen.ReviveMe(reviveItem);
			usedBasicRevive = true;
		}
		else if (reviveItem.CanAfford())
		{
			reviveItem.Purchase1();
            Debug.Log("REVIVES");
			battleScreen.ReviveMe(reviveItem);
            usedBasicRevive = true;
        }
		else
		{
			MenuManager.Instance.ShowIAPScreen();
		}
	}

    public void FullReviveClicked()
    {
        if (fullReviveItem.AmountOwned > 0)
        {
            battleScreen.ReviveMe(fullReviveItem);
        }
        else if (fullReviveItem.CanAfford())
        {
            fullReviveItem.Purchase1();
            battleScreen.ReviveMe(fullReviveItem);
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }

    public void VideoClicked()
	{
		// Stops the countdown so it can't expire while the ad plays.
		StopCoroutine(countdown);
		//play ad
		PluginInterface.UnityAdsInstance.ShowVideo("Revive", "revive");
	}

}
