/*
 * On start, merges the meshes of child renderers that use a single material into one new child
 * object per material. A first pass keys a dictionary by every non-null shared material; a second
 * adds each eligible mesh with its transform to its material's list and destroys its old renderer;
 * a last pass builds each combined mesh under this object.
 */
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineMeshes : MonoBehaviour {
	
	void Start() {
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		System.Collections.Generic.Dictionary<Material, System.Collections.Generic.List<CombineInstance>> combines = new System.Collections.Generic.Dictionary<Material, System.Collections.Generic.List<CombineInstance>>();
		MeshRenderer[] allChildren = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer child in allChildren) {
			foreach (Material mat in child.sharedMaterials) {
				if (mat != null && !combines.ContainsKey(mat))
					combines.Add(mat, new System.Collections.Generic.List<CombineInstance>());
			}
		}
		
		MeshFilter[] allFilters = GetComponentsInChildren<MeshFilter>();
		Renderer r;
		CombineInstance ci;
		foreach (MeshFilter filter in allFilters) {
			if (filter.sharedMesh == null)
				continue;
			r = filter.GetComponent<Renderer>();
			if (r.sharedMaterial == null)
				continue;
			if (r.sharedMaterials.Length > 1)
				continue; // skip items with multiple materials
			ci = new CombineInstance();
			ci.mesh = filter.sharedMesh;
			// Child-to-world times this object's world-to-local puts the vertices in this object's
			// local space, which matches the new child's identity placement.
			ci.transform = myTransform * filter.transform.localToWorldMatrix;
			combines[r.sharedMaterial].Add(ci);
			Destroy(r); // No need for the old renderer anymore!
		}
		
		foreach (Material mat in combines.Keys) {
			GameObject go = new GameObject("Combined mesh");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			MeshFilter f = go.AddComponent<MeshFilter>();
			// The two true flags merge all instances into one submesh and apply their matrices.
			f.mesh.CombineMeshes(combines[mat].ToArray(), true, true);
			MeshRenderer r2 = go.AddComponent<MeshRenderer>();
			r2.material = mat;
		}
	}
}
