/*
 * Plays the hatch scene. HatchMonster opens the egg, places a zero-scaled copy of the monster
 * inside it on this object's layer, and marks the prefab itself as unlocked. Two coroutines then
 * run side by side: the star effects grow in half a second, while the monster grows for one
 * second, is moved out of the egg, and the egg shrinks away. After that the monster spins without
 * end until the coroutine is stopped or the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HatchMonsterRenderer : MonoBehaviour
{
    [SerializeField] private Animator eggAnimator;

    [SerializeField] private Transform starSpin;
    [SerializeField] private Transform stars;

    [SerializeField] public AudioSource hatchClip;

    /// <summary>
    /// The prefab, not the spawned copy; it is exposed through CurrentPrefab.
    /// </summary>
    private Monster currentPrefab;

    public Monster CurrentPrefab
    {
        get
        {
            return currentPrefab;
        }
    }

    void Awake()
    {
        starSpin.gameObject.SetActive(false);
        stars.gameObject.SetActive(false);
    }

    internal void HatchMonster(Monster prefab)
    {
        this.currentPrefab = prefab;
        eggAnimator.SetBool("Open", true);
        Monster monster = Instantiate(prefab);
        monster.transform.parent = eggAnimator.transform;
        monster.transform.localPosition = new Vector3(0, 0.67f, 0);
        monster.transform.localRotation = Quaternion.Euler(0, 10, 0);
        monster.transform.localScale = Vector3.zero;
        SetLayerRecursively(monster.gameObject, gameObject.layer);
        // The unlock is set on the shared prefab, which other screens read through Unlocked.
        prefab.Unlocked = true;

        StartCoroutine(ScaleMonsterUp(monster.gameObject.transform));

        starSpin.gameObject.SetActive(true);
        stars.gameObject.SetActive(true);
        StartCoroutine(ExpandStars());
        hatchClip.Play();
    }

    private IEnumerator ExpandStars()
    {
        stars.localScale = Vector3.zero;
        starSpin.localScale = Vector3.zero;
        float time = 0;
        while (time < 1)
        {
            // Doubling the step finishes the growth in 0.5 s, ending with the stars at scale 10
            // and the spinner at scale 1.
            time += Time.deltaTime * 2;
            if (time > 1)
            {
                time = 1;
            }
            yield return new WaitForEndOfFrame();
            stars.localScale = Vector3.one * time * 10;
            starSpin.localScale = Vector3.one * time;
        }
    }

    private IEnumerator ScaleMonsterUp(Transform transform)
    {
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime;
            if (time >= 1)
            {
                time = 1;
            }
            // Reaches the full scale of 1.7 after one second.
            transform.localScale = Vector3.one * time * 1.7f;
            yield return new WaitForEndOfFrame();
        }
        // Setting parent keeps the world transform, so shrinking the egg afterwards leaves the
        // monster's size alone.
        transform.parent = this.transform;

        yield return new WaitForSeconds(0.5f);
        // The animator is turned off so it no longer drives the egg while the loop below shrinks
        // it over 0.5 s.
        eggAnimator.enabled = false;
        time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * 2;
            if (time > 1)
            {
                time = 1;
            }
            transform.Rotate(0, Time.deltaTime * 90, 0);
            eggAnimator.transform.localScale = new Vector3(1 - time, 1 - time, 1 - time);
            yield return new WaitForEndOfFrame();
        }
        eggAnimator.gameObject.SetActive(false);
        while (true)
        {
            // Turns 90 degrees per second, with no exit from this loop.
            transform.Rotate(0, Time.deltaTime * 90, 0);
            yield return new WaitForEndOfFrame();
        }
    }

    //Stolen from http://forum.unity3d.com/threads/change-layer-of-object-and-its-children.10091/
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        // Applies the layer to the object and, depth first, to every descendant.
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
