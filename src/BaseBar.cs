/*
 * A navigation bar that sends monster, map and shop presses to MenuManager and disables the button
 * for whichever of those screens is currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBar : MonoBehaviour
{
    public Button monsterBtn;
    public Button mapBtn;
    public Button shopBtn;
    public Button backBtn;

    public void MonsterPressed()
    {
        MenuManager.Instance.ShowCharacterSelectScreen(null, 0);
    }

    public void MapPressed()
    {
        MenuManager.Instance.ShowMapScreen();
    }

    public void ShopPressed()
    {
        MenuManager.Instance.ShopShopScreen();
    }

    public void SetCurrentScreen(Menu menu)
    {
        // All three are re-enabled first, so only the current screen's button ends up disabled;
        // any other menu type leaves all three enabled.
        mapBtn.interactable = true;
        monsterBtn.interactable = true;
        shopBtn.interactable = true;

        if (menu is MapScreen)
        {
            mapBtn.interactable = false;
        }
        else if (menu is CharacterSelectScreen)
        {
            monsterBtn.interactable = false;
        }
        else if (menu is ShopScreen)
        {
            shopBtn.interactable = false;
        }
    }
}
