/*
 * Deactivates its own GameObject whenever CloseClick is called.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {

    public void CloseClick ()
    {
        gameObject.SetActive(false);    
    }
}
