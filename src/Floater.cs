/*
 * Slides a UI element in horizontally from 600 units off to one side once a delay has passed, then
 * keeps it bobbing vertically around the anchor.
 */
using UnityEngine;

public class Floater : MonoBehaviour
{
    RectTransform rect;
    [SerializeField] bool fromLeft;
    [SerializeField] float inDelay;

    float time;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();

        // Integer overload of Random.Range, so the bob starts at a whole-number phase from 0 to 4.
        time = Random.Range(0, 5);
        if (fromLeft)
            rect.anchoredPosition -= new Vector2(600, 0);
        else
            rect.anchoredPosition += new Vector2(600, 0);
    }

    // Update is called once per frame
    void Update()
    {
        float x = rect.anchoredPosition.x;
        bool moveIn = false;
        if (inDelay >= 0)
            inDelay -= Time.deltaTime;
        // Movement begins once the delay has run out and continues until x is exactly 0.
        if (inDelay <= 0 && x != 0)
            moveIn = true;

        if (moveIn)
        {
            if (fromLeft)
            {
                x += (Time.deltaTime * 2000);
                if (x > 0)
                {
                    x = 0;
                    // A negative delay stops the countdown; at 2000 units per second the 600-unit
                    // slide takes about 0.3 seconds.
                    inDelay = -1;
                }
                else
                    inDelay = 0;
            }
            else
            {
                x -= (Time.deltaTime * 2000);
                if (x < 0)
                {
                    inDelay = -1;
                    x = 0;
                }
                else
                    inDelay = 0;

            }
        }
        time += Time.deltaTime;
        // y is replaced every frame, so any vertical anchored offset set elsewhere is lost.
        rect.anchoredPosition = new Vector2(x, Mathf.Sin(time) * 10);
    }
}
