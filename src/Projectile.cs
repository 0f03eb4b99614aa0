using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The helicopter's rocket. Its collider stays off until colliderDelay after launch, clear of the
/// helicopter; on impact it damages every IDamageable within radius and is removed.
/// </summary>
public class Projectile : MonoBehaviour
{
    public GameObject afterBurner;
    public GameObject explosionPrefab;
    public float damage = 250f;
    public float radius = 8f;
    public float colliderDelay = 0.1f;
    // A rocket that hits nothing is removed after this many seconds.
    public float lifeTime = 10f;

    private bool exploded;

    void Awake()
    {
        Collider col = GetComponent<Collider>();
        if (col != null)
            col.enabled = false;
    }

    public IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(colliderDelay);
        if (this == null || exploded)
            yield break;
        Collider col = GetComponent<Collider>();
        if (col != null)
            col.enabled = true;

        yield return new WaitForSeconds(lifeTime);
        if (this != null && !exploded)
            Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        Explode();
    }

    void Explode()
    {
        if (exploded)
            return;
        exploded = true;

        if (explosionPrefab != null)
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);

        // Each damageable is hit once, however many of its colliders are in range.
        List<IDamageable> hit = new List<IDamageable>();
        foreach (Collider col in Physics.OverlapSphere(transform.position, radius))
        {
            IDamageable damageable = col.GetComponent<IDamageable>();
            if (damageable == null || hit.Contains(damageable))
                continue;
            hit.Add(damageable);
            damageable.Damage(damage, transform.position, false, Vector3.zero);
        }

        Destroy(gameObject);
    }
}
