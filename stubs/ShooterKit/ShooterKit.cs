// Stand-in for the third-person shooter kit: player setup/input, carried guns and the hud's weapon menu,
// gun hold offsets, the kit's state machine behaviour base and the third-person camera.
using System.Collections.Generic;
using UnityEngine;

public class SetupAndUserInput : MonoBehaviour
{
    // Hooks a state machine behaviour of this player's animator to the player, as the kit does at setup.
    public void InitSMB(CustomSMB smb)
    {
        smb.userInput = this;
        smb.Init(GetComponent<Animator>());
    }
}

public class PlayerAtts : MonoBehaviour
{
    public GameObject cGun;                          // gun in hand (null when none)
    public List<GameObject> Guns = new List<GameObject>();
    public HUD hud;

    void Awake()
    {
        if (hud == null) hud = FindObjectOfType<HUD>();
        if (hud == null) hud = gameObject.AddComponent<HUD>();
    }
}

// The hud's weapon menu: a weapon takes the next free slot; refused (-1) when already there or all
// Capacity slots are taken.
public class HUD : MonoBehaviour
{
    public const int Capacity = 8;
    public List<GameObject> weaponMenu = new List<GameObject>();

    public int AddGoToMenu(GameObject weapon)
    {
        if (weapon == null || weaponMenu.Contains(weapon) || weaponMenu.Count >= Capacity) return -1;
        weaponMenu.Add(weapon);
        return weaponMenu.Count - 1;
    }
}

public class GunAtt : MonoBehaviour
{
    public Vector3 rightHandHoldPosFix;
    public Vector3 rightHandHoldRotFix;
}

public class CustomSMB : StateMachineBehaviour
{
    public SetupAndUserInput userInput;
    public virtual void Init(Animator anim) { }
}

// Orbit camera behind target (the "Player"-tagged object if unset) at yaw/pitch.
public class TPSCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 4f, height = 1.6f;
    public float yaw, pitch;

    void Start()
    {
        if (target == null)
        {
            GameObject p = GameObject.FindGameObjectWithTag("Player");
            if (p != null) target = p.transform;
        }
    }

    public void ResetAngle(float yaw) { this.yaw = yaw; pitch = 0f; }

    void LateUpdate()
    {
        if (target == null) return;
        Quaternion rot = Quaternion.Euler(pitch, yaw, 0f);
        transform.position = target.position + Vector3.up * height - rot * Vector3.forward * distance;
        transform.rotation = rot;
    }
}
