/*
 * Loads GameScene in the background and updates a percentage label each frame until loading
 * finishes. It reads the achievement singleton before the load and the game services singleton
 * after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static PluginInterface;
using TMPro;

/// <summary>
/// Loads the game scene and shows the loading progress.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public TextMeshProUGUI loadingText;

	IEnumerator Start()
	{
        AVAchievementManager manager = AVAchievementManager.Instance;

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("GameScene");
        while (!asyncLoad.isDone)
        {
            // A progress of 0.5 shows "LOADING 50%", and the fraction is truncated, not rounded.
            loadingText.text = "LOADING " + (int)(asyncLoad.progress * 100) + "%";
            yield return new WaitForEndOfFrame();
        }
        GameServices gp = GameServices.Instance;        
    }
}
