using UnityEngine;

/// <summary>
/// The parts and tuning of the helicopter that ApacheUserController flies.
/// </summary>
[System.Serializable]
public class ApacheData
{
    public Rigidbody rigidBody;
    public AudioSource rotorSound;
    // Degrees per second.
    public float rotorSpeed = 1200f;
    // Degrees per second of yaw at full turn input.
    public float rotationSpeed = 60f;
    // A squared speed: 100 means a crash above 10 m/s destroys the helicopter.
    public float speedThreshold = 100f;
    public GameObject body;
    public HeliCamera heliCam;
    public GameObject gun;
}
