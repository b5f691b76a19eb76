/*
 * Offers a normal and a large XP item for the monster given to SetMonster. Opening the panel shows
 * the owned counts and sets each button to USE, or to BUY with its cost shown. A click buys one
 * item when none is owned and it can be afforded, and opens the purchase screen otherwise. It then
 * starts the info screen's XP animation, consumes one item and closes the panel.
 */
using TMPro;
using UnityEngine;

public class XPUpPanel : MonoBehaviour {
    [SerializeField] private XPUpItem xpupItem;
    [SerializeField] private LargeXPUpItem largeXPUpItem;
    [SerializeField] private TextMeshProUGUI xpText;
    [SerializeField] private TextMeshProUGUI largeXPText;
    [SerializeField] private TextMeshProUGUI buyNormalText;
    [SerializeField] private TextMeshProUGUI buyLargeText;

    [SerializeField] private GameObject normalCost;
    [SerializeField] private GameObject largeCost;

    private Monster monster;
    private CharacterInfoScreen characterInfoScreen;


    void OnEnable() {
        xpText.text = xpupItem.AmountOwned.ToString("N0");
        largeXPText.text = largeXPUpItem.AmountOwned.ToString("N0");

        if (xpupItem.AmountOwned > 0) {
            buyNormalText.text = "USE";
            normalCost.SetActive(false);
        } else {
            buyNormalText.text = "BUY";
            normalCost.SetActive(true);
        }
        if (largeXPUpItem.AmountOwned > 0) {
            buyLargeText.text = "USE";
            largeCost.SetActive(false);
        } else {
            buyLargeText.text = "BUY";
            largeCost.SetActive(true);
        }
    }

    /// <summary>
    /// This has to run before either click, since both clicks use the stored info screen.
    /// </summary>
    public void SetMonster(Monster monster, CharacterInfoScreen characterInfoScreen) {
        this.characterInfoScreen = characterInfoScreen;
        this.monster = monster;
    }

    public void XPUpClicked() {

        // When none is owned and one can't be afforded, the IAP screen opens and this panel stays
        // open with nothing consumed.
        if (xpupItem.AmountOwned == 0) {
            if (xpupItem.CanAfford()) {
                xpupItem.Purchase1();
            } else {
                MenuManager.Instance.ShowIAPScreen();
                return;
            }
        }
        StartCoroutine(characterInfoScreen.StartXPUp(xpupItem));
        xpupItem.ConsumeOne();
        gameObject.SetActive(false);
    }

    public void LargeXPUpClicked() {

        // The large item follows the same buy-then-use path as the normal one.
        if (largeXPUpItem.AmountOwned == 0) {
            if (largeXPUpItem.CanAfford()) {
                largeXPUpItem.Purchase1();
            } else {
                MenuManager.Instance.ShowIAPScreen();
                return;
            }
        }

        Debug.Log("Stat large up");
        StartCoroutine(characterInfoScreen.StartXPUp(largeXPUpItem));
        largeXPUpItem.ConsumeOne();
        gameObject.SetActive(false);
    }

    public void CloseClick() {
        gameObject.SetActive(false);
    }

}
