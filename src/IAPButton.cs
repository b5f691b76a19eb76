/*
 * Shows an in-app purchase's reward text and price on a button, and rereads the price each time
 * the button is enabled after SetIAP.
 */
using TMPro;
using UnityEngine;


public class IAPButton : MonoBehaviour
{
	[SerializeField]
	TextMeshProUGUI nameTxt;
	[SerializeField]
	TextMeshProUGUI amountTxt;
	[SerializeField]
	TextMeshProUGUI costTxt;

	PluginInterface.AVIAP iAP;

	public void SetIAP(PluginInterface.AVIAP iap, string reward)
	{
		iAP = iap;
		nameTxt.text = "";
		amountTxt.text = reward;
		costTxt.text = iap.price;
	}

	private void OnEnable()
	{
		if (iAP != null)
		{
			costTxt.text = iAP.price;
		}
	}
}
