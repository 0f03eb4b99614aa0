// Stand-in for the vehicle physics package (UnityCar): AxisCarController, a plain bicycle-model car that
// moves its body from throttle and steering, and CarCameras, the helicopter's chase camera.
using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

public class AxisCarController : MonoBehaviour
{
    public bool inputEnabled;                 // player-driven: reads the "Horizontal"/"Vertical" axes
    public float steering;                    // -1..1
    public float throttle;                    // -1..1 (negative: brake / reverse)
    public float maxSteeringAngle = 30f;      // degrees
    public float maxSpeed = 120f;             // km/h
    public float maxReverseSpeed = 30f;       // km/h
    public float acceleration = 8f, braking = 15f, rolling = 3f;  // m/s^2
    public float wheelBase = 2.6f;            // m

    float speed;                              // m/s along forward
    bool hadInput;
    Rigidbody body;

    void Awake() { body = GetComponent<Rigidbody>(); }

    public float GetSpeed() { return speed * 3.6f; }   // signed, km/h
    public float GetSteeringAngle() { return maxSteeringAngle; }

    public void Move(float steer, float accel)
    {
        steering = Mathf.Clamp(steer, -1f, 1f);
        throttle = Mathf.Clamp(accel, -1f, 1f);
    }

    void FixedUpdate()
    {
        if (inputEnabled)
            Move(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
        else if (hadInput) Move(0f, 0f);      // input switched off: the car is let go
        hadInput = inputEnabled;
        float dt = Time.fixedDeltaTime;
        bool physical = body != null && !body.isKinematic;
        if (physical) speed = Vector3.Dot(body.velocity, transform.forward);

        float goal = throttle >= 0f ? throttle * maxSpeed / 3.6f : throttle * maxReverseSpeed / 3.6f;
        float rate = throttle == 0f ? rolling : (goal * speed < 0f ? braking : acceleration);
        speed = Mathf.MoveTowards(speed, goal, rate * dt);

        float yaw = speed * Mathf.Tan(steering * maxSteeringAngle * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg * dt;
        transform.rotation = transform.rotation * Quaternion.Euler(0f, yaw, 0f);

        Vector3 fwd = transform.forward;
        if (physical)
        {
            Vector3 v = body.velocity;
            body.velocity = new Vector3(fwd.x * speed, v.y, fwd.z * speed);
        }
        else transform.position += fwd * (speed * dt);
    }
}

public class CarCameras : MonoBehaviour
{
    public Transform target;
    public float distance = 12f, height = 5f, damping = 3f;

    void LateUpdate()
    {
        if (target == null) return;
        Vector3 back = target.forward;
        back.y = 0f;
        back = back.sqrMagnitude > 1e-4f ? back.normalized : Vector3.forward;
        Vector3 want = target.position - back * distance + Vector3.up * height;
        transform.position = Vector3.Lerp(transform.position, want, Mathf.Clamp01(damping * Time.deltaTime));
        Vector3 look = target.position - transform.position;
        if (look.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(look);
    }
}
