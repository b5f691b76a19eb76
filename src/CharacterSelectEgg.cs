/*
 * Opens the monster menu with false and plays the positive button sound.
 */
using UnityEngine;

public class CharacterSelectEgg : MonoBehaviour {
    public void ButtonPressed() {
        MenuManager.Instance.ShowMonsterMenu(false);
        AudioManager.Instance.PlayPositiveButton();
    }
}
