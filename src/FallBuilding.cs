/*
 * Plays every child particle system and then sinks the building 3 units per second. Time advances
 * by half of deltaTime each frame, so the fall lasts about 2 seconds, roughly 6 units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallBuilding : MonoBehaviour
{

    internal IEnumerator Fall() {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem particle in particles) {
            particle.Play();
        }
        
        float time = 0;
        while(time < 1) {
            time += Time.deltaTime / 2;
            yield return new WaitForEndOfFrame();
            transform.Translate(new Vector3(0, -3 * Time.deltaTime, 0));
        }
    }
}
