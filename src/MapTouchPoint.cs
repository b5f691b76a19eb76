/*
 * Colored pick mesh for the map: MeshColor paints every vertex one flat color, which MapRenderer
 * assigns per point and later matches against the touch texture to find the touched point and its
 * responder.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MapTouchPoint : MonoBehaviour {
    public MapTouchResponder mtpr;

    [SerializeField]
    private Mesh mesh;

    public Vector3 Scale = new Vector3(2, 2, 2);

    private Color meshColor;
    public Color MeshColor {
        get { return meshColor; }
        set {
            meshColor = value;
            if (Application.isPlaying) {
                if(mesh == null) {
                    mesh = GetComponent<MeshFilter>().mesh;
                }
                Color[] colors = new Color[mesh.vertices.Length];
                for (int i = 0; i < colors.Length; i++) {
                    colors[i] = value;
                }
                mesh.colors = colors;
            }
        }
    }

    private void Awake() {
        // Reapplies the stored color now that the mesh can be fetched.
        MeshColor = meshColor;

        gameObject.layer = 11;
        transform.localScale = Scale;
    }
}
