/*
 * Wraps the tile horizontally: once its world x leaves the range of plus or minus ParallaxWidth,
 * it jumps 2·ParallaxWidth the other way, so the tiles repeat endlessly.
 */
using UnityEngine;

public class MapTile : MonoBehaviour {
    private Vector3 startPosition;

    public float ParallaxWidth;

    private void Awake() {
        
        startPosition = transform.position;
    }

    private void Update() {

        if (transform.position.x > ParallaxWidth) {
            transform.localPosition -= new Vector3(ParallaxWidth * 2, 0, 0);
        } else if (transform.position.x < -ParallaxWidth) {
            transform.localPosition += new Vector3(ParallaxWidth * 2, 0, 0);
        }
    }
}
