/*
 * Melee hitbox whose box collider is enabled only while the player's Animator flag is set. A hit
 * on a living IDamageable deals baseDamage plus upgradeDamage and reports a crime if the target
 * survives, then keeps the collider off for 1.25 seconds.
 */
using UnityEngine;


public class MeleeDamage : MonoBehaviour {

    BoxCollider colliderBox;
    Animator playerAnim;
    int meleeAttackHash;

	public float baseDamage = 50f;
	public float upgradeDamage = 25f;
    bool attackHit;

    void Start()
    {
        colliderBox = GetComponent<BoxCollider>();
        colliderBox.enabled = false;

        playerAnim = GameObject.Find("Player").GetComponent<Animator>();
        // The parameter id used in Update is read from the Animator's integer parameter
        // MeleeAttackHash.
        meleeAttackHash = playerAnim.GetInteger("MeleeAttackHash");

		// Upgrade damage scales with the saved strength, defaulting to 1. A strength of 3 gives 25
		// × 3 = 75, for 125 per hit.
		upgradeDamage *= PlayerPrefs.GetInt ("playerStrength", 1);
    }

    void Update()
    {
        if (!attackHit)
        {
            colliderBox.enabled = playerAnim.GetBool(meleeAttackHash);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        Debug.Log("HIT COLLIDER!!!");

        if (col.gameObject.GetComponent<IDamageable>() != null)
        {
            IDamageable damageableEntity = col.gameObject.GetComponent<IDamageable>();

            if (damageableEntity.IsAlive())
            damageableEntity.Damage (baseDamage+upgradeDamage, col.contacts[0].point, true, this.transform.position);

            // The crime is reported only if the target is still alive after taking the damage.
            if (damageableEntity.IsAlive())
            {
                PlayerWantedLevel.instance.ReportCrime(damageableEntity.CrimeValue());
            }

            attackHit = true;
            colliderBox.enabled = false;
            Debug.Log("HIT DAMAGEABLE!!!");

            // Until ResetAttack runs, Update stops syncing the collider with the animation, so one
            // swing hits once.
            Invoke("ResetAttack", 1.25f);
        }
    }

    void ResetAttack()
    {
        attackHit = false;
    }

}
