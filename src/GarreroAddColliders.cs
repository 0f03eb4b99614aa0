using System;
using UnityEngine;

[ExecuteInEditMode]
public class GarreroAddColliders : MonoBehaviour {

    public bool GenerateCollidersNow = false;

	void Awake()
    {
		// At play time the tool removes itself and leaves the object and its colliders; in edit mode it stays.
		if (Application.isPlaying)
			Destroy (this);
    }

	// Update is called once per frame
	void Update () {
		// Inspector toggle: it is reset before generating, so each tick it is ticked runs once.
		// Every run adds another collider to matching children.
		if (GenerateCollidersNow)
        {
            GenerateCollidersNow = false;
            GenerateColliders();
        }
	}

    public void GenerateColliders()
    {
        // Only direct children are checked. The prefix match is case-sensitive: Collider_B or
        // Collider_b gives a box, Collider_M a mesh, Collider_C a capsule.
        foreach (Transform child in transform) //Detect Child
        {
            //Check their Name, whterher it follows the pattern for colliders
            if (child.name.StartsWith("Collider_B", StringComparison.Ordinal) || child.name.StartsWith("Collider_b", StringComparison.Ordinal))
            {
                //Add Box Collider to it
                child.gameObject.AddComponent<BoxCollider>();    
            }
            else if (child.name.StartsWith("Collider_M", StringComparison.Ordinal))
            {
                child.gameObject.AddComponent<MeshCollider>();
            }
            else if (child.name.StartsWith("Collider_C", StringComparison.Ordinal))
            {
                child.gameObject.AddComponent<CapsuleCollider>();   
            }
            //if the OBject contains a mesh Renderer, destroy it
            if (child.GetComponent<MeshRenderer>() != null)
            {
                // Renderer and filter are stripped only after the collider is added, since a new
                // box or mesh collider sizes itself from them. Unmatched children lose them too.
                DestroyImmediate(child.GetComponent<MeshRenderer>()); 
            }
            if (child.GetComponent<MeshFilter>() != null)
            {
                DestroyImmediate(child.GetComponent<MeshFilter>());
            }
        }
    }
}
