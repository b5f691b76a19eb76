/*
 * Stores player progress, currency, settings and hatch history in PlayerPrefs behind static
 * properties, so values persist between sessions without any loading step. Booleans are saved as 1
 * or 0, and each getter supplies its own default. The one instance, registered in Awake, holds the
 * AnimationCurve for XP per level, so NextLevelXP and the PlayerXP setter need Awake to have run
 * first. Writing PlayerXP can raise PlayerLevel, which fires PlayerLevelChanged for subscribers
 * such as the shop and top bar.
 */
using System;
using UnityEngine;

public class SaveData : MonoBehaviour
{
    public static SaveData Instance;

    public int[] XPPerLevel = new int[0];
    public static int NextLevelXP
    {
        get
        {
            // Evaluates the curve at the next level and truncates the result to an int; 0 becomes
            // 1 so callers can divide by it.
            int xp = (int)Instance.PlayerLevelXP.Evaluate(SaveData.PlayerLevel + 1);
            if (xp == 0)
            {
                return 1;
            }
            return xp;
        }
    }

    public static bool UnlockedGauntlett
    {
        get { return PlayerPrefs.GetInt("UnlockedGauntlett", 0) == 1; }
        set { PlayerPrefs.SetInt("UnlockedGauntlett", value ? 1 : 0); }
    }

    public static bool ShowGauntlettFirst
    {
        get { return PlayerPrefs.GetInt("ShowGauntlettFirst", 0) == 1; }
        set { PlayerPrefs.SetInt("ShowGauntlettFirst", value ? 1 : 0); }
    }

    public static bool ShowAds
    {
        get { return PlayerPrefs.GetInt("ShowAds", 1) == 1; }
        set { PlayerPrefs.SetInt("ShowAds", value ? 1 : 0); }
    } 
    public static bool AskedToRate
    {
        get { return PlayerPrefs.GetInt("AskedToRate", 0) == 1; }
        set { PlayerPrefs.SetInt("AskedToRate", value ? 1 : 0); }
    }

    public static bool AskToRateNext
    {
        get { return PlayerPrefs.GetInt("AskToRateNext", 0) == 1; }
        set { PlayerPrefs.SetInt("AskToRateNext", value ? 1 : 0); }
    }

    public static int BattleLogLines
    {
        get { return PlayerPrefs.GetInt("BattleLogLines", 4); }
        set { PlayerPrefs.SetInt("BattleLogLines", value); }
    }


    public static float Volume
    {
        get { return PlayerPrefs.GetFloat("Volume", 1); }
        set { PlayerPrefs.SetFloat("Volume", value); }
    }
    public static int PlayerXP
    {
        // A fresh install starts at 1 XP, not 0.
        get { return PlayerPrefs.GetInt("PlayerXP", 1); }
        set
        {
            int xp = value;
            // Converts overflow into levels, using the next level's requirement on each pass.
            // Example: level 0 needs 10 and level 1 needs 20; setting 23 gives 13 at level 1. A
            // total exactly equal to the requirement is stored without a level-up.
            while(xp > SaveData.NextLevelXP)
            {
                xp -= SaveData.NextLevelXP;
                SaveData.PlayerLevel++;
            }
            PlayerPrefs.SetInt("PlayerXP", xp);
        }
    }
    public AnimationCurve PlayerLevelXP;

    public static int PlayerLevel
    {
        get { return PlayerPrefs.GetInt("PlayerLevel", 0); }
        set
        {
            // Every assignment fires the event, even if the value is unchanged.
            PlayerPrefs.SetInt("PlayerLevel", value);
            if (PlayerLevelChanged != null)
            {
                PlayerLevelChanged();
            }
        }
    }
    public static System.Action PlayerLevelChanged;

    public static int FreeEggs
    {
        get { return PlayerPrefs.GetInt("FreeEggs", 0); }
        set { PlayerPrefs.SetInt("FreeEggs", value); }
    }

    public static int GoldenEggs
    {
        get { return PlayerPrefs.GetInt("GoldenEggs", 0); }
        set { PlayerPrefs.SetInt("GoldenEggs", value); }
    }

    public static int Money
    {
        get { return PlayerPrefs.GetInt("Money", 0); }
        set { PlayerPrefs.SetInt("Money",value); }
    }

    public static int Gems
    {
        get { return PlayerPrefs.GetInt("Gems", 0); }
        set { PlayerPrefs.SetInt("Gems", value); }
    }

    public static bool HatchedFirstMonster { get { return EggsHatched > 0; } }

    public static int RareEggsHatched
    {
        get { return PlayerPrefs.GetInt("RareEggsHatched", 0); }
        set { PlayerPrefs.SetInt("RareEggsHatched", value); }
    }
    public static int EggsHatched
    {
        get { return PlayerPrefs.GetInt("EggsHatched", 0); }
        set {
            PlayerPrefs.SetInt("EggsHatched", value);
        }
    }

    public static Monster.MonsterType FirstHatchedMonsterType
    {
        get {
            // Enum.Parse throws if the stored string is not a MonsterType name; RED is the default
            // when nothing has been saved.
            return (Monster.MonsterType)Enum.Parse(typeof(Monster.MonsterType), PlayerPrefs.GetString("FirstHatchedMonsterType", Monster.MonsterType.RED.ToString()));
        }
        set
        {
            Debug.Log("First type = " + value.ToString());
            PlayerPrefs.SetString("FirstHatchedMonsterType", value.ToString());
            // Setting the first hatched type also rebuilds the tournament tutorial through
            // Tournaments.Instance.
            Tournaments.Instance.SetUpTutorial();
        }
    }

    public static Monster.MonsterType PreviousHatchedMonsterType
    {
        get
        {
            return (Monster.MonsterType)Enum.Parse(typeof(Monster.MonsterType), PlayerPrefs.GetString("PreviousHatchedMonsterType", Monster.MonsterType.RED.ToString()));
        }
        set
        {
            PlayerPrefs.SetString("PreviousHatchedMonsterType", value.ToString());
        }
    }

    public static bool ShowBattleLog
    {
        get { return PlayerPrefs.GetInt("ShowBattleLog", 1) == 1; }
        set { PlayerPrefs.SetInt("ShowBattleLog", value ? 1 : 0); }
    }
    public static bool Notifications
    {
        get { return PlayerPrefs.GetInt("Notifications", 1) == 1; }
        set { PlayerPrefs.SetInt("Notifications", value ? 1 : 0); }
    }

    void Awake()
    {
        Instance = this;
    }
}
