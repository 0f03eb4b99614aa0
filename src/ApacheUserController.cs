/*
 * Flies a helicopter by pushing its rigidbody with per-frame forces in local space, and tilts the
 * body transform to match its velocity. Start takes the shared state from the Apache component's
 * apacheData, turns off gravity and physics rotation, and keeps the rotor sound silent. While
 * EnterHelicopter has set the driving flag, Update reads input, applies the forces and calls
 * apache.UpdateSpecific each frame; otherwise it only pushes the craft downward. OnTriggerEnter
 * records the velocity at contact, and OnCollisionEnter compares it with a threshold to destroy
 * the craft.
 */
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

public class ApacheUserController : MonoBehaviour
{
	private Apache apache;
	private ApacheData apacheData;
	private Vector3 impactVelocity;
	/// <summary>
	/// Both the speed each axis force steers toward and the divisor that turns velocity into the
	/// tilt and sound ratios.
	/// </summary>
	private float maxSpeed = 50.0f;
	public Vector3 accelerationMultiplier = new Vector3(1.4f, 1.4f, 1.4f);
	/// <summary>
	/// Scales the opposing force that UserInput applies against each local velocity component.
	/// </summary>
	public Vector3 dragMultiplier = new Vector3(0.9f, 0.95f, 0.9f);

	private int currentLauncher = 1;

	private bool continuesX = true;

	public float maxPitchAngle = 25.0f;
	public float maxRollAngle = 25.0f;
	private float maxAngle = 25.0f;
	private float lerpFactor = 0.7f;

	private IDamageable damageable;

	public float maxHeight = 100.0f;

	public float minHeight;

	/// <summary>
	/// Reused by Aim for its raycast result.
	/// </summary>
	private RaycastHit rayCastHit;
	
	public float rof2;
	
	public float currentRof2;

	public float rollSpeed = 1.0f;

	public float pitchSpeed = 1.0f;

	public float audioPitchMin = 0.6f;
	public float audioPitchMax = 1.0f;

	private float deltaTime;

	private float storedY;

	private float horAxis;
	private float verAxis;
	private bool up;
	private bool down;
	private bool left;
	private bool right;

	/// <summary>
	/// Smoothed tilt fractions; UserInput multiplies them by maxRollAngle and maxPitchAngle to get
	/// the body's angles in degrees.
	/// </summary>
	private float roll;
	private float pitch;

	private bool isDriving;

	private Camera cam;

	void Start()
	{
		apache = gameObject.GetComponent<Apache> ();
		apacheData = apache.apacheData;
		
		// Keeps only the heading, because freezeRotation below stops physics from ever levelling
		// the craft.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		apacheData.rotorSpeed = 1200.0f;
		// With gravity off, all vertical motion comes from forces in this class; the non-driving
		// branch of Update supplies the fall.
		apacheData.rigidBody.useGravity = false;
		apacheData.rigidBody.freezeRotation = true;

		damageable = GetComponentInChildren<IDamageable> ();

		isDriving = false;

		apacheData.rotorSound.enabled = false;
		cam = Camera.main.GetComponent<Camera>();
		
		roll = 0;
		pitch = 0;
	}


	void Update()
	{
		// While paused, no input is read and no force is added, so nothing builds up.
		if (Time.timeScale == 0)
		{
			return;
		}

		deltaTime = Time.deltaTime;
		
		if (isDriving)
		{
			UserInput ();
			apache.UpdateSpecific();
		}
		else
		{
			// When no one is driving, the craft is pushed toward a local vertical speed of
			// -maxSpeed. At rest with mass 1000, multiplier 1.4 and deltaTime 0.02, the force is
			// 1000 * -50 * 1.4 * 0.02 = 1400 downward, and it fades to zero as the fall speed
			// nears 50.
			Vector3 relativeVelocity = gameObject.transform.InverseTransformDirection(apacheData.rigidBody.velocity);
			
			float appliedAccel = -maxSpeed - relativeVelocity.y;
			
			Vector3 finalForce = (Vector3.up * (apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.y * deltaTime));
			apacheData.rigidBody.AddRelativeForce(finalForce);
		}
	}
	
	/// <summary>
	/// Non-destructible triggers only record the velocity used by OnCollisionEnter. Destructible
	/// ones turn solid, and the nearest ancestor with a Rigidbody is released to gravity.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag != "Destructible")
		{
			impactVelocity = apacheData.rigidBody.velocity;
		}
		else
		{
			col.isTrigger = false;
			
			GameObject colGO = col.gameObject;
			
			// Climbs parents until one has a Rigidbody. If the root has none, an error is logged
			// and the loop stops.
			while(colGO.GetComponent<Rigidbody>() == false)
			{
				if(colGO.transform == colGO.transform.root)
				{
					break;
				}
				
				colGO = colGO.transform.parent.gameObject;
				
				bool breakFlag = false;
				if(colGO.transform == colGO.transform.root && colGO.GetComponent<Rigidbody>() == false)
				{
					Debug.LogError("Destructible object: No rigidbody found in parent game objects", colGO);
					breakFlag = true;
				}
				
				if(breakFlag)
				{
					break;	
				}
			}
			
			if(colGO.GetComponent<Rigidbody>() != null)
			{
				colGO.GetComponent<Rigidbody>().isKinematic = false;
				colGO.GetComponent<Rigidbody>().useGravity = true;
				colGO.AddComponent<RemoveOnInvisible>();
			}
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		// sqrMagnitude is compared, so speedThreshold is a squared speed: 100 means more than 10
		// units per second. The velocity is the one stored by the last OnTriggerEnter.
		if (impactVelocity.sqrMagnitude > apacheData.speedThreshold)
		{
			damageable.Damage (100000f, Vector3.zero, false, Vector3.zero);
		}
	}

	public bool GetIsDriving()
	{
		return isDriving;
	}


	void UserInput()
	{
		horAxis = CrossPlatformInputManager.GetAxis("HorizontalHeli");
		verAxis = CrossPlatformInputManager.GetAxis("VerticalHeli"); 
		up = CrossPlatformInputManager.GetButton("HeliUp");
		down = CrossPlatformInputManager.GetButton("HeliDown");
		left = CrossPlatformInputManager.GetButton("HeliLeft");
		right = CrossPlatformInputManager.GetButton("HeliRight");

		// Squaring keeps the sign but softens small inputs: 0.5 becomes 0.25, and full deflection
		// stays at 1.
		horAxis = Mathf.Sign(horAxis) * horAxis * horAxis;
		verAxis = Mathf.Sign(verAxis) * verAxis * verAxis;

		// The yaw rate is half the stick plus 1 for a held button, clamped to -1..1. A stick of
		// 0.5 (0.25 after squaring) gives 0.125; with right held as well, 1.125 clamps to 1.
		float x = 0.5f * horAxis;
		x = Mathf.Clamp (x + (left ? -1.0f : right ? 1.0f : 0), -1, 1);
		var newAngles = gameObject.transform.localEulerAngles + new Vector3 (0, x * apacheData.rotationSpeed * deltaTime, 0);
		Quaternion quat = Quaternion.Euler (newAngles);
		// MoveRotation is used because freezeRotation stops physics from turning the body.
		apacheData.rigidBody.MoveRotation (quat);
		
		Vector3 relativeVelocity = gameObject.transform.InverseTransformDirection(apacheData.rigidBody.velocity);
		
		float appliedAccel;
		Vector3 finalForce;
		
		if (horAxis > 0.0f)
		{
			// The force is proportional to the gap between local speed and the target. With
			// horAxis 1 and a sideways speed of 20, appliedAccel is 30, and it reaches zero at 50.
			appliedAccel = maxSpeed - relativeVelocity.x;
			finalForce = (Vector3.right * (horAxis * apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.x * deltaTime));
			apacheData.rigidBody.AddRelativeForce(finalForce);
		}
		else if(horAxis < 0.0f)
		{
			appliedAccel = -maxSpeed - relativeVelocity.x;
			// horAxis and appliedAccel are both negative here, so their product is positive and
			// Vector3.left gives a leftward push.
			finalForce = (Vector3.left * (horAxis * apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.x * deltaTime));
			apacheData.rigidBody.AddRelativeForce(finalForce);
		}
		
		if (up)
		{
			// Climbing is only allowed below the world height maxHeight, and descending only above
			// minHeight.
			if (transform.position.y < maxHeight)
			{
				appliedAccel = maxSpeed - relativeVelocity.y;
				finalForce = (Vector3.up * (apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.y * deltaTime));
				apacheData.rigidBody.AddRelativeForce(finalForce);
			}
		}
		
		if (down)
		{
			if (transform.position.y > minHeight)
			{
				appliedAccel = -maxSpeed - relativeVelocity.y;   
				finalForce = (Vector3.up * (apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.y * deltaTime));
				apacheData.rigidBody.AddRelativeForce(finalForce);
			}
		}
		
		
		if (verAxis > 0.0f)
		{
			appliedAccel = maxSpeed - relativeVelocity.z;
			finalForce = (Vector3.forward * (verAxis * apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.z * deltaTime));  
			apacheData.rigidBody.AddRelativeForce(finalForce);
		}
		else if(verAxis < 0.0f)
		{
			appliedAccel = -maxSpeed - relativeVelocity.z;
			finalForce = (Vector3.back * (verAxis * apacheData.rigidBody.mass * appliedAccel * accelerationMultiplier.z * deltaTime));
			apacheData.rigidBody.AddRelativeForce(finalForce);
		}
		
		// These three forces oppose each local velocity component on every driven frame, even with
		// no input. A forward speed of 10 with drag 0.9, mass 1000 and deltaTime 0.02 gives 180
		// backward.
		finalForce = (Vector3.left * (relativeVelocity.x * dragMultiplier.x * apacheData.rigidBody.mass * deltaTime));               
		apacheData.rigidBody.AddRelativeForce(finalForce);
		
		finalForce = (Vector3.down * (relativeVelocity.y * dragMultiplier.y * apacheData.rigidBody.mass * deltaTime));               
		apacheData.rigidBody.AddRelativeForce(finalForce);
		
		finalForce = (Vector3.back * (relativeVelocity.z * dragMultiplier.z * apacheData.rigidBody.mass * deltaTime));               
		apacheData.rigidBody.AddRelativeForce(finalForce);		

	
		
		// With sideways speed 25, targetRoll is -0.5, and the body eases toward -12.5 degrees when
		// maxRollAngle is 25.
		float targetRoll = Mathf.Max(-1, -relativeVelocity.x / maxSpeed);
		// Each frame the Lerp closes the rollSpeed * deltaTime fraction of the gap to the target.
		roll = Mathf.Lerp(roll, targetRoll, rollSpeed * deltaTime);

		
		// Forward speed pitches the body. The target is capped at 1 only from above.
		float targetPitch = Mathf.Min(1, relativeVelocity.z / maxSpeed);                                
		pitch = Mathf.Lerp(pitch, targetPitch, pitchSpeed * deltaTime);
	
		Vector3 localRotation = apacheData.body.transform.localEulerAngles;
		apacheData.body.transform.localEulerAngles = 
			new Vector3(maxPitchAngle * pitch, localRotation.y, maxRollAngle * roll);
							
		
		// A speed of 25 gives a ratio of 0.5, and the pitch is 0.6 + 0.5, which is capped at
		// audioPitchMax 1.0.
		float velocityMagnitude = relativeVelocity.magnitude / maxSpeed;
		apacheData.rotorSound.pitch = Mathf.Min(audioPitchMax, audioPitchMin + velocityMagnitude);
	}
	
	public void EnterHelicopter()
	{
		isDriving = true;
		apacheData.heliCam.SetCustomFog ();
		apacheData.rotorSound.enabled = true;
		apacheData.rotorSound.Play ();
	}
	
	/// <summary>
	/// Undoes EnterHelicopter's fog and sound changes and returns Update to the falling branch.
	/// </summary>
	public void ExitHelicopter()
	{
		isDriving = false;
		apacheData.heliCam.RestoreFogSettings();
		apacheData.rotorSound.Stop ();
		apacheData.rotorSound.enabled = false;
	}
	
	private void Aim()
	{
		// The ray starts this far along the camera's view, so anything closer to the camera, the
		// craft included, cannot be hit. With no hit, the gun aims at a point 1000 units along the
		// ray.
		var distanceFromPlayer = (cam.transform.position-gameObject.transform.position).magnitude + 3;
		var cameraEndHit = cam.transform.position + cam.transform.forward * distanceFromPlayer;

		var shootDir = new Ray (cameraEndHit, cam.transform.forward);
		Vector3 target = Vector3.zero;
		if (Physics.Raycast (shootDir, out rayCastHit, 1000)) {
			target = rayCastHit.point;}
		else
			target = shootDir.origin + shootDir.direction * 1000;
		apacheData.gun.transform.LookAt(target);
	}
}
