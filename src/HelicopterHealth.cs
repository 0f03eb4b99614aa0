/*
 * Health for a helicopter as an IDamageable. Damage lowers health and starts smoke once it falls
 * below smokeBegin times maxHealth. At zero the helicopter explodes once: it asks PlayerManager to
 * reload the scene, plays a sound, launches a copy of burnedBody, turns off CarCameras, destroys
 * the parent and damages and pushes everything in explosionRadius. Reset and SetHealth restore or
 * set health from outside.
 */
using UnityEngine;
using System.Collections;

public class HelicopterHealth : MonoBehaviour, IDamageable {

    public GameObject parent;
    public bool alive = true;
    public float maxHealth = 2000f;            // The amount of health the helicopter has.
	[SerializeField]
	private float health;                               // How much health the helicopter currently has.
    public ParticleSystem smokeFX;
    public GameObject ExplosionSoundPrefab;
    public GameObject burnedBody;
    public bool hasExploded;

    private float explosionDamage = 250f;
    public float explosionRadius = 10f;
    public float explosionForce = 30f; //how strong the explosion should be at it's epicenter.
    public float smokeBegin = 0.15f;

    public float explodeVelocity = 5f;
    public float explodeAngularVelocity = 1f;

    [SerializeField] protected float crimeValue;

    void Start () 
	{
        smokeFX.Stop();
        health = maxHealth;
        hasExploded = false;
    }

    public float CrimeValue ()
    {
        return crimeValue;
    }

    public void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt)
    {
        health -= amount;

        // With maxHealth 2000 and smokeBegin 0.15, smoke starts once health drops below 300.
        if (health < (smokeBegin * maxHealth) && !smokeFX.isPlaying)
        {
            smokeFX.Play();
        }

        // hasExploded keeps later hits from repeating the explosion.
        if (health <= 0.0f && !hasExploded)
        {
            PlayerManager.instance.ReloadScene();

            health = 0.0f;
            GameObject explosionSound = Instantiate(ExplosionSoundPrefab, transform.position, transform.rotation);
            SoundManager.instance.PlayCarExplosionSound(explosionSound.GetComponent<AudioSource>());
            alive = false;
            smokeFX.Stop();          

            // A copy of burnedBody is placed at that object's pose, activated and sent upward at
            // explodeVelocity. It spins randomly, with the y-axis range three times wider, and
            // gets a large forward impulse in its own space.
            GameObject burnedBodyInstance = Instantiate(burnedBody);
            burnedBodyInstance.transform.position = burnedBody.transform.position;
            burnedBodyInstance.transform.rotation = burnedBody.transform.rotation;
            burnedBodyInstance.transform.parent = null;
            burnedBodyInstance.SetActive(true);
            burnedBodyInstance.GetComponent<Rigidbody>().velocity = new Vector3(0, explodeVelocity, 0);
            burnedBodyInstance.GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range(-explodeAngularVelocity, explodeAngularVelocity), 3.0f * Random.Range(-explodeAngularVelocity, explodeAngularVelocity), Random.Range(-explodeAngularVelocity, explodeAngularVelocity));
            burnedBodyInstance.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 10000, ForceMode.Impulse);
            burnedBodyInstance.AddComponent<RemoveOnInvisible>();

            FindObjectOfType<CarCameras>().enabled = false;
            Destroy(parent);
            // hasExploded is set before ExplosionDamage so the overlap check skips this
            // helicopter's own colliders. Destroy on the parent takes effect later, so those
            // colliders are still found.
            hasExploded = true;

            ExplosionDamage();
        }
    }

    private void ExplosionDamage()
    {
	
	// Every IDamageable found in the radius takes a flat explosionDamage, except helicopters that
	// have already exploded. Any Rigidbody is pushed with an upward modifier of 1.
	Collider[] hitcollider = Physics.OverlapSphere(transform.position, explosionRadius);

		foreach (Collider h in hitcollider)
		{
		    if (h.GetComponent<IDamageable>() != null)
		    {
		        if (h.GetComponent<HelicopterHealth>() != null && h.GetComponent<HelicopterHealth>().hasExploded)
		            continue;

				IDamageable hit = h.GetComponent<IDamageable> ();
				hit.Damage(explosionDamage, Vector3.zero, false, Vector3.zero);
			}

			if (h.GetComponent<Rigidbody>())
		    {
		        h.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, transform.position, explosionRadius, 1.0f, ForceMode.Impulse);
		    }
		}
    }

    /// <summary>
    /// A coroutine cannot start on an inactive object, so an inactive helicopter resets at once. An
    /// active one resets one frame later.
    /// </summary>
    public void Reset()
    {
        if (!isActiveAndEnabled)
        {
            smokeFX.Stop();
            health = maxHealth;
            alive = true;
            hasExploded = false;
        }
        else
        {
            StartCoroutine(ResetCoroutine());
        }
    }

    IEnumerator ResetCoroutine()
    {
        yield return null;
        smokeFX.Stop();
        health = maxHealth;
        alive = true;
        hasExploded = false;
    }

    public float GetHealth()
    {
        return health;
    }

    /// <summary>
    /// Unlike Damage, this also stops the smoke when health is at or above the threshold, and it
    /// never triggers the explosion.
    /// </summary>
    public void SetHealth(float _health)
    {
        health = _health;

        if (health < (smokeBegin * maxHealth))
        {
            if (smokeFX.isPlaying == false)
                smokeFX.Play();
        }
        else
        {
            smokeFX.Stop();
        }
    }

    public bool IsAlive()
    {
        return alive;
    }
}
