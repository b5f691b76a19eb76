/*
 * Animates a bar with a trailing change bar toward TargetScale. A drop snaps the top bar down and
 * leaves the change bar at the old width in the damage colour; a rise snaps the change bar up in
 * the heal colour. After half a second with no new change, the lagging bar moves at one scale unit
 * per second until the two meet. For example, going from 1.0 to 0.6 holds the trail for 0.5 s and
 * then shrinks it over 0.4 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScaler : MonoBehaviour
{
	[SerializeField]
	private RectTransform topBar;

	[SerializeField]
	private RectTransform changeBar;

	[SerializeField]
	private Color healColor;

	[SerializeField]
	private Color damageColor;

	[SerializeField]
	private Image changeImage;

	private bool movingBar = false;
	private float moveTime = 0;
	private float displayScale;
	public float TargetScale = 1f;

	void Update()
	{
		if (TargetScale < displayScale)
		{
			topBar.localScale = new Vector3(TargetScale, 1f, 1f);
			displayScale = topBar.localScale.x;
			moveTime = 0;
			changeImage.color = (damageColor);
		} else if (TargetScale > displayScale)
		{
			changeBar.localScale = new Vector3(TargetScale, 1f, 1f);
			displayScale = changeBar.localScale.x;
			moveTime = 0;
			changeImage.color = (healColor);
		}
		moveTime += Time.deltaTime;
		// Any new change resets moveTime, which restarts the half-second hold.
		if (moveTime > .5f)
		{
			Vector3 moveChange = new Vector3(Time.deltaTime, 0f, 0f);
			if (topBar.localScale.x < TargetScale)
			{
				topBar.localScale += moveChange;
				if (topBar.localScale.x > TargetScale)
				{
					topBar.localScale = new Vector3(TargetScale, 1f, 1f);
				}
			}
			else if (changeBar.localScale.x > TargetScale)
			{
				changeBar.localScale -= moveChange;
				if (changeBar.localScale.x < topBar.localScale.x)
				{
					changeBar.localScale = topBar.localScale;
				}
			}
		}
	}

	internal void SetValue(float hpScale)
	{
		topBar.localScale = new Vector3(hpScale, 1f, 1f);
		changeBar.localScale = topBar.localScale;
		displayScale = hpScale;
		TargetScale = hpScale;
	}
}
