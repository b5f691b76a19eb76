/*
 * Plays one attack visual on its own GameObject and picks the kind of effect from which serialized
 * reference is set: the animator first, then the particle system, then the beam, and otherwise the
 * list of child objects. Awake builds per-instance scrolling materials and hides the object.
 * PlayEffect is a coroutine that shows the object again, runs the chosen effect, and finishes once
 * that effect has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackEffectController : MonoBehaviour
{
    [SerializeField]
    Animator animator;

    [SerializeField]
    GameObject[] particlesToEnable;

    [SerializeField]
    GameObject mudBeam;

    [SerializeField]
    ParticleSystem particles;

    /// <summary>
    /// Scrolling materials are prepared before the object is hidden, so the effect stays invisible
    /// until PlayEffect activates it.
    /// </summary>
    void Awake() {
        CorrectUVScrollShaders();
        gameObject.SetActive(false);    
    }

    /// <summary>
    /// Only the first non-null reference in the order animator, particles, mudBeam runs; the child
    /// list is used only when all three are null. A non-null attachPoint re-parents the effect
    /// under it with the given local position and rotation and unit scale.
    /// </summary>
    public IEnumerator PlayEffect(Transform attachPoint = null, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion()) {
        gameObject.SetActive(true);
        if(animator != null) {
            animator.Play("Attack");
            if(attachPoint != null) {
                transform.parent = attachPoint;
                transform.localPosition = position;
                transform.localScale = Vector3.one;
                transform.localRotation = rotation;
            }

            // The loop yields every frame until layer 0 leaves the "Attack" state, so the
            // coroutine ends when the clip hands over to another state.
            while(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
                yield return new WaitForEndOfFrame();
            }
        } else if(particles != null) {
            particles.Play();
            if(attachPoint != null) {
                transform.parent = attachPoint;
                transform.localPosition = position;
                transform.localScale = Vector3.one;
                transform.localRotation = rotation;
            }

            // isPlaying stays true while any particles are alive, so this waits for the last one
            // to die.
            while(particles.isPlaying) {
                yield return new WaitForEndOfFrame();
            }

        }
        else if(mudBeam != null) {
            mudBeam.SetActive(true);
            // The beam grows in x and y from 0 to 1 at 3 per second, which takes about 0.33 s. It
            // holds for 2 s, then shrinks at 5 per second, which takes about 0.2 s. The clamps
            // make the scale land on exactly 1 and exactly 0.
            mudBeam.transform.localScale = new Vector3(0, 0, 1);
            float time = 0f;
            while(time < 1f) {
                time += Time.deltaTime * 3;
                if(time > 1) {
                    time = 1;
                }
                mudBeam.transform.localScale = new Vector3(time, time, 1);
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(2f);
            while(time > 0) {
                time -= Time.deltaTime * 5;
                if(time < 0) {
                    time = 0;
                }
                mudBeam.transform.localScale = new Vector3(time, time, 1);
                yield return new WaitForEndOfFrame();
            }
            mudBeam.SetActive(false);
        }
        else {

            // All objects are hidden first so that activating them again restarts them. Each one
            // is then shown and its child Animator plays "Rain", 0.2 s apart, so four entries
            // start over 0.6 s. Every entry needs an Animator in its hierarchy.
            for(int i = 0; i < particlesToEnable.Length;i++) {
                particlesToEnable[i].SetActive(false);
            }

            for(int i = 0; i < particlesToEnable.Length;i++) {
                particlesToEnable[i].SetActive(true);
                particlesToEnable[i].GetComponentInChildren<Animator>().Play("Rain");
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
    
    /// <summary>
    /// Each UVScroll creates its own material instance. Any child MeshRenderer whose shared
    /// material is a UVScroll's source material is switched to that instance. If several UVScrolls
    /// use the same source, the last match in the loop wins.
    /// </summary>
    public void CorrectUVScrollShaders() {
        UVScroll[] uvScrolls = GetComponentsInChildren<UVScroll>();
        foreach(UVScroll s in uvScrolls) {
            s.CreateMaterial();
        }

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < renderers.Length; i++) {
            for (int j = 0; j < uvScrolls.Length; j++) {
                if(renderers[i].sharedMaterial == uvScrolls[j].material) {
                    renderers[i].material = uvScrolls[j].MaterialInstance;
                }
            }
        }

    }
}
