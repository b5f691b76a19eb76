/*
 * Lists one claimable slot per player level, rebuilt from the serialized reward table each time
 * the menu is enabled. It counts levels that are reached but unclaimed from the same PlayerPrefs
 * keys that the slots write.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelMenu : Menu
{
    [System.Serializable]
    public class PlayerLevelReward
    {
        public bool givesEgg;
        public int gemReward = 1;
    }

    [SerializeField]
    PlayerLevelSlot playerLevelSlotPrefab;

    [SerializeField]
    Transform scrollHolder;

    [SerializeField]
    PlayerLevelReward[] playerLevelRewards;

    [SerializeField]
    ScrollRect scrollView;

    public override void MyEnable()
    {
        base.MyEnable();

        // Destroy takes effect at the end of the frame, so the old slots still exist while the new
        // ones are added.
        foreach (Transform t in scrollHolder)
        {
            Destroy(t.gameObject);
        }

        // Built from the last entry down, so the highest level comes first in the holder; entry i
        // is level i+1.
        for (int i = playerLevelRewards.Length-1; i >= 0 ; i--)
        {
            PlayerLevelSlot playerLevelSlot = Instantiate(playerLevelSlotPrefab, scrollHolder, false);

            playerLevelSlot.SetInformation(playerLevelRewards[i], i+1);
        }

        // For example, level 10 with 40 entries gives 13.5 / 40 = 0.3375.
        float newPosition = (SaveData.PlayerLevel + 3.5f) / playerLevelRewards.Length;

        scrollView.verticalNormalizedPosition = newPosition;
    }

    public static int GetAmountUnclaimed()
    {
        int unclaimed = 0;

        for (int i = 1; i <= SaveData.PlayerLevel; i++)
        {
            if (PlayerPrefs.GetInt("LevelClaimed"+i, 0) == 0)
            {
                unclaimed++;
            }
        }

        return unclaimed;
    }

    public override void BackPressed()
    {
        MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
    }
}
