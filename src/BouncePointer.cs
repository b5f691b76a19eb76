using UnityEngine;

public class BouncePointer : MonoBehaviour {

    Vector3 position;
    float time;

    // Use this for initialization
    void Start()
    {
        position = transform.localPosition;
        // Flattens depth to 30% once, at start.
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z * 0.3f);
    }

    // Update is called once per frame
    void Update ()
    {
        time += Time.deltaTime;
        // Bobs between 0 and 1 unit above the start position, one cycle about every 6.3 seconds.
        transform.localPosition = position + new Vector3(0, 0.5f + Mathf.Sin(time) * 0.5f, 0);
    }
}
