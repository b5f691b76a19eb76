/*
 * Edits volume, battle log lines and notifications. Slider values are loaded in MyEnable and
 * written to SaveData only in MyDisable, which MenuManager calls when leaving this screen. The
 * notification flag is saved at each toggle and read when the app pauses.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class SettingsScreen : Menu
{

	[SerializeField]
	Slider volumeSlider;

	[SerializeField]
	Slider battleLogSlider;

	[SerializeField]
	TextMeshProUGUI notificationButton;

	[SerializeField]
	TextMeshProUGUI versionNumber;

	public override void MyEnable()
	{
		volumeSlider.value = SaveData.Volume;
		battleLogSlider.value = SaveData.BattleLogLines;

		notificationButton.text = SaveData.Notifications ? "On" : "Off";

        PluginInterface.GoogleAnalyticsInstance.LogPageView("Settings Screen");

		versionNumber.text = "v" + Application.version;



    }

	public override void MyDisable()
	{
		SaveData.Volume = volumeSlider.value;
		// The slider holds a float, and the cast truncates it, so 4.7 becomes 4.
		SaveData.BattleLogLines = (int)battleLogSlider.value;
	}

	public override void BackPressed()
	{
		base.BackPressed();
		MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
	}

	public void PrivacyClicked()
	{
        Application.OpenURL("http://studio.example/privacy.php");
    }

    public void TOSClicked()
    {
        Application.OpenURL("http://studio.example/tos.php");
    }

    public void BattleLogChange(float s)
	{
		
	}

	public void VolumeChange(float s)
	{
		// Applies the volume at once so the change is heard; the saved value updates only on
		// leaving the screen.
		AudioListener.volume = volumeSlider.value;
	}

	public void NotificationToggle()
	{
		SaveData.Notifications = !SaveData.Notifications;
		notificationButton.text = SaveData.Notifications ? "On" : "Off";
	}

	public void OpenAchs()
	{
        PluginInterface.GameServicesInstance.ShowAchievements();
	}

	public void ContactUs()
    {

        PluginInterface.NativeInstance.OpenEmail("contact@studio.example", string.Empty, string.Empty);

        // The leading blank lines leave space for the user's message above the device model, app
        // version and OS lines.
        string infoText = "\n\n\n\n\n\n\nmodel:" + SystemInfo.deviceModel + "\n" +
                                                                                      "version:" + Application.version + "\n" +
                                                                                      "os:" + SystemInfo.operatingSystem;
        PluginInterface.NativeInstance.OpenEmail("support@studio.example", "What I think of SmashyBattles", infoText);
    }

}
