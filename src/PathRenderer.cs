/*
 * Builds a strip mesh from this object toward a target flag, lying just above the ground or, for
 * air paths, arcing in a sine wave. GenerateMesh builds at most maxSteps segments and reports
 * whether it hit that limit; GenerateMeshInSteps calls it repeatedly with a growing limit so the
 * path grows over time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class PathRenderer : MonoBehaviour {
    private MeshFilter meshFilter;

    public bool IsAirPath;

    public void GenerateMeshInSteps(TournamentFlag targetTournament) {
        if (Application.isPlaying) {
            StartCoroutine(ExtendMesh(targetTournament));
        }
    }

    private IEnumerator ExtendMesh(TournamentFlag targetTournament) {
        int maxSteps = 1;
        // maxSteps goes 1, 5, 9 and so on every 0.3 seconds until the whole path fits; a 60-step
        // path needs 16 calls, finishing at limit 61.
        while(GenerateMesh(targetTournament, maxSteps)){
            maxSteps += 4;
            yield return new WaitForSeconds(0.3f);
        }
    }

    public bool GenerateMesh(TournamentFlag targetTournament, int maxSteps = int.MaxValue) {
        if (Application.isPlaying) {
            meshFilter = GetComponent<MeshFilter>();
            // Length is twice the flag distance. For a ground path 3 units away that gives 6, and
            // with a step of 0.1 that is 60 steps.
            float distance = (targetTournament.transform.position - transform.position).magnitude*2f;
            float width = 0.2f;
            float stepSize = width / 2;
            if (IsAirPath) {
                width = 0.1f;
                stepSize = 0.5f;
            }
            Mesh mesh = new Mesh();
            mesh.name = "footPrints " + targetTournament.GetTournamentID();
            mesh.Clear();

            int steps = (int)Mathf.Ceil(distance / stepSize);

            int totalSteps = steps;
            if (steps > maxSteps) {
                steps = maxSteps;
            }

            // Two vertices per step, with the last pair left at the origin; steps-1 quads need
            // (steps-1)*6 triangle indices.
            Vector3[] vertices = new Vector3[(steps)*2 + 2];
            Vector2[] uvs = new Vector2[vertices.Length];
            int[] triangles = new int[(steps-1)*6];

            for (int i = 0; i < steps; i++) {
                if (IsAirPath) {
                    // The wave uses the full step count, so a partial mesh shows the start of the
                    // same arc the finished one will have.
                    float targetScale = (float)i / totalSteps;
                    float wave = Mathf.Sin(Mathf.PI * targetScale * 2);
                    vertices[i * 2] = new Vector3(-width, wave, i * stepSize);
                    vertices[i * 2 + 1] = new Vector3(width, wave, i * stepSize);

                    uvs[i * 2] = new Vector2(0.8f, i / 4f);
                    uvs[i * 2 + 1] = new Vector2(1f, i / 4f);
                } else {
                    vertices[i * 2] = new Vector3(-width, 0.01f, i * stepSize);
                    vertices[i * 2 + 1] = new Vector3(width, 0.01f, i * stepSize);

                    uvs[i * 2] = new Vector2(0f, i / 4f); 
                    uvs[i * 2 + 1] = new Vector2(0.8f, i / 4f);
                }

                if (i < steps - 1) {
                    triangles[i * 6] = i * 2;
                    triangles[i * 6 + 1] = i * 2 + 2;
                    triangles[i * 6 + 2] = i * 2 + 1;
                    triangles[i * 6 + 3] = i * 2 + 1;
                    triangles[i * 6 + 4] = i * 2 + 2;
                    triangles[i * 6 + 5] = i * 2 + 3;
                }
            }
            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.triangles = triangles;
            mesh.RecalculateNormals();

            Destroy(meshFilter.mesh);
            meshFilter.mesh = mesh;

            transform.LookAt(targetTournament.transform);

            // True means the limit was reached, so more steps may remain; outside play mode it
            // also returns true.
            if (steps == maxSteps) {
                return true;
            } else {
                return false;
            }
        }
        return true;
    }
}
