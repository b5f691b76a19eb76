/*
 * Hosts the hatch flow. Show opens the hatch screen directly when the player owns an egg or has
 * never hatched; otherwise it opens the egg choice panel. From that panel the two ShowHatch
 * methods switch to the hatch screen with normal or rare odds. The close button, and with it
 * BackPressed, only works after at least one hatch.
 */
using UnityEngine;

public class HatchPanel : MonoBehaviour
{
    [SerializeField]
    EggChoicePanel eggChoicePanel;
    [SerializeField]
    HatchMonsterScreen hatchMonsterScreen;
    [SerializeField]
    GameObject closeButton = null;

    internal void Show(bool forceFreeHatch)
    {
        eggChoicePanel.MyStart(this);
        if (SaveData.GoldenEggs > 0 || SaveData.FreeEggs > 0 || !SaveData.HatchedFirstMonster)
        {
            // Rare odds when a golden egg is owned; SetRare still falls back to normal odds if
            // free eggs remain.
            hatchMonsterScreen.SetRare(SaveData.GoldenEggs > 0);
            eggChoicePanel.gameObject.SetActive(false);
            hatchMonsterScreen.gameObject.SetActive(true);
            hatchMonsterScreen.Show(this);
        }
        else
        {
            eggChoicePanel.gameObject.SetActive(true);
            hatchMonsterScreen.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
        // Hidden until the first egg is hatched, and BackPressed does nothing while it is hidden.
        closeButton.SetActive(SaveData.EggsHatched > 0);
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Hatch Screen");
    }

    /// <summary>
    /// With checkRate false the rating prompt is skipped, as HatchMonsterScreen does when moving on
    /// to the info screen.
    /// </summary>
    public void Close(bool checkRate = true)
    {
        if (checkRate)
        {
            CheckToRate();
        }
        gameObject.SetActive(false);
    }

    public void CheckToRate()
    {
        if (SaveData.AskToRateNext)
        {
            MenuManager.Instance.AskToRate();
        }
    }

    internal void ShowHatchMonsterScreen()
    {
        hatchMonsterScreen.SetRare(false);
        eggChoicePanel.gameObject.SetActive(false);
        hatchMonsterScreen.gameObject.SetActive(true);
        hatchMonsterScreen.Show(this);
    }

    internal void ShowHatchRareMonsterScreen()
    {
        hatchMonsterScreen.SetRare(true);
        eggChoicePanel.gameObject.SetActive(false);
        hatchMonsterScreen.gameObject.SetActive(true);
        hatchMonsterScreen.Show(this);
    }

    internal void BackPressed()
    {
        if (closeButton.activeSelf)
        {
            Close();
        }
    }
}
