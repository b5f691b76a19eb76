using UnityEngine;
using UnityEngine.UI;


public class PulseButton : MonoBehaviour {

	Image image;

	Color c;

	float time;


	// Use this for initialization
	void Start () {
		Image source = GetComponent<Image>();
		Button button = GetComponent<Button>();

		if (button!=null)
		{
			button.onClick.AddListener(Click);
		}


		
		// Adds a stretched child copy of the button's sprite whose alpha pulses on top of it.
		GameObject pulsePanel = new GameObject();
		pulsePanel.name = "button pulse";
		pulsePanel.transform.SetParent(transform, false);
		image = pulsePanel.AddComponent<Image>();
		image.sprite = source.sprite;
		image.type = source.type;


		RectTransform rt = image.GetComponent<RectTransform>();
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;

	
		image.color = source.color;
		c = image.color;

		// MenuManager.Instance must already be set, which its Awake does.
		image.material = MenuManager.Instance.PulseMaterial;

	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime * 3;

		// Alpha swings between 0 and 0.45 with a period of π/3, about 1.05 seconds.
		c.a = Mathf.Abs( Mathf.Sin(time)) * 0.45f;

		image.color = c;
	}

	/// <summary>
	/// Stops the pulse for good by removing both the overlay and this component. The button keeps
	/// calling it, so a later click finds the overlay gone.
	/// </summary>
	public void Click()
	{
		if (image != null)
		{
			Destroy(image.gameObject);
		}
		Destroy(this);
	}
}
