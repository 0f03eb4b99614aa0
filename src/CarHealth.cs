/*
 * Tracks vehicle health, where each part points to a parent CarHealth that owns the real values.
 * Damage, SetHealth, Reset and the queries act on the parent, and AssignParentsValues copies the
 * values back into this component. Damage starts smoke below the smokeBegin fraction of maxHealth.
 * At zero health it spawns a sound, a burned body and an area blast through ExplosionDamage.
 * dontSetHealth lets a SetHealth call made before Start survive Start's reset to max health.
 */
using UnityEngine;
using System.Collections;

public class CarHealth : MonoBehaviour, IDamageable
{
	/// <summary>
	/// Every method reads through parent, so it must be assigned; it may be this component itself.
	/// </summary>
	public CarHealth parent;

	[SerializeField] private float health;
	public bool alive = true;
	public float maxHealth = 250;
	public ParticleSystem smokeFX;
	
	private float explosionDamage = 250;
	public float explosionRadius = 10.0f;
	public float explosionForce = 30.0f;
	public GameObject ExplosionSoundPrefab;
	public GameObject burnedBody;
	public float smokeBegin = 0.75f;
	private bool dontSetHealth = false;

	public bool hasExploded;

	public float explodeVelocity = 5f;
	public float explodeAngularVelocity = 1f;

	[SerializeField] protected float crimeValue;

	void Start()
	{
		if (!parent.dontSetHealth)
		{
			parent.smokeFX.Stop();
			parent.health = parent.maxHealth;
			AssignParentsValues();
			parent.hasExploded = false;
		}
	}

	void AssignParentsValues()
	{
		health = parent.health;
		alive = parent.alive;
		crimeValue = parent.crimeValue;
		smokeBegin = parent.smokeBegin;
	}

	public float CrimeValue()
	{
		return crimeValue;
	}

	public void GiveMaxFloatHealth()
	{
		parent.maxHealth = float.MaxValue;
		parent.health = float.MaxValue;
	}

	public void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt)
	{
		parent.health -= amount;

		// With maxHealth 250 and smokeBegin 0.75, smoke starts below 187.5.
		if (parent.health < parent.smokeBegin * parent.maxHealth)
		{			
			if (!parent.smokeFX.isPlaying)
			{
				parent.smokeFX.Play();
			}
		}		

		// The hasExploded check makes later damage to a dead car skip the explosion.
		if (parent.health <= 0 && !parent.hasExploded)
		{
			// If the player is driving this car, they are ejected once its explosion has done its
			// damage, so it does not reach them.
			bool playerInside = parent.gameObject.GetComponent<AxisCarController>() != null && parent.gameObject.GetComponent<AxisCarController>().inputEnabled;

			parent.health = 0;

			GameObject sound = Instantiate(parent.ExplosionSoundPrefab, parent.transform.position, parent.transform.rotation);
			SoundManager.instance.PlayCarExplosionSound(sound.GetComponent<AudioSource>());

			parent.alive = false;
			parent.smokeFX.Stop();
			
			GameObject burnedCar = Instantiate(parent.burnedBody);
			// The copy takes the template's world pose and is then detached, so it stays put after
			// the car is destroyed or handed to TrafficCar.
			burnedCar.transform.position = parent.burnedBody.transform.position;
			burnedCar.transform.rotation = parent.burnedBody.transform.rotation;
			burnedCar.transform.parent = null;
			burnedCar.SetActive(true);
			burnedCar.GetComponent<Rigidbody>().velocity = new Vector3(0, parent.explodeVelocity, 0);
			burnedCar.GetComponent<Rigidbody>().angularVelocity = 
				new Vector3(Random.Range(-parent.explodeAngularVelocity, parent.explodeAngularVelocity), Random.Range(-parent.explodeAngularVelocity, parent.explodeAngularVelocity), Random.Range(-parent.explodeAngularVelocity, parent.explodeAngularVelocity));

			burnedCar.AddComponent<RemoveOnInvisible>();

			if (parent.GetComponent<TrafficCar>())
			{
				parent.GetComponent<TrafficCar>().CarExploded();
			}
			else
			{
				Destroy(parent.gameObject);
			}
			
			// This is set before ExplosionDamage, so blasts from cars destroyed in a chain skip
			// this car.
			parent.hasExploded = true;

			ExplosionDamage();

			if (playerInside)
			{
				PlayerManager.instance.ExitVehicleExplosion();
			}
		}

		AssignParentsValues();
	}

	void ExplosionDamage()
	{
		// The sphere uses this component's position and explosionRadius, while damage and force
		// use the parent's values.
		var colliders = Physics.OverlapSphere(transform.position, explosionRadius);

		foreach (var col in colliders)
		{
			if (col.GetComponent<IDamageable>() != null)
			{
				// Parts of the same car and cars that have already exploded are skipped. Every
				// other damageable takes explosionDamage (250).
				if(col.GetComponent<CarHealth>() != null && (col.GetComponent<CarHealth>().parent == parent || col.GetComponent<CarHealth>().parent.hasExploded))
				{
					continue;
				}

				IDamageable damagableObject = col.GetComponent<IDamageable>();

				damagableObject.Damage(parent.explosionDamage, Vector3.zero, false, Vector3.zero);
			}
			
			if (!col.GetComponent<Rigidbody>())
			{
				continue;
			}
			
			// An impulse with an upward modifier of 1 lifts objects as it pushes them away.
			col.GetComponent<Rigidbody>().AddExplosionForce(parent.explosionForce, transform.position, parent.explosionRadius, 1.0f, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// An inactive object cannot run coroutines, so it resets at once; an active one resets on the
	/// next frame.
	/// </summary>
	public void Reset()
	{ 
		if (!this.isActiveAndEnabled)
		{
			parent.smokeFX.Stop();
			parent.health = parent.maxHealth;
			parent.alive = true;
			parent.dontSetHealth = false;
			parent.hasExploded = false;
		}
		else
		{
			StartCoroutine(ResetCoroutine());
		}
	}

	IEnumerator ResetCoroutine()
	{
		yield return null;
		parent.smokeFX.Stop();
		parent.health = parent.maxHealth;
		parent.alive = true;
		parent.dontSetHealth = false;
		parent.hasExploded = false;

	}

	public float GetHealth()
	{
		return parent.health;
	}
	
	public void SetHealth(float _health)
	{
		parent.health = _health;
		
		if (parent.health < parent.smokeBegin * parent.maxHealth)
		{
			if (!parent.smokeFX.isPlaying)
			{
				parent.smokeFX.Play();
			}
		}
		else
		{
			parent.smokeFX.Stop();
		}

		// Makes Start skip its reset to maxHealth when this runs first.
		parent.dontSetHealth = true;
	}

	public bool IsAlive()
	{
		return parent.alive;
	}
}
