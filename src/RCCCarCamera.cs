/*
 * Chase camera for the vehicle in playerCar. Each Update eases a roll tilt from the car's sideways
 * speed and widens the field of view with speed, then CamLateUpdate places the camera behind the
 * car with damped rotation and height. It pulls the camera in front of obstacles on clipMask and
 * looks at the car. Nothing runs until playerCar is set; ResetAngle clears the cached rigidbody so
 * it is found again for a new car.
 */
using UnityEngine;

public class RCCCarCamera : MonoBehaviour {
    public Transform playerCar;
	public Rigidbody playerRigid;
	Camera cam;
	public LayerMask clipMask;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightOffset = 0.75f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float minimumFOV = 50.0f;
	public float maximumFOV = 70.0f;
	public float maximumTilt = 15.0f;
	public bool FollowPlayer = true;
	float defaultHeight;
	float tiltAngle;
	bool dontReverse;


	void Start () {
        if (!playerCar)
            return;
		playerRigid = playerCar.GetComponent<Rigidbody> ();
		cam = GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
        if (!playerCar)
            return;
		
		if(!playerRigid)
			playerRigid = playerCar.GetComponentInParent<Rigidbody>();
		
		// Sideways local velocity is doubled, clamped to ±35 and eased in; for example, 3 m/s
		// sideways gives a target of 6 degrees. The applied roll is clamped again to ±10.
		tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp((playerCar.InverseTransformDirection(playerRigid.velocity).x) * 2.0f , -35.0f, 35.0f) , Time.deltaTime * 2.0f);
		
		if (!cam)
			cam = GetComponent<Camera> ();
		
		float currSpeed = playerRigid.velocity.magnitude;
		// Above 8 m/s, t = speed * 3 / 150; with the defaults, 20 m/s gives t = 0.4 and a FOV of
		// 58, and 50 m/s reaches 70. Below 8 m/s the FOV is left as it was.
		if (currSpeed > 8.0f) {
			cam.fieldOfView = Mathf.Lerp (minimumFOV, maximumFOV, (currSpeed * 3) / 150.0f);
		}

        CamLateUpdate ();
	}

	/// <summary>
	/// Casts from one unit above fromObject to the target and, on a hit, returns the hit's x and z
	/// with the target's height.
	/// </summary>
	Vector3 CompensateForWalls(Vector3 fromObject, Vector3 toTarget)
	{
		fromObject.y += 1.0f;
		RaycastHit wallHit = new RaycastHit();
		if (Physics.Linecast( fromObject, toTarget, out wallHit)) {
			return new Vector3(wallHit.point.x, toTarget.y, wallHit.point.z);
		}
		
		return toTarget;

	}

	/// <summary>
	/// Faces the camera along the car's heading with no tilt.
	/// </summary>
	public void ResetAngle(){
		transform.eulerAngles = new Vector3( 0f, playerCar.eulerAngles.y, 0f);
		tiltAngle = 0f;
		playerRigid = null;
	}

    /// <summary>
    /// Called through RCCCarCameraConfig.SetCameraData to apply per-vehicle settings.
    /// </summary>
    public void SetVehicleParameters(float _distance, float _height, bool _dontReverse)
    {
        distance = _distance;
        height = _height;
        dontReverse = _dontReverse;
    }

	void CamLateUpdate () {
		
		if (!playerCar || !playerRigid)
			return;

		float vel = playerRigid.transform.InverseTransformDirection (playerRigid.velocity).z * 3f;
		float wantedRotationAngle = playerCar.eulerAngles.y;
		var wantedHeight = playerCar.position.y + height;

		var currentRotationAngle = transform.eulerAngles.y;
		var currentHeight = transform.position.y;
		
		// vel is backward speed times 3, so reversing faster than about 0.083 m/s swings the
		// camera in front of the car unless dontReverse is set.
		if(vel < -0.25f && !dontReverse)
			wantedRotationAngle = playerCar.eulerAngles.y + 180;

		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		transform.position = playerCar.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3 (transform.position.x, currentHeight + defaultHeight, transform.position.z);
		// The clip ray starts 0.2 units from the car toward the camera; hits on objects tagged Car
		// do not move the camera.
		Vector3 movePos = ((transform.position - playerCar.position).normalized * 0.2f) + playerCar.position;
		RaycastHit clipHit = new RaycastHit();
		if(Physics.Linecast(movePos, transform.position, out clipHit, clipMask))
		{
			if(clipHit.transform.tag != "Car")
				transform.position = new Vector3 (clipHit.point.x, transform.position.y, clipHit.point.z);
		}

		transform.LookAt( new Vector3 (playerCar.position.x, playerCar.position.y + heightOffset, playerCar.position.z));
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10.0f, 10.0f));
	}
}
