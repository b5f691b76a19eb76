/*
 * Singleton set in Awake that pools the four rarity arrays into one list, in the order Common,
 * Uncommon, Rare, Epic, and picks random monsters from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterPrefabs : MonoBehaviour {

    public static MonsterPrefabs Instance;
    public Monster[] CommonMonsters;
    public Monster[] UncommonMonsters;
    public Monster[] RareMonster;
    public Monster[] EpicMonster;

    List<Monster> allMonsters;

    [SerializeField] Monster forceGauntletMonster;
    void Awake()
    {
        // AllMonsters stays null until this Awake has run.
        Instance = this;
        allMonsters = new List<Monster>();
        foreach (Monster monster in CommonMonsters)
        {
            allMonsters.Add(monster);
        }
        foreach (Monster monster in UncommonMonsters)
        {
            allMonsters.Add(monster);
        }
        foreach (Monster monster in RareMonster)
        {
            allMonsters.Add(monster);
        }
        foreach (Monster monster in EpicMonster)
        {
            allMonsters.Add(monster);
        }
    }

    public List<Monster> AllMonsters { get { return allMonsters; } }

    /// <summary>
    /// A serialized forced monster overrides everything. Below level 5 only common monsters are
    /// picked; otherwise every pooled monster is equally likely, so with 2 epics out of 20 an epic
    /// comes up 10% of the time.
    /// </summary>
    internal Monster GetRandomGauntlettMonster(int gauntlettLevel)
    {
        if (forceGauntletMonster != null)
            return forceGauntletMonster;
        if (gauntlettLevel < 5)
            return CommonMonsters[Random.Range(0, CommonMonsters.Length)];
        return AllMonsters[Random.Range(0, AllMonsters.Count)];
    }

    internal Monster GetRandomUnlockedMonsted()
    {
        List<Monster> unlockedMonsters = new List<Monster>();
        foreach (Monster monster in AllMonsters)
        {
            if(monster.Unlocked)
                unlockedMonsters.Add(monster);
        }
        // If no monster is unlocked, Random.Range(0, 0) returns 0, and indexing the empty list
        // throws.
        return unlockedMonsters[Random.Range(0, unlockedMonsters.Count)];
    }
}
