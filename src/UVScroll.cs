/*
 * Writes this object's local x and y position into a material's "_offset" vector every frame,
 * including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVScroll : MonoBehaviour
{
    public Material material;
    public Material MaterialInstance;

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
		// Once CreateMaterial has made a private copy, only that copy is updated.
		if(MaterialInstance != null)
		{
			MaterialInstance.SetVector("_offset", new Vector4(transform.localPosition.x, transform.localPosition.y, 0 ,0));
			 return;
		}
		 // Without a copy, the shared material is written only outside play mode, so in play mode
		 // nothing changes until CreateMaterial runs.
		 if (Application.isPlaying == false)
        {
			material.SetVector("_offset", new Vector4(transform.localPosition.x, transform.localPosition.y, 0 ,0));
        }
    }

    internal void CreateMaterial()
    {
        // Copies the shared material so offset changes affect only this object.
        MaterialInstance = new Material(material);
        MaterialInstance.name = MaterialInstance.name + "Mine";
    }
}
