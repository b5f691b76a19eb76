/*
 * Draws a horizontal bar by scaling barImages on X to a fraction, with helpers for rampage, energy
 * and XP values. IncreaseMonsterXP is a coroutine that adds XP and fills the bar once for each
 * level gained, updating the level labels, the stats text and the preview's level-up effect. It
 * then fills up to the final fraction. AddingXP stays true while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InfoBar : MonoBehaviour {

    [SerializeField] private RectTransform barImages;
    [SerializeField] private TextMeshProUGUI levelTxt;
    [SerializeField] private TextMeshProUGUI nextLevelTxt;
    [SerializeField] private TextMeshProUGUI maxLevelTxt;
    private int currentMaxBars;
    private float currentPercentage;
    public bool AddingXP;

    public int CurrentMaxBars {
        get {
            return currentMaxBars;
        }
    }

    public float CurrentPercentage {
        get {
            return currentPercentage;
        }
    }

    public void SetInfo(int currentAmount, int maxAmount) {
        // maxAmount has to be non-zero. For example, 3 of 10 scales the bar to 0.3.
        barImages.localScale = new Vector3((float)currentAmount / maxAmount, 1, 1);
    }

    public void SetInfo(float perc) {
        // Only values above 1 are clamped, which catches the XP animation's last increment when it
        // overshoots a full bar.
        if (perc > 1) {
            perc = 1;
        }
        barImages.localScale = new Vector3(perc, 1, 1);
    }

    public void DisplayForMonsterXP(Monster monster) {
        float newPercentage = (float)monster.XP / monster.NextLevelXP;
        // XP is shown in twentieths: 50 of 200 XP is 0.25, which gives 5 of 20 bars and a
        // quarter-width bar.
        int maxBars = 20;
        SetInfo((int)(maxBars * newPercentage), maxBars);
    }

    internal void SetMonsterEnergy(Monster monster) {
        // A full tank draws the rounded-up maximum over itself, so the bar is exactly full.
        // Otherwise energy is floored to fifths: with a maximum of 20 and 12 remaining, it shows 2
        // of 4.
        if (monster.EnergyRemaining == (float)Monster.MaxEnergy) {
            SetInfo((int)Mathf.Ceil(Monster.MaxEnergy / 5.0f), (int)Mathf.Ceil(Monster.MaxEnergy / 5.0f));
        } else {
            SetInfo((int)(monster.EnergyRemaining / 5.0f), (int)Mathf.Ceil(Monster.MaxEnergy / 5.0f));
        }
    }

    internal float GetPercentageForMonsterXP(Monster monster) {
        float newPercentage = (float)monster.XP / monster.NextLevelXP;
        return newPercentage;
    }

    public IEnumerator IncreaseMonsterXP(Monster myMonster, int xpAmount, TextMeshProUGUI textToUpdate, MonsterPreview monsterPreview) {
        currentPercentage = GetPercentageForMonsterXP(myMonster);
        AddingXP = true;
        int preLevel = myMonster.Level;
        int startLevel = myMonster.Level;
        // The loop below runs only if Level is higher once the XP is added. Each pass adds the
        // frame time, so one bar takes about a second to fill.
        myMonster.XP += xpAmount;
        
        while (preLevel < myMonster.Level) {
            currentPercentage += Time.deltaTime;
            SetInfo(currentPercentage);
            if (currentPercentage >= 1) {
                preLevel++;
                currentPercentage = 0;
                SetInfo(currentPercentage);
                // After each level the empty bar holds for 0.3 seconds, and then the labels change
                // and the preview plays its level-up effect.
                yield return new WaitForSeconds(0.3f);
                levelTxt.text = preLevel.ToString("N0");
                nextLevelTxt.text = (preLevel + 1).ToString("N0");
                // Past the maximum level, the level and next-level labels are hidden and only the
                // max label shows.
                if (preLevel + 1 > myMonster.MaxLevel) {
                    maxLevelTxt.enabled = true;
                    nextLevelTxt.enabled = false;
                    levelTxt.enabled = false;
                } else {
                    maxLevelTxt.enabled = false;
                    nextLevelTxt.enabled = true;
                    levelTxt.enabled = true;
                }
                if (textToUpdate != null) {
                    Debug.Log("Level update");
                    textToUpdate.text = myMonster.GetFormattedStatsChange(startLevel, preLevel);
                }
                monsterPreview.LevelUpMonster();
            }
            yield return new WaitForEndOfFrame();
        }
        float targetPercentage = GetPercentageForMonsterXP(myMonster);

        if (textToUpdate != null && preLevel != myMonster.Level) {
            Debug.Log("Level update");
            textToUpdate.text = myMonster.GetFormattedStatsChange(startLevel, myMonster.Level);
        }

        while (currentPercentage < targetPercentage) {
            currentPercentage += Time.deltaTime;
            SetInfo(currentPercentage);
            yield return new WaitForEndOfFrame();
        }
        AddingXP = false;
    }
}
