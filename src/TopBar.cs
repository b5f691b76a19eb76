/*
 * A header bar that redraws the coin and gem counts every frame and shows the player level. It
 * also opens the IAP screen from both currency buttons and lets other code enable or disable its
 * back button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopBar : MonoBehaviour
{
    [Header("Energy")]
    [SerializeField] TextMeshProUGUI energyText = null;

    [Header("Coins")]
    [SerializeField] TextMeshProUGUI coinText = null;
    [Header("Gems")]
    [SerializeField] TextMeshProUGUI gemText = null;

    [SerializeField] EnergyRefiller energyRefiller = null;

    [Header("Back button")]
    [SerializeField] Button backButton = null;

    [SerializeField] TextMeshProUGUI playerLevelText = null;

    // Update is called once per frame
    void Update()
    {
        // N0 adds group separators with no decimals, for example 12345 becomes "12,345" in an
        // English culture.
        coinText.text = SaveData.Money.ToString("N0");
        gemText.text = SaveData.Gems.ToString("N0");
    }

    private void OnEnable()
    {
        // Also serves as the PlayerLevelChanged handler, so the label is refreshed on each level
        // change as well as on enable.
        playerLevelText.text = "LV" + SaveData.PlayerLevel ;
    }

    void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling
        // a destroyed bar.
        SaveData.PlayerLevelChanged += OnEnable;
    }

    private void OnDestroy()
    {
        SaveData.PlayerLevelChanged -= OnEnable;
    }

    public void MoreCoinsPress()
    {
        MenuManager.Instance.ShowIAPScreen();
    }

    public void MoreGemsPressed()
    {
        MenuManager.Instance.ShowIAPScreen();
    }

    internal void EnableBackButton(bool canPressBack)
    {
        backButton.interactable = canPressBack;
    }
}
