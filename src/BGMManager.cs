/*
 * Keeps one of three looping music sources audible and crossfades between them over about one
 * second. SwitchBGM starts a fade-out coroutine on the current track's source and a fade-in
 * coroutine on the new one in the same call, so both run side by side, and then records the new
 * track. Other code reaches the component through the static Instance that Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles crossfading between background music during battle.
/// </summary>
public class BGMManager : MonoBehaviour {

	public enum BGM { MENU, BATTLE, REVIVE, NONE }

    /// <summary>
    /// Holds whichever component ran Awake last, and stays null until one has.
    /// </summary>
    static BGMManager instance;
    public static BGMManager Instance { get { return instance; } }

    [SerializeField] AudioSource menuLoop, battleLoop, reviveLoop;

    /// <summary>
    /// Starts as NONE, so the first switch only fades in, and a later switch to NONE only fades
    /// out.
    /// </summary>
    BGM currentBGM = BGM.NONE;
    
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Switches background music, fading out the current one and fading in the new one.
    /// </summary>
    /// <param name="newBGM">New music.</param>
    public void SwitchBGM(BGM newBGM)
    {
        // Asking for the track that is already playing does nothing, so no second pair of fade
        // coroutines is started on the same sources.
        if (newBGM != currentBGM)
        {
            // Fade out current BGM if there is one
            switch (currentBGM)
            {
                case BGM.MENU:
                    StartCoroutine(FadeOutSound(menuLoop));
                    break;
                case BGM.BATTLE:
                    StartCoroutine(FadeOutSound(battleLoop));
                    break;
                case BGM.REVIVE:
                    StartCoroutine(FadeOutSound(reviveLoop));
                    break;
            }

            // Fade in new BGM
			switch (newBGM)
			{
				case BGM.MENU:
					StartCoroutine(FadeInSound(menuLoop));
					break;
				case BGM.BATTLE:
					StartCoroutine(FadeInSound(battleLoop));
					break;
                case BGM.REVIVE:
                    StartCoroutine(FadeInSound(reviveLoop));
                    break;
            }

            currentBGM = newBGM;
        }
    }

    /// <summary>
    /// time adds up frame time and is clamped at 1, so the fade lasts about one second at any frame
    /// rate, and volume is 1 - time: after 0.25 s the volume is 0.75, and at the end the source is
    /// paused.
    /// </summary>
    IEnumerator FadeOutSound(AudioSource source)
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 1;
            }
            yield return new WaitForEndOfFrame();
            source.volume = 1 - time;
        }
        source.Pause();
    }

    IEnumerator FadeInSound(AudioSource source)
    {
        // Volume is set to zero before Play, so the track starts silent and then rises linearly to
        // 1 over about one second.
        source.volume = 0;
        source.Play();
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                time = 1;
            }
            yield return new WaitForEndOfFrame();
            source.volume = time;
        }
    }
}
