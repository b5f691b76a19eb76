using UnityEngine;

/// <summary>
/// Hides itself once the first animator layer leaves the "Rain" state, so re-enabling the object
/// replays the rain.
/// </summary>
public class RainFire : MonoBehaviour {

    Animator animator;

	// Use this for initialization
	void Awake () {
        animator = GetComponentInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update () {

        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Rain"))
            gameObject.SetActive(false);
	}
}
