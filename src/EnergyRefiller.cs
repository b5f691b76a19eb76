using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives every monster one energy per MINUTES_PER_ENERGY minutes, including time passed while the
/// app was paused or closed.
/// </summary>
public class EnergyRefiller : MonoBehaviour
{
    public static EnergyRefiller Instance;

    public static System.Action EnergyRefresh;

    DateTime lastFreeEnergy;

    int MINUTES_PER_ENERGY = 5;

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    void ProcessForTime(int minutes)
    {
        // The minutes argument is not used; elapsed time is measured from lastFreeEnergy. For
        // example, 17 minutes with a 5 minute rate gives 3 energy and advances the stamp 15
        // minutes, so the 2 leftover minutes still count.
        TimeSpan timeSpan = DateTime.Now - lastFreeEnergy;
        int minutesSince = (int)timeSpan.TotalMinutes;
        int energiesToGive = minutesSince / MINUTES_PER_ENERGY;
        AddEnergyToMonsters(energiesToGive);
        lastFreeEnergy = lastFreeEnergy.AddMinutes(energiesToGive * MINUTES_PER_ENERGY);

    }

    internal string GetTimeToRefill()
    {
        DateTime nextFreeEnergy = lastFreeEnergy.AddMinutes(MINUTES_PER_ENERGY);
        TimeSpan timeDifference = nextFreeEnergy - DateTime.Now;

        // If the display is polled after an energy came due, the energy is granted here and the
        // timer restarts from now, which the returned time shows.
        if (nextFreeEnergy < DateTime.Now)
        {
            lastFreeEnergy = DateTime.Now;
            AddEnergyToMonsters(1);
            timeDifference = lastFreeEnergy.AddMinutes(MINUTES_PER_ENERGY) - DateTime.Now;
        }

        int seconds = timeDifference.Seconds;

        return (int)timeDifference.TotalMinutes + ":" + (seconds < 10 ? "0" : string.Empty) + seconds;
    }

    IEnumerator CountdownToEnergy()
    {
        DateTime nextFreeEnergy = lastFreeEnergy.AddMinutes(MINUTES_PER_ENERGY);
        TimeSpan timeDifference = nextFreeEnergy - DateTime.Now;

        // Sleeps until about 3 seconds before the due time, then checks every frame so the grant
        // lands on time. A negative wait returns at once. The check reads the current stamp, which
        // GetTimeToRefill moves on when it grants the energy first.
        yield return new WaitForSeconds((int)timeDifference.TotalSeconds - 3);
        while (DateTime.Now < lastFreeEnergy.AddMinutes(MINUTES_PER_ENERGY))
        {
            yield return new WaitForEndOfFrame();
        }

        // Restarting from now drops any lateness from the frame checks. The coroutine then starts
        // itself again for the next energy.
        lastFreeEnergy = DateTime.Now;
        AddEnergyToMonsters(1);
        StartCoroutine(CountdownToEnergy());
    }

    private void AddEnergyToMonsters(int amount)
    {
        foreach (Monster prefab in MonsterPrefabs.Instance.CommonMonsters)
        {
            prefab.AddEnergy(amount);
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.UncommonMonsters)
        {
            prefab.AddEnergy(amount);
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.RareMonster)
        {
            prefab.AddEnergy(amount);
        }

        foreach (Monster prefab in MonsterPrefabs.Instance.EpicMonster)
        {
            prefab.AddEnergy(amount);
        }

        if(EnergyRefresh != null)
        {
            EnergyRefresh();
        }
    }

    // This happens when the app is open/closed
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            LogClose();
            StopAllCoroutines();
        }
        else
        {
            DateTime now = System.DateTime.Now;
            // The stamp is saved and read back with the current culture's format. With no saved
            // stamp it defaults to now, so no energy is granted.
            lastFreeEnergy = System.DateTime.Parse(PlayerPrefs.GetString("lastFreeEnergy", now.ToString()));
            TimeSpan timeSpan = lastFreeEnergy - now;
            int minutes = (int)timeSpan.TotalMinutes;
            ProcessForTime(minutes);
            StartCoroutine(CountdownToEnergy());
        }
    }

    // This happens when the app is closed fully
    void OnApplicationQuit()
    {
        LogClose();
        StopAllCoroutines();
    }

    void LogClose()
    {
        // Saves only the stamp; energy already granted is expected to be stored elsewhere.
        PlayerPrefs.SetString("lastFreeEnergy", lastFreeEnergy.ToString());
    }

    internal bool AllMonsterFull()
    {
        foreach (Monster monster in MonsterPrefabs.Instance.AllMonsters)
        {
            // Locked monsters are ignored, so this returns true when none are unlocked.
            if (monster.Unlocked && monster.EnergyRemaining < Monster.MaxEnergy)
            {
                return false;
            }
        }
        return true;
    }
}
