/*
 * Drives a rider's animator from a car controller. The rider mesh and animator are shown only
 * while the controller's input is enabled. Each frame, speed, a grounded flag and steering go to
 * the animator, and the target transform's z angle eases toward the steering lean. OnAnimatorIK
 * pins both hands to the hand transforms.
 */
using UnityEngine;

public class BikeAnimations : MonoBehaviour 
{
	public AxisCarController controller;
	public float maxSteeringAngle = 30f;
	private float steering;
	public Transform targetTransform;
	public Transform leftHandPos;
	public Transform rightHandPos;
	private Animator playerAnim;
	private Vector3 initAngle;
	public SkinnedMeshRenderer playerMesh;
	/// <summary>
	/// Parameter hashes are cached in Start so that Update avoids string lookups.
	/// </summary>
	int speedHash;
	int rightHash;
	int groundedHash;
	
	private float rotateSpeed=60;
	
	public float speedThreshold = 20.0f;

	// Use this for initialization
	void Start ()
	{
		initAngle = Vector3.zero;
		playerAnim = GetComponent<Animator>();
		speedHash = Animator.StringToHash ("speed");
		rightHash = Animator.StringToHash ("right");
		groundedHash = Animator.StringToHash ("grounded");
		// Hidden until the controller's input is enabled; Update toggles them from then on.
		playerMesh.enabled = false;
		playerAnim.enabled = false;
	}

	void Update()
	{
		if (controller.inputEnabled == false) {
			if(playerMesh.enabled){
				playerMesh.enabled = false;
				playerAnim.enabled = false;}
			return;
		}
		else {
			if (!playerMesh.enabled) {
				playerMesh.enabled = true;
				playerAnim.enabled = true;
			}
			steering = 0;
			float carSpeed = controller.GetSpeed();
			// Steering is passed on only above speedThreshold; below it, or when reversing, the
			// rider stays upright.
			if (carSpeed > 0) {
				if(carSpeed>speedThreshold){
					steering = controller.steering;
				}
			}
			playerAnim.SetFloat (rightHash, steering);		
			playerAnim.SetBool (groundedHash, true);
			playerAnim.SetFloat (speedHash, controller.GetSpeed ());
			// Turns at most rotateSpeed (60) degrees per second. Steering 0.5 with
			// maxSteeringAngle 30 targets -15.
			float angle =Mathf.MoveTowardsAngle(targetTransform.localEulerAngles.z,(-maxSteeringAngle * steering),(rotateSpeed * Time.deltaTime)) ;
			targetTransform.localEulerAngles = new Vector3(initAngle.x, initAngle.y, angle);
		}
	}

	/// <summary>
	/// A weight of 1 makes both hands follow their targets fully.
	/// </summary>
	void OnAnimatorIK(int layerIndex) {
		playerAnim.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);	
		playerAnim.SetIKRotationWeight(AvatarIKGoal.LeftHand,1);
		playerAnim.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
		playerAnim.SetIKRotationWeight(AvatarIKGoal.RightHand,1);
		playerAnim.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPos.position);	
		playerAnim.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPos.rotation);	
		playerAnim.SetIKPosition(AvatarIKGoal.RightHand, rightHandPos.position);
		playerAnim.SetIKRotation(AvatarIKGoal.RightHand, rightHandPos.rotation);
	}
}
