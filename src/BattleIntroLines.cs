/*
 * Flip-book animation: each frame adds frame time scaled by Speed, and every 0.05 s (about 20
 * frames per second at Speed 1) the image moves to the next sprite, wrapping back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mimic animation in battle scene by using images.
/// </summary>
public class BattleIntroLines : MonoBehaviour {

    [SerializeField] Sprite[] sprites;
    [SerializeField] Image image;

    int currentFrame;
    float time;

    public float Speed = 1;

    void Update()
    {
        time += Time.deltaTime * Speed;
        if (time > 0.05)
        {
            currentFrame = (currentFrame + 1) % sprites.Length;
            image.sprite = sprites[currentFrame];
            time -= 0.05f;
        }
    }
}
