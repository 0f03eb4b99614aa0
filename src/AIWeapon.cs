using UnityEngine;

/// <summary>
/// An enemy's gun. The hand offsets set how AIDrawWeapon holds it; Fire shoots a ray at a point
/// and damages the IDamageable it hits.
/// </summary>
public class AIWeapon : MonoBehaviour
{
    public Vector3 rightHandHoldPosFix;
    public Vector3 rightHandHoldRotFix;
    public Transform muzzle;
    public float damage = 10f;
    public float fireRate = 0.5f;
    public float range = 100f;

    private float nextFireTime;

    public bool IsReady()
    {
        return Time.time >= nextFireTime;
    }

    public void Fire(Vector3 target)
    {
        nextFireTime = Time.time + fireRate;

        AudioSource shot = GetComponent<AudioSource>();
        if (shot != null)
            shot.Play();

        Vector3 origin = muzzle != null ? muzzle.position : transform.position;
        RaycastHit hit;
        // The shooter's own body never takes the hit.
        if (Physics.Raycast(origin, target - origin, out hit, range) && hit.transform.root != transform.root)
        {
            IDamageable damageable = hit.transform.GetComponentInParent<IDamageable>();
            if (damageable != null)
                damageable.Damage(damage, hit.point, true, origin);
        }
    }
}
