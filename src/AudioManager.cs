/*
 * Plays game sounds as one-shots on a single AudioSource, so new sounds overlap ones already
 * playing instead of cutting them off. Awake publishes the component through the static Instance,
 * and the named helpers each play one serialized clip at full volume.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip[] HitSounds;

    [SerializeField]
    AudioSource audioSource;

    [SerializeField]
    AudioClip positiveSound;

    [SerializeField]
    AudioClip negativeSound;

    [SerializeField]
    AudioClip chargeRampageSound;
    [SerializeField]
    AudioClip fireworkSound;

    [SerializeField]
    AudioClip stunSound;
    [SerializeField]
    AudioClip buffDownSound;
    [SerializeField]
    AudioClip buffUpSound;
    [SerializeField]
    AudioClip buildingFall;

    private void Awake()
    {
        // A later instance's Awake replaces this reference. Calls made before any Awake find
        // Instance null.
        Instance = this;

    }

    public void PlaySound(AudioClip clip, float volume = 1) {
        audioSource.PlayOneShot(clip, volume);
    }

    public void PlayHitSound() {
        // The integer Random.Range excludes its upper bound, so three clips give an index from 0
        // to 2. An empty array throws.
        PlaySound(HitSounds[Random.Range(0, HitSounds.Length)], 1f);
    }

    public void PlayBuildingFallSound()
    {
        PlaySound(buildingFall, 1f);
    }
    // UI Sounds
    public void PlayPositiveButton() {
        PlaySound(positiveSound, 1f);
    }

    public void PlayNegativeButton() {
        PlaySound(negativeSound, 1f);
    }

    public void PlayChargeRampageSound()
    {
        PlaySound(chargeRampageSound, 1f);
    }

    public void PlayFireworkSound()
    {
        PlaySound(fireworkSound, 1f);
    }

    public void PlayStunSound()
    {
        PlaySound(stunSound, 1f);
    }

    public void PlayBuffDownSound()
    {
        PlaySound(buffDownSound, 1f);
    }

    public void PlayBuffUpSound()
    {
        PlaySound(buffUpSound, 1f);
    }
}
