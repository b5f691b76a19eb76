/*
 * Marks a spot where a battle is staged: it holds a camera look point and the FallBuilding objects
 * found under it. SetCityHolder must run before RampageDestroyBuildings, because it fills the
 * buildings array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattlePosition : MonoBehaviour
{
    public Transform CameraLookPoint;
    private FallBuilding[] buildings;
    private bool fallen;
    /// <summary>
    /// The buildings are collected before they are moved under cityHolder. After the move they are
    /// no longer children, so this array is the only link to them.
    /// </summary>
    internal void SetCityHolder(Transform cityHolder)
    {
        buildings = GetComponentsInChildren<FallBuilding>();
        foreach(FallBuilding building in buildings) {
            building.transform.parent = cityHolder;
        }
    }

    /// <summary>
    /// Draws two magenta boxes at local z 0 and 5, where BattleStage places the two monsters. They
    /// are fainter in play mode.
    /// </summary>
    private void OnDrawGizmos() {
        if(Application.isPlaying) {
            Gizmos.color = new Color(1f, 0f, 1f, 0.3f);
        }
        else {
            Gizmos.color = new Color(1f, 0f, 1f, 0.7f);
        }

        Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Matrix4x4 oldGizmosMatrix = Gizmos.matrix;

        Gizmos.matrix *= cubeTransform;

        Gizmos.DrawCube(new Vector3(0, 2f, 0), new Vector3(2f, 4f, 2f));
        Gizmos.DrawCube(new Vector3(0, 2f, 5f), new Vector3(2f, 4f, 2f));

        Gizmos.matrix = oldGizmosMatrix;
    }

    public void RampageDestroyBuildings()
    {
        StartCoroutine(BuildingsFall());
    }

    IEnumerator BuildingsFall()
    {
        // Buildings start falling 0.2 s apart, so with five the last starts 0.8 s after the first.
        // fallen then makes later calls skip.
        if(!fallen) {
            foreach (FallBuilding building in buildings)
            {
                StartCoroutine(building.Fall());
                yield return new WaitForSeconds(0.2f);
            }
            fallen = true;
        }
        yield return new WaitForEndOfFrame();
    }
}
