/*
 * Shows the panel, unlocks the evolution target at the evolving monster's current level, and
 * announces the change as text.
 */
using TMPro;
using UnityEngine;

public class EvolveMonsterPanel : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI evolveText;
    internal void EvolveMonster(Monster toEvolve) {
        gameObject.SetActive(true);
        toEvolve.MonsterToEvolveTo.UnlockAtLevel(toEvolve.Level);
        evolveText.text = toEvolve.CharacterName + " evolved to " + toEvolve.MonsterToEvolveTo.CharacterName;
    }

    public void CloseClick() {
        gameObject.SetActive(false);
    }

}
