/*
 * A walking pedestrian that moves along nodes through its base class, flees while the player's
 * Fire flag is set, and on death drops cash and falls as a ragdoll. Each spawn from the pool calls
 * Init, which starts a self-renewing check that turns the pedestrian off once it has been unseen
 * on two checks in a row. Every third physics step, a forward ray decides whether it walks, stops
 * behind a pedestrian going its way, or halts before the player or a car. Run-away and hit sounds
 * share one canSound lock, so only one plays at a time.
 */
using UnityEngine;
using System.Collections;

public class Pedestrian : NPC ,IActor, IDamageable
{
    /// <summary>
    /// The ray's start is shifted this far to the pedestrian's right.
    /// </summary>
    private float offsetValue = 0.5f;
    private MeshRenderer objRenderer;
    RaycastHit hit;
    public bool WalkClockWise;
    /// <summary>
    /// On death, cash lands up to this far off on x and on z.
    /// </summary>
    private float dropRange = 1.5f;
    /// <summary>
    /// The counter cycles from 1 to 3 and the ray is cast only when it equals 3, so once every
    /// three physics steps.
    /// </summary>
    private int raycastRate = 3;
    private int raycastRateCurrent = 1;
    bool opposite;

    public bool HitPlayer;
    private bool isScared;
    /// <summary>
    /// Set after the first run-away sound, so each spawn screams at most once.
    /// </summary>
    bool PlayedOnce;
    public Animator Animator;
    public Animator PlayerAnimator;
    AudioSource AudioPlayer;
    public AudioClip[] RunAwaySounds;
    private bool canSound = true;
    public AudioClip[] HitSounds;
    Vector3 RaycastRotation;
    /// <summary>
    /// False while WaitToMove is pending, so a pedestrian takes only one pause at a time.
    /// </summary>
    bool canDo = true;
    public float stopDistance = 0.2f;
    private int DestroyTime = 3;
    public GameObject cashDropPrefab;
    [SerializeField]
    protected float _Health = 200;
    [SerializeField]
    protected float _MaxHealth = 200;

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
        get;
        set;
    }

    protected bool alive = true;
    public bool IsAlerted { get; set; }

    [SerializeField]
    protected float crimeValue;

    public float CrimeValue()
    {
        return crimeValue;
    }

    public Rigidbody[] myRagdoll;
    public Rigidbody Pelvis;
    public BoxCollider myCollider;
    public GameObject bloodFX;
    bool ragdollEnabled;
    private float moveSpeedHolder;

    public bool CannotDestroy;

    /// <summary>
    /// Runs on every spawn from the pool, however the last one ended: it clears the fear, the sound
    /// and pause locks whose coroutines a deactivation stops, and the scream played, then restarts
    /// the invisibility check.
    /// </summary>
    public void Init()
    {
        DisableRagdoll();
        objRenderer = GetComponent<MeshRenderer>();
        AudioPlayer = GetComponent<AudioSource>();
        isScared = false;
        canSound = true;
        canDo = true;
        PlayedOnce = false;
        StartCoroutine(CheckInvisible());
    }

    public override void Update()
    {
        if (!ragdollEnabled)
            base.Update();
    }

    public override void FixedUpdate()
    {
        if (!ragdollEnabled)
        {
            // While the player's "Fire" flag is set every pedestrian flees, and each physics step
            // starts another coroutine that clears the flag, and the fear, two seconds later.
            if (PlayerAnimator.GetBool("Fire"))
            {
                MoveSpeed = Random.Range(3f, 4f);
                TryRunAwaySound();
                isScared = true;
                // Speed maps to animation rate as speed/2.85 + 0.65: a speed of 1 gives about 1.0,
                // and 3.5 gives about 1.88.
                Animator.SetFloat("MovingSpeed", (curSpeed / 2.85f - 0.35f) + 1f);
                StartCoroutine(RunAwayInFear());
            }
            Vector3 Rayposition = transform.right * (offsetValue);
            if (Application.isEditor)
                Debug.DrawRay(transform.position + new Vector3(Rayposition.x, 0.5f, Rayposition.z), transform.forward * 10, Color.green);
            if (raycastRateCurrent == raycastRate)
            {
                // The ray reaches 10 units on RayCastLayers; a hit on any other tag leaves the
                // state as it is.
                if (Physics.Raycast(transform.position + new Vector3(Rayposition.x, 0.5f, Rayposition.z), transform.forward, out hit, 10, RayCastLayers))
                {
                    if (hit.transform.tag == "Pedestrian")
                    {
                        if (hit.distance < stopDistance)
                        {
                            HittingObject();
                        }

                        HitPlayer = false;
                    }
                    else if (hit.transform.tag == "Player" || hit.transform.tag == "Car")
                    {
                        SwitchCanMove(false);
                        HitPlayer = true;
                    }
                }
                else
                {
                    // Nothing ahead, so it walks again at full MoveSpeed at once.
                    SwitchCanMove(true);
                    curSpeed = MoveSpeed;
                    HitPlayer = false;
                    Animator.SetFloat("MovingSpeed", (curSpeed / 2.85f - 0.35f) + 1f);
                }
            }
            raycastRateCurrent++;
            if (raycastRateCurrent > raycastRate)
                raycastRateCurrent = 1;

            // Eases curSpeed up along the inherited brakeCurve over accelerationRate seconds from
            // moveStart.
            if (canMove && curSpeed < MoveSpeed)
            {
                var fracComplete = Mathf.Clamp01((Time.time - moveStart) / accelerationRate);
                curSpeed = MoveSpeed * brakeCurve.Evaluate(fracComplete);
            }

            // A frightened pedestrian keeps its speed even when told to stop.
            if (!canMove && curSpeed > 0 && !isScared)
            {
                curSpeed = 0;
                transform.GetChild(0).GetComponent<Animator>().SetFloat("MovingSpeed", 0);
            }
        }
    }

    /// <summary>
    /// Handles a pedestrian closer than stopDistance ahead, and only one walking the same way
    /// matters. If that one is held up by the player, this one waits too. Otherwise this one pauses
    /// for half a second and resumes slower, at a speed from 1.2 (or 3 when scared) up to the
    /// other's speed minus 0.2, so it trails behind. Nothing happens when the other one is scared.
    /// </summary>
    void HittingObject()
    {
        Pedestrian tempPedestrian = hit.transform.GetComponent<Pedestrian>();

        if (WalkClockWise != tempPedestrian.WalkClockWise)
        {
            opposite = true;
        }

        if (WalkClockWise == tempPedestrian.WalkClockWise)
        {
            if (tempPedestrian.HitPlayer)
            {
                SwitchCanMove(false);
            }
            else if (!tempPedestrian.isScared && !isScared && canDo)
            {
                canDo = false;
                // For example, another pedestrian at 1.8 gives a speed from 1.2 to 1.6.
                moveSpeedHolder = Random.Range(1.2f, tempPedestrian.MoveSpeed - 0.2f);
                MoveSpeed = 0;
                canMove = false;
                StartCoroutine(WaitToMove());
                curSpeed = 0;
                Animator.SetFloat("MovingSpeed", curSpeed);
                opposite = false;
            }
            else if (!tempPedestrian.isScared && isScared && canDo)
            {
                canDo = false;
                moveSpeedHolder = Random.Range(3f, tempPedestrian.MoveSpeed - 0.2f);
                MoveSpeed = 0;
                canMove = false;
                StartCoroutine(WaitToMove());
                curSpeed = 0;
                Animator.SetFloat("MovingSpeed", curSpeed);
                opposite = false;
            }
        }
    }

    /// <summary>
    /// Resumes after the half-second pause at no less than 0.7 and starts at a quarter of that: a
    /// held speed of 1.4 gives curSpeed 0.35, which the FixedUpdate easing then works on.
    /// </summary>
    IEnumerator WaitToMove()
    {
        yield return new WaitForSeconds(0.5f);
        MoveSpeed = Mathf.Max(moveSpeedHolder,0.7f);
        canMove = true;
        moveSpeedHolder = 0;
        curSpeed = MoveSpeed * 0.25f;
        Animator.SetFloat("MovingSpeed", (curSpeed / 2.85f - 0.35f) + 1f);
        canDo = true;
    }


    public void DisableRagdoll()
    {
        foreach (Rigidbody rigi in myRagdoll)
        {
            rigi.isKinematic = true;
            rigi.useGravity = false;
        }
        myCollider.isTrigger = false;
        Animator.enabled = true;
        SwitchCanMove(true);
        ragdollEnabled = false;
    }

    public void SetAlive()
    {
        alive = true;
        Health = MaxHealth;
    }

    /// <summary>
    /// Hands the body to physics, turns the box collider into a trigger and stops the animator,
    /// path movement and FixedUpdate's logic; it also marks the pedestrian dead.
    /// </summary>
    public void EnableRagdoll()
    {
        foreach (Rigidbody rigi in myRagdoll)
        {
            rigi.isKinematic = false;
            rigi.useGravity = true;
        }
        myCollider.isTrigger = true;
        Animator.enabled = false;
        SwitchCanMove(false);
        ragdollEnabled = true;
        alive = false;
        Health = 0;
    }

    /// <summary>
    /// Needs two unseen checks 1.5 seconds apart before it frees its slot in the manager's count
    /// and deactivates; a visible check, or CannotDestroy, starts a fresh round instead.
    /// </summary>
    IEnumerator CheckInvisible()
    {
        yield return new WaitForSeconds(1.5f);

        if (!objRenderer.isVisible)
        {
            yield return new WaitForSeconds(1.5f);

            if (!objRenderer.isVisible)
            {
                if (!CannotDestroy)
                {
                    PedestrianManager.instance.spawnedCount--;
                    gameObject.SetActive(false);
                }
                else
                {
                    StartCoroutine(CheckInvisible());
                }
            }
            else
            {
                StartCoroutine(CheckInvisible());
            }
        }
        else
        {
            StartCoroutine(CheckInvisible());
        }
    }

    /// <summary>
    /// The Fire flag lives on the player's animator, so the first of these coroutines to finish
    /// clears it for every pedestrian.
    /// </summary>
    IEnumerator RunAwayInFear()
    {
        yield return new WaitForSeconds(2f);
        PlayerAnimator.SetBool("Fire", false);
        isScared = false;
    }

    /// <summary>
    /// Give damage to this game object, the amount and how it
    /// will react (if it dies).
    /// </summary>
    /// <param name="amount">amount of damage</param>
    /// <param name="hitPos">position where it got hit, in world space</param>
    /// <param name="useHit">if the hit effect will be used or not</param>
    /// <param name="lookAt">when showing the hit effect, use this
    /// as reference to look at</param>
    public void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt)
    {
        if (alive)
        {
            IsAlerted = true;
            Health -= amount;
            // The hit sound follows 0.2 seconds later, and only if the shared sound lock is free.
            Invoke("PlayHitSound", 0.2f);
            if (Health <= 0)
            {
                // The integer range excludes 6, so 1 to 5 cash drops fall.
                int moneyToDrop = UnityEngine.Random.Range(1, 6);
                for (int i = 0; i < moneyToDrop; i++)
                {
                    Instantiate(cashDropPrefab, new Vector3(transform.position.x + Random.Range(-dropRange, dropRange), transform.position.y, transform.position.z + Random.Range(-dropRange, dropRange)), Quaternion.identity);

                }

                alive = false;
                Health = 0;
                EnableRagdoll();
            }
        }

        // Blood shows on any hit with useHit set, whether the pedestrian is dead or alive.
        if (useHit)
        {
            GameObject hitParticle = Instantiate(bloodFX, hitPos, Quaternion.identity);

            hitParticle.transform.LookAt(lookAt, Vector3.up);
        }
    }

    /// <summary>
    /// Return true if this is alive.
    /// </summary>
    /// <returns>true if alive</returns>
    public bool IsAlive()
    {
        return alive;
    }

    /// <summary>
    /// Needs canSound free and no earlier scream since Init; the lock is then held for the clip's
    /// length plus 0.2 seconds.
    /// </summary>
    public void TryRunAwaySound()
    {
        if (canSound && !PlayedOnce)
        {
            PlayedOnce = true;
            int Rnd = UnityEngine.Random.Range(0, RunAwaySounds.Length);
            AudioPlayer.PlayOneShot(RunAwaySounds[Rnd]);
            canSound = false;
            StartCoroutine(ResetSound(RunAwaySounds[Rnd]));
        }
    }

    void PlayHitSound()
    {
        if (canSound)
        {
            int Rnd = UnityEngine.Random.Range(0, HitSounds.Length);
            AudioPlayer.PlayOneShot(HitSounds[Rnd]);
            canSound = false;
            StartCoroutine(ResetSound(HitSounds[Rnd]));
        }
    }

    /// <summary>
    /// Frees the lock shared by both sounds once the clip has played, plus a margin.
    /// </summary>
    IEnumerator ResetSound(AudioClip clip)
    {
        yield return new WaitForSeconds(clip.length + 0.2f);
        canSound = true;
    }
}
