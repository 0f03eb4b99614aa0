/*
 * Logs the name of each object that starts colliding with this one.
 */
using UnityEngine;

public class debugcollision : MonoBehaviour {
	void OnCollisionEnter(Collision col){
		Debug.Log (col.gameObject.name);
	}
}
