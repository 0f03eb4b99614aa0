/*
 * Keeps an enemy's health and alive state, takes hits through Damage and attacks through CanAttack
 * and Attack. Awake finds the Animator and turns the ragdoll off, so the animation moves the body
 * until death. The hit that brings health to zero or below sets it to zero, marks the enemy dead
 * and switches to the ragdoll; later hits only spawn blood. The weapon is looked up on every call,
 * so attacks do nothing until one sits in a child.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tactical;

/// <summary>
/// An enemy (tagged "AI_Enemy") run by a behaviour tree. It shoots with the AIWeapon in its hand
/// and falls as a ragdoll when killed.
/// </summary>
public class AIController : MonoBehaviour, IActor, IDamageable, IAttackAgent
{
    [SerializeField]
    protected float _Health = 100;
    [SerializeField]
    protected float _MaxHealth = 100;
    [SerializeField]
    protected float _HealthRegen = 5;
    [SerializeField]
    protected float crimeValue = 50;

    public Rigidbody[] myRagdoll;
    public Collider myCollider;
    public GameObject bloodFX;

    private Animator animator;
    private bool alive = true;

    public float Health
    {
        get { return _Health; }
        set { _Health = value; }
    }

    public float MaxHealth
    {
        get { return _MaxHealth; }
        set { _MaxHealth = value; }
    }

    public float HealthRegen
    {
        get { return _HealthRegen; }
        set { _HealthRegen = value; }
    }

    public bool IsAlerted { get; set; }

    void Awake()
    {
        animator = GetComponent<Animator>();
        SetRagdoll(false);
    }

    public float CrimeValue()
    {
        return crimeValue;
    }

    public bool IsAlive()
    {
        return alive;
    }

    public void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt)
    {
        if (alive)
        {
            // Any hit on a living enemy alerts it, even one of zero damage.
            IsAlerted = true;
            Health -= amount;
            // E.g. 100 health hit for 250 gives -150, which is set to 0.
            if (Health <= 0)
            {
                Health = 0;
                alive = false;
                SetRagdoll(true);
            }
        }

        // This check sits outside the alive branch, so a dead body still bleeds.
        if (useHit && bloodFX != null)
        {
            GameObject hitParticle = Instantiate(bloodFX, hitPos, Quaternion.identity);
            hitParticle.transform.LookAt(lookAt, Vector3.up);
        }
    }

    // The weapon is spawned into the hand by AIDrawWeapon, so it is looked up when needed.
    AIWeapon Weapon()
    {
        return GetComponentInChildren<AIWeapon>();
    }

    public bool CanAttack()
    {
        AIWeapon weapon = Weapon();
        return alive && weapon != null && weapon.IsReady();
    }

    public void Attack(Vector3 targetPosition)
    {
        // Turns only around the vertical axis to face the target.
        transform.LookAt(new Vector3(targetPosition.x, transform.position.y, targetPosition.z), Vector3.up);
        AIWeapon weapon = Weapon();
        if (weapon != null)
            weapon.Fire(targetPosition);
    }

    void SetRagdoll(bool on)
    {
        if (myRagdoll != null)
        {
            foreach (Rigidbody rigi in myRagdoll)
            {
                // Kinematic bodies follow the animation; when the ragdoll is on, physics and
                // gravity move them instead, and the disabled Animator no longer sets the bones.
                rigi.isKinematic = !on;
                rigi.useGravity = on;
            }
        }
        if (myCollider != null)
            myCollider.isTrigger = on;
        if (animator != null)
            animator.enabled = !on;
    }
}
