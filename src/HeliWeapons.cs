/*
 * Fires rockets from the helicopter's launchers while HeliFire is held, at most once every
 * fireRate seconds. Each launcher holds a preloaded rocket parented to its spawn point. Firing
 * detaches that rocket, aims it, makes it physical and launches it, then spawns a replacement and
 * moves to the next launcher in turn.
 */
using UnityEngine;
using System.Collections;
using UnitySampleAssets.CrossPlatformInput;

public class HeliWeapons : MonoBehaviour {

    public Transform[] spawnPos;
    public Transform[] fireDirection;

    public GameObject[] rocketSpawn;
    public ParticleSystem[] rocketFlash;

	public GameObject rocketPrefab;
    private int weaponCurrent;

    public AudioSource tankFire;
    private GameObject curProjectile;

    private float projectileFireForce = 150f;
    public float fireRate = 0.25f;
    private bool canFire = true;

    // Use this for initialization
    void Start () {
		weaponCurrent = 0;
		canFire = true;
	}
	
	// Update is called once per frame
	void Update () {
        // canFire is cleared at once and restored by FireCooldown, so holding the button fires one
        // rocket per fireRate interval.
        if (canFire && CrossPlatformInputManager.GetButton("HeliFire"))
        {
			FireTurret ();
            canFire = false;
            StartCoroutine(FireCooldown());
        }            
    }

	private IEnumerator FireCooldown() {
		yield return new WaitForSeconds (fireRate);
		canFire = true;
	}

    public void FireTurret()
    {
        // The rocket is unparented first so it flies free instead of following the helicopter,
        // then pointed at the matching fireDirection.
        rocketSpawn[weaponCurrent].transform.SetParent(null);
        rocketSpawn[weaponCurrent].transform.LookAt(fireDirection[weaponCurrent].position);
        // Turning off kinematic mode lets the velocity set in AddForceToProjectile move the
        // rocket.
        rocketSpawn[weaponCurrent].GetComponent<Rigidbody>().isKinematic = false;
        StartCoroutine(rocketSpawn[weaponCurrent].GetComponent<Projectile>().EnableCollider());

        if (rocketSpawn[weaponCurrent].GetComponent<AudioSource>())
            rocketSpawn[weaponCurrent].GetComponent<AudioSource>().Play();

        if (rocketSpawn[weaponCurrent].GetComponent<Projectile>().afterBurner)
            rocketSpawn[weaponCurrent].GetComponent<Projectile>().afterBurner.SetActive(true);

        AddForceToProjectile(rocketSpawn[weaponCurrent].gameObject);

        tankFire.Play();
        // The replacement rocket sits under the spawn point until the next shot from this
        // launcher.
        rocketSpawn[weaponCurrent] = Instantiate(rocketPrefab, spawnPos[weaponCurrent].position, spawnPos[weaponCurrent].rotation);
        rocketSpawn[weaponCurrent].transform.SetParent(spawnPos[weaponCurrent]);
        rocketFlash[weaponCurrent].Play();

        // Cycles through the launchers. With two spawn points the order is 0, 1, 0, 1. The other
        // arrays must be at least as long as spawnPos.
        weaponCurrent = (weaponCurrent + 1) % spawnPos.Length;
    }

    public void AddForceToProjectile(GameObject curProjectile)
	{
		if (curProjectile.GetComponent<Rigidbody> ()) 
		{
			// Sets the velocity directly along the rocket's own forward axis at
			// projectileFireForce units per second, rather than applying a force.
			curProjectile.GetComponent<Rigidbody> ().velocity = curProjectile.transform.TransformDirection (Vector3.forward * projectileFireForce);
		}
	}
}
