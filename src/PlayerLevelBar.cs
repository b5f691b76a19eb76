/*
 * Shows the player's XP progress as a bar whose x scale is PlayerXP divided by NextLevelXP, and
 * animates it when XP is added. AddXP is a coroutine that writes the new XP through SaveData,
 * which may raise PlayerLevel. It fills the bar once for each level gained and shows the claim
 * controls. ClaimClicked opens the box screen and empties the bar.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelBar : MonoBehaviour
{
    [SerializeField] RectTransform leftXPBar = null;
    [SerializeField] Button claimButton = null;
    [SerializeField] Button claimButton2 = null;
    [SerializeField] Button continueButton = null;
    [SerializeField] GameObject claimWarning = null;
    public bool AddingXP = false;

    private void OnEnable()
    {
        // NextLevelXP never returns 0, so this division is always defined.
        float scale = (float)SaveData.PlayerXP / SaveData.NextLevelXP;
        leftXPBar.localScale = new Vector3(scale, 1, 1);
        claimWarning.SetActive(false);
        claimButton2.gameObject.SetActive(false);
    }

    public IEnumerator AddXP(int amount)
    {
        AddingXP = true;
        claimButton.interactable = false;
        // The bar is snapped to the XP held before the addition, so the animation starts from
        // there.
        float targetScale = (float)SaveData.PlayerXP / SaveData.NextLevelXP;
        leftXPBar.localScale = new Vector3(targetScale, 1, 1);

        RectTransform scaleBar = leftXPBar;
        int preLevel = SaveData.PlayerLevel;

        // The PlayerXP setter may raise PlayerLevel several times, so the level gap drives the
        // loop below.
        SaveData.PlayerXP += amount;

        while (preLevel < SaveData.PlayerLevel)
        {
            // Grows by two bar widths per second, so an empty bar fills in about half a second.
            leftXPBar.localScale += new Vector3(Time.deltaTime * 2, 0, 0);

            if (leftXPBar.localScale.x >= 1)
            {
                preLevel++;
                // After the first level the scale stays at 1, so each further level gained is
                // counted on the following frame.
                leftXPBar.localScale = new Vector3(1,1,1);
                claimButton.interactable = true;
                claimWarning.SetActive(true);
                claimButton2.gameObject.SetActive(true);
                continueButton.gameObject.SetActive(false);
            }

            yield return new WaitForEndOfFrame();
        }

        // If a level was gained, the bar already sits at 1, above any target below 1, so this loop
        // does not run and the bar stays full until ClaimClicked resets it.
        targetScale = (float)SaveData.PlayerXP / SaveData.NextLevelXP;
        while (scaleBar.localScale.x < targetScale)
        {
            scaleBar.localScale += new Vector3(Time.deltaTime * 2, 0, 0);

            if (scaleBar.localScale.x >= targetScale)
            {
                scaleBar.localScale = new Vector3(targetScale,1,1);
            }

            yield return new WaitForEndOfFrame();
        }
        AddingXP = false;
    }

    public void ClaimClicked()
    {
        claimButton.interactable = false;

        MenuManager.Instance.ShowOpenBoxScreen();

        claimWarning.SetActive(false);
        claimButton2.gameObject.SetActive(false);
        continueButton.gameObject.SetActive(true);
        leftXPBar.localScale = new Vector3(0, 1, 1);
    }
}
