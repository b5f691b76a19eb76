/*
 * Shows a health change as floating text. SetValue writes the number, colours it red when negative
 * and green otherwise, places it at the given x and starts Fade. Fade lifts the text 50 units per
 * second for about a second, then resets its height and deactivates the object, which is how
 * HealthBar finds it free again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class HealthChange : MonoBehaviour
{
    private TextMeshProUGUI textMesh;
    private RectTransform rectTransform;

    private void Awake()
    {
        textMesh = GetComponentInChildren<TextMeshProUGUI>();
        rectTransform = GetComponent<RectTransform>();
    }

    internal void SetValue(int amount, float xPos)
    {
        // Nothing happens until Awake has cached the RectTransform; the object must also be
        // active, because StartCoroutine needs an active object.
        if (rectTransform != null)
        {
            if (textMesh == null)
            {
                textMesh = GetComponentInChildren<TextMeshProUGUI>();
            }
            textMesh.text = amount.ToString("N0");
            rectTransform.anchoredPosition = new Vector2(xPos, rectTransform.anchoredPosition.y);
            if (amount < 0)
            {
                textMesh.color = Color.red;
            }
            else
            {
                textMesh.color = Color.green;
            }
            StartCoroutine(Fade());
        }
    }

    private IEnumerator Fade()
    {
        var startY = rectTransform.anchoredPosition.y;
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            rectTransform.anchoredPosition += new Vector2(0f, Time.deltaTime*50f);
            var color = textMesh.color;
            if (time > .5f)
            {
                // Alpha falls linearly over the second half: at time 0.75 it is 0.5.
                color.a = (1f - ((time - 0.5f) * 2f));
                textMesh.color = color;
            }
        }
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, startY);
        this.gameObject.SetActive(false);
    }
}
