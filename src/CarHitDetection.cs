/*
 * Handles a vehicle part's contacts. Triggers record the rigidbody velocity and free destructible
 * props, and collisions then use that stored velocity. Car hits damage the owning CarHealth at
 * most once per damageTimeout through DamageCar, and report a crime unless the player is driving.
 * When the player drives fast into another car, CarSwitcher is given that car and a traffic car is
 * released to physics. Pedestrians and AI enemies that are hit take damage, a crime is reported,
 * and their ragdolls are pushed with the stored velocity.
 */
using UnityEngine;
using System.Collections;

public class CarHitDetection : MonoBehaviour
{
	Rigidbody myRigid;
	public int ImpactRate;
	Vector3 lastVelocity;
	public MeshRenderer myMesh;
	CarHealth carHealth;
	AxisCarController controller;
	IDamageable iDamageable;
	private float damageTimeout = 1.0f;
	private bool damageable = true;

	private float hitDamageMax = 10.0f;

	void Start ()
	{
		myRigid = GetComponent<Rigidbody> ();
		// Takes the CarHealth from this object or a parent, then uses its parent as the health
		// owner.
		if (GetComponent<CarHealth> () != null) {
				carHealth = GetComponent<CarHealth> ().parent;
		
		} else {
				carHealth = GetComponentInParent<CarHealth> ().parent;
		}
		if (GetComponent<AxisCarController>() != null) {
			controller = GetComponent<AxisCarController>();
		}
		iDamageable = carHealth.GetComponent<IDamageable>();
		damageable = true;

	}

	/// <summary>
	/// Deals 10 damage, then ignores further calls until DamageTimeout clears the flag after 1
	/// second.
	/// </summary>
	void DamageCar()
	{
		if (damageable == true)
		{
			carHealth.Damage(hitDamageMax, Vector3.zero, false, Vector3.zero);
			damageable = false;
			StartCoroutine(DamageTimeout());
			if(controller != null && controller.inputEnabled == false)
			{
				PlayerWantedLevel.instance.ReportCrime(iDamageable.CrimeValue());
			}
			else if(controller == null)
			{
				PlayerWantedLevel.instance.ReportCrime(iDamageable.CrimeValue());
			}
		}
	}

	IEnumerator DamageTimeout()
	{
		yield return new WaitForSeconds(damageTimeout);
		damageable = true;
	}
	
	public void OnTriggerEnter(Collider other)
	{

		if (other.transform.tag == "Car") {
			// Records the velocity only if the x or z speed exceeds ImpactRate. With ImpactRate
			// 10, a velocity of (3, 0, -12) is recorded.
			if (myRigid.velocity.x > ImpactRate || myRigid.velocity.x < -ImpactRate || myRigid.velocity.z > ImpactRate || myRigid.velocity.z < -ImpactRate) {
				lastVelocity = myRigid.velocity;
	
			}

		}
		if (other.transform.tag == "Pedestrian")
		{
			lastVelocity = myRigid.velocity;
			Debug.Log ("PEDESTRIAN SHOULD RAGDOLL");
		}
		
		if(other.transform.tag == "Destructible")
		{
			GameObject colGO = other.gameObject;
			
			Rigidbody otherRigid = colGO.GetComponent<Rigidbody>();
			
			if(otherRigid != null)
			{
				otherRigid.isKinematic = false;
				otherRigid.useGravity = true;
				colGO.AddComponent<RemoveOnInvisible>();
				
				ParticleSpawner fireHydrantSpawner = colGO.GetComponent<ParticleSpawner>();
				
				if(fireHydrantSpawner != null)
				{
					fireHydrantSpawner.Spawn();
				}
			}
			
			// Disabling the trigger makes each prop react only once.
			other.enabled = false;
		}
	}


	public void OnCollisionEnter(Collision collision) {

		if (collision.transform.tag == "Car") 
		{
			DamageCar();
			Rigidbody otherRigidbody = collision.transform.GetComponentInParent<Rigidbody>();
			// Uses the velocity stored by the trigger. It is zeroed after a player hit, so the
			// next hit needs a fresh trigger contact.
			if (lastVelocity.x > ImpactRate || lastVelocity.x < -ImpactRate || lastVelocity.z > ImpactRate || lastVelocity.z < -ImpactRate) {
				AxisCarController driver = GetComponentInParent<AxisCarController>();
				if(driver != null && driver.inputEnabled == true)
				{
					CarSwitcher.instance.GetUnityCar(collision.transform.GetComponentInParent<CarStats>(), true);
					TrafficCar otherTraffic = collision.transform.GetComponentInParent<TrafficCar>();
					Rigidbody otherRigid = collision.transform.GetComponentInParent<Rigidbody>();
					
					if (otherTraffic != null) {
							// Frees both path points the traffic car held, before its rigidbody is
							// handed to physics.
							otherTraffic.toPoint.inUse = false;
							otherTraffic.fromPoint.inUse = false;
							otherRigid.isKinematic = false;
							otherRigid.useGravity = true;
							otherRigidbody.AddForceAtPosition(Vector3.forward, collision.transform.position, ForceMode.Impulse);
					}
					lastVelocity = Vector3.zero;
				}
			}
				
		}
		
		if (collision.transform.tag == "Pedestrian")
		{
			IDamageable pedestrianDamageable = collision.transform.GetComponent<IDamageable>();
			
			if (pedestrianDamageable != null)
			{
				PlayerWantedLevel.instance.ReportCrime(pedestrianDamageable.CrimeValue());
				pedestrianDamageable.Damage(1000000.0f, Vector3.zero, false, Vector3.zero);
			}

			collision.transform.GetComponent<Pedestrian>().EnableRagdoll();
	
			Debug.Log ("PEDESTRIAN SHOULD RAGDOLL HERE TO");
			Pedestrian _ped = collision.transform.GetComponent<Pedestrian>();

			// Each ragdoll body gets an impulse equal to the stored velocity at the contact point.
			foreach(Rigidbody _rigidBody in _ped.myRagdoll){
				_rigidBody.AddForceAtPosition(lastVelocity, collision.transform.position, ForceMode.Impulse);

		
			} 
		}
		
		if (collision.transform.tag == "AI_Enemy"){
			IDamageable aiDamageable = collision.transform.GetComponent<IDamageable>();
			
			if (aiDamageable != null)
			{
				PlayerWantedLevel.instance.ReportCrime(aiDamageable.CrimeValue());
				aiDamageable.Damage(1000000.0f, Vector3.zero, false, Vector3.zero);
			}
			
			AIController _Ai = collision.transform.GetComponent<AIController>();
			Debug.Log("AI SHOULD RAGDOLL");
			foreach(Rigidbody _rigidBody in _Ai.myRagdoll){
				_rigidBody.AddForceAtPosition(lastVelocity,	collision.transform.position, ForceMode.Impulse);

			}
		}
		else
		{
			// Every collision that is not with an AI enemy reaches here, car hits included; after
			// a first DamageCar in the same contact, the cooldown flag makes this call do nothing.
			DamageCar();
		}
	} 
}
