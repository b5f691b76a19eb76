/*
 * Records which tutorials are done as PlayerPrefs flags keyed by the enum name, for example
 * "TutorialPOTION"; a flag is only ever set to 1.
 */
using UnityEngine;

public class TutorialInfo : MonoBehaviour
{
    public enum Tutorial { NONE, RAMPAGE, POTION, FIRST_MOVE, FIRST_DAMAGE, SECOND_MOVE, VICTORY, TOURNAMENT_INFO, TYPE_INFO};

    public static bool CompletedTutorial(Tutorial tutorial)
    {
        return PlayerPrefs.GetInt("Tutorial" + tutorial.ToString(), 0) == 1;
    }

    public static void SetCompletedTutorial(Tutorial tutorial)
    {
        PlayerPrefs.SetInt("Tutorial" + tutorial.ToString(), 1);
    }
}
