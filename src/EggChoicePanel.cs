/*
 * Offers three choices: browse the collection, hatch a normal egg for coins, or hatch a rare egg
 * for gems. MyStart must run first, since it stores the hatch panel and writes the costs as text
 * followed by TextMeshPro sprite tags. Each hatch button compares the balance with its cost and
 * opens either the hatch screen or the purchase screen.
 */
using TMPro;
using UnityEngine;

public class EggChoicePanel : MonoBehaviour
{
    public static int HATCH_COST = 500;
    public static int HATCH_RARE_COST = 10;

    [SerializeField] private TextMeshProUGUI hatchCostText;
    [SerializeField] private TextMeshProUGUI hatchRareText;

    HatchPanel hatchPanel;

    public void MyStart(HatchPanel hatchPanel)
    {
        this.hatchPanel = hatchPanel;
        hatchCostText.text = HATCH_COST.ToString("N0") + " <sprite=0>";
        hatchRareText.text = HATCH_RARE_COST.ToString("N0") + " <sprite=2>";
    }

    public void CollectionClick()
    {
        MenuManager.Instance.ShowCharacterSelectScreen(null, 0);
    }

    public void HatchClick()
    {
        // With >= an exact balance of 500 is enough; no money is taken here.
        if(SaveData.Money >= HATCH_COST)
        {
            hatchPanel.ShowHatchMonsterScreen();
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }

    public void HatchRareClick()
    {
        if (SaveData.Gems >= HATCH_RARE_COST)
        {
            hatchPanel.ShowHatchRareMonsterScreen();
        }
        else
        {
            MenuManager.Instance.ShowIAPScreen();
        }
    }
}
