/*
 * Plays one status visual by scrolling a material's texture. It uses mainTextureOffset when type1
 * is set, and otherwise the shader vector "_offset", negated when reverse is set. PlayEffect
 * switches the object on, plays its sound, runs the scroll once and switches it off again; while
 * Play is set, Update drives the offset from Progress instead.
 */
using UnityEngine;
using System.Collections;

public class StatusEffectController : MonoBehaviour {

    [SerializeField] bool type1 = true;
    [SerializeField] bool reverse;
    [SerializeField] [Range(0,5)] float duration = 2;
    [SerializeField] [Range(0, 1)] float endFrame = 1;
    [SerializeField] Material material;
    float time;
    [SerializeField] AudioClip sound;

    public bool Play;
    [Range(0, 1)]
    public float Progress;
    

	// Use this for initialization
	void Awake () {
        material.mainTextureOffset = new Vector2(0, 0);
        // Starts hidden; PlayEffect re-enables the object itself.
        gameObject.SetActive(false);
	}

    // Update is called once per frame
    void Update()
    {
        if (Play)
        {
            if (type1)
                material.mainTextureOffset = new Vector2(0, Progress);
            else if (reverse)
                material.SetVector("_offset", new Vector4(0, -Progress, 0, 0));
            else
                material.SetVector("_offset", new Vector4(0, Progress, 0, 0));
        }
    }

    public IEnumerator PlayEffect()
    {
        gameObject.SetActive(true);
        if (sound != null)
        {
            AudioManager.Instance.PlaySound(sound, 1f);
        }
        if (type1)
        {
            time = 0;
            while(time < endFrame)
            {
                // Rises from 0 at 1/duration per second, so duration 2 with endFrame 1 takes about
                // 2 seconds; a duration of 0 gives infinity and ends the loop after one frame.
                time += Time.deltaTime / duration;
                yield return new WaitForEndOfFrame();
                material.mainTextureOffset = new Vector2(0, time);
            }
            // Rewinds the texture to 0 so the next play starts from the beginning.
            time = 0;
            material.mainTextureOffset = new Vector2(0, time);
        }
        else
        {
            time = 0;
            while (time < endFrame)
            {
                time += Time.deltaTime / duration;
                yield return new WaitForEndOfFrame();
                if(reverse)
                    material.SetVector("_offset", new Vector4(0, -time, 0,0));
                else
                    material.SetVector("_offset", new Vector4(0, time, 0,0));
            }
            material.SetVector("_offset", new Vector4(0, time, 0, 0));
        }
        gameObject.SetActive(false);
    }
}
