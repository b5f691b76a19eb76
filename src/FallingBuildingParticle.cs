/*
 * Holds two particle system references and reports itself finished once its alive time drops below
 * zero.
 */
using UnityEngine;

public class FallingBuildingParticle : MonoBehaviour
{
    public ParticleSystem particle1;
    public ParticleSystem particle2;

    float aliveTime;

    public void SetBuilding(float fallDuration)
    {
    }

    public void MyUpdate()
    {
    }

    public bool IsFinished() {
        return aliveTime < 0;
    }
}
