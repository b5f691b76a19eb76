/*
 * Hides the gauntlet info panel when its Close method is called.
 */
using UnityEngine;

public class GauntletInfo : MonoBehaviour
{
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
