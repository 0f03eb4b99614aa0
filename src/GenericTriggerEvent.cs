/*
 * Invokes the inspector-assigned OnTrigger event whenever a collider tagged Car enters this
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;

	public class GenericTriggerEvent : MonoBehaviour {

		public UnityEvent OnTrigger;

		protected void OnTriggerEnter (Collider c) {
			if (c.tag == "Car" && OnTrigger != null) {
				OnTrigger.Invoke ();
			}
		}
			
	}
