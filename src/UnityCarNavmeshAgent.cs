using UnityEngine;
using System;
using System.Collections;

public class UnityCarNavmeshAgent : MonoBehaviour {

    // Navigation agent for pathfinding
    private NavMeshAgent navMesh;
    private Transform _transform;

	// The target the AI will move towards
	public Transform target;

    private AxisCarController carController;

    // The various ways the AI car can react
    // Each state has their own set of parameters and requirements
    // that must be met in order for the AI to move into that state
    public enum State
    {
        DriveStraight,
        AvoidObstacle,
        TurnAround,
        TurnTowards,
        StopCar,
        SeekTarget,
    }

    // State Jobs
    private Job driveStraight;
    private Job avoidObstacle;
    private Job turnAround;
    private Job turnTowards;
    private Job stopCar;
    private Job seekTarget;

    private float steerAngle;

    // The current state the AI is experiencing
    private State _state;
    public State state
    {
        get {
            return _state;
        }
        set {
            // Exit the state we're coming out of
            ExitState(_state);

            _state = value;

            // Enter the new state
            EnterState(_state);
        }
    }

    void Awake() {
        navMesh = GetComponent<NavMeshAgent>();

        carController = GetComponent<AxisCarController>();

        // Rotation and position updates are off so the agent only plans the path. The car
        // controller moves and turns the body.
        navMesh.updateRotation = false;
        navMesh.updatePosition = false;
        _transform = transform;
        // Setting through the property first runs ExitState on the default DriveStraight, before
        // any job exists, which is why the kill calls check for null.
        state = State.DriveStraight;
    }

    /// <summary>
    /// Enter all our states' events here
    /// </summary>
    /// <param name="stateEntered"></param>
    void EnterState(State stateEntered)
    {
        switch (stateEntered)
        {
            case State.DriveStraight:
                // Jobs are rebuilt on every entry and killed on exit, so re-entering DriveStraight
                // never leaves two steering loops running.
                driveStraight = new Job(DriveStraight(), true);
                seekTarget = new Job(SeekTarget(()=> {
                    Debug.Log("Seeking");
                    state = State.TurnTowards;
                }), true);
                break;
        }
    }

    /// <summary>
    /// Exit all our states' events here
    /// </summary>
    /// <param name="stateExited"></param>
    void ExitState(State stateExited)
    {
        switch (stateExited)
        {
            case State.DriveStraight:
                if (driveStraight != null)
                    driveStraight.kill();
                if (seekTarget != null)
                    seekTarget.kill();

                break;
        }
    }


    void FixedUpdate()
    {
        switch (state)
        {
            case State.DriveStraight:
                // Full throttle every physics step. Steering comes from the coroutine's last
                // result, and target must be assigned before the first step.
                carController.Move(steerAngle, 1);
                navMesh.SetDestination(target.position);
                break;
        }
    }

    // There is no equation for the AI to drive forward in a straight line, so we task him with it
    // Every frame we just move him forward, this instructions never die
    IEnumerator DriveStraight()
    {
        while (true)
        {
            Vector3 targetDir = transform.position - target.position;                       // Direction to target
            float maxAngle = carController.GetSteeringAngle();                                      // maximum steer angle
            // targetDir points from target to car, so it is measured against -forward. With a 30
            // degree max and a 15 degree offset this gives 0.5. Offsets over 30 give 1.
            float angle = Mathf.Min(maxAngle, Vector3.Angle(-transform.forward, targetDir));    // current angle we have to move
            angle /= maxAngle;                                                              // Get inverted percentage to max angle
            // Positive dot means the target lies to the left, so the steer value turns negative.
            if (Vector3.Dot(transform.right, targetDir) > 0)                                // Found out which way we should steer
                angle = -angle;
            steerAngle = angle;                                                             // Saved angle so the fixed update method can use it

            // Waiting zero seconds resumes on a later frame, so steering is recomputed about once
            // per frame.
            yield return new WaitForSeconds(0);
        }
    }

    IEnumerator SeekTarget(Action onComplete)
    {
        yield return new WaitForSeconds(1);
    }
}
