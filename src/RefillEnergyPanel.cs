/*
 * Offers to refill the energy of the monster set by DisplayForMonster, either for one gem or by
 * watching a rewarded video. The video route finishes through the event hooked in Awake, which
 * acts only for the "Refill Energy" placement that VideoPressed requests.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RefillEnergyPanel : MonoBehaviour
{

    const int RefillGemCost = 1;

    Monster monster;

    private void Awake()
    {
        PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
    }

    void VideoWatched(string obj)
    {
        if (obj.Equals("Refill Energy"))
        {
            monster.RefillEnergy();

            gameObject.SetActive(false);
        }
    }

    public void DisplayForMonster(Monster monster)
    {
        this.monster = monster;

        gameObject.SetActive(true);
    }


    public void GemPressed()
    {
        // Without enough gems the panel stays open and the purchase screen opens over it.
        if (SaveData.Gems >= RefillGemCost)
        {
            SaveData.Gems -= RefillGemCost;

            monster.RefillEnergy();

            gameObject.SetActive(false);
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }

    }

    public void VideoPressed()
	{
		PluginInterface.UnityAdsInstance.ShowVideo("Refill Energy", "rewardedVideo");
    }


	public void ClosePressed()
	{
		gameObject.SetActive (false);
	}
}
