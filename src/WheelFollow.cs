/*
 * Copies a target's local Euler angles onto this object every frame, axis by axis. An axis whose
 * follow flag is off keeps the value this object had at Start.
 */
using UnityEngine;

public class WheelFollow : MonoBehaviour {

	public Transform target;
	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;
	private Vector3 initRot;
	private Vector3 targetRot;

	void Start() {
		initRot = transform.localEulerAngles;
		targetRot = target.localEulerAngles;

		// Applied right away in Start so the object matches from the first frame.
		targetRot = new Vector3(followX ? targetRot.x : initRot.x, followY ? targetRot.y : initRot.y, followZ ? targetRot.z : initRot.z);
		transform.localEulerAngles = targetRot;
	}


	void Update() {
		targetRot = target.localEulerAngles;

		targetRot = new Vector3(followX ? targetRot.x : initRot.x, followY ? targetRot.y : initRot.y, followZ ? targetRot.z : initRot.z);
		transform.localEulerAngles = targetRot;
	}
}
