/*
 * Shows and claims the reward for one player level. SetInformation picks one of three states from
 * the saved level and the PlayerPrefs flag "LevelClaimed" plus the level. A level above the
 * player's is white and locked, a claimed level is green, and a reached but unclaimed level is red
 * with the claim button on. ClaimReward sets that flag, adds the gems and any free egg, and locks
 * the button. The claim text always follows the button's enabled state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerLevelSlot : MonoBehaviour {

    [SerializeField]
    TextMeshProUGUI levelNumberText;

    [SerializeField]
    TextMeshProUGUI levelUnlocksText;

    [SerializeField]
    public Image levelStatusImage;

    [SerializeField]
    Button claimButton;

    [SerializeField]
    GameObject claimText;

    int levelNumber = 0;
    PlayerLevelMenu.PlayerLevelReward reward = null;




    public void SetInformation(PlayerLevelMenu.PlayerLevelReward rewards, int levelNumber)
    {
        this.levelNumber = levelNumber;
        reward = rewards;

        levelNumberText.text = levelNumber.ToString("N0");


        if (SaveData.PlayerLevel<levelNumber)
        {
            levelStatusImage.color = Color.white;
            claimButton.enabled = false;
        }
        else
        {
            if (PlayerPrefs.GetInt("LevelClaimed"+ levelNumber, 0)==1)
            {
                levelStatusImage.color = Color.green;
                claimButton.enabled = false;
            }
            else
            {
                levelStatusImage.color = Color.red;
                claimButton.enabled = true;
            }
        }

        string unlockText = string.Empty;

        if (reward.gemReward > 0)
        {
            // A reward of 1 gives "+1 gem" and 3 gives "+3 gems"; 0 or less adds no gem line.
            if (reward.gemReward == 1)
            {
                unlockText += "+1 gem" + System.Environment.NewLine;
            }
            else
            {
                unlockText += "+" + reward.gemReward + " gems" + System.Environment.NewLine;
            }
            
        }

        if (reward.givesEgg)
        {
            unlockText += "free egg" + System.Environment.NewLine;
        }

        levelUnlocksText.text = unlockText;

        claimText.SetActive(claimButton.enabled);
    }

    public void ClaimReward()
    {
        // The same key that GetAmountUnclaimed checks.
        PlayerPrefs.SetInt("LevelClaimed" + levelNumber, 1);

        levelStatusImage.color = Color.green;

        SaveData.Gems += reward.gemReward;

        if (reward.givesEgg)
        {
            SaveData.FreeEggs++;
        }

        claimButton.enabled = false;

        claimText.SetActive(claimButton.enabled);
    }


}
