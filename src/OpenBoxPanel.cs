/*
 * Presents a box reward in a panel. Each time the panel is enabled it creates a fresh reward
 * renderer from the prefab, and disabling the panel destroys it. OpenBox opens the box once and
 * reveals the close button, and a visible close button is also what lets back close the panel.
 */
using UnityEngine;
using TMPro;

public class OpenBoxPanel : MonoBehaviour {

    [SerializeField]
    TextMeshProUGUI topText;
    [SerializeField]
    LevelUpRewardRenderer levelUpRewardRendererPrefab;
    LevelUpRewardRenderer levelUpRewardRenderer;

    [SerializeField]
    GameObject closeButton;

    bool openedBox;


    public void OnEnable()
    {
        levelUpRewardRenderer = Instantiate<LevelUpRewardRenderer>(levelUpRewardRendererPrefab);
        closeButton.SetActive(false);
        openedBox = false;

        topText.text = levelUpRewardRenderer.topText;

    }

    void OnDisable()
    {
        if (levelUpRewardRenderer != null)
        {
            Destroy(levelUpRewardRenderer.gameObject);
        }
    }

    public void CloseClicked()
    {
        gameObject.SetActive(false);
    }

    public void OpenBox()
    {
        // openedBox stops repeated taps from opening the box again; OnEnable resets it.
        if (!openedBox)
        {
            levelUpRewardRenderer.OpenBox();
            closeButton.SetActive(true);
            openedBox = true;
            topText.text = levelUpRewardRenderer.topText;
        }
    }

    internal void BackPressed()
    {
        if (closeButton.activeSelf)
        {
            CloseClicked();
        }

    }
}
