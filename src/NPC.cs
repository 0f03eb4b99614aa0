/*
 * Drives a car along a graph of Node objects: it moves toward the current target node, and on
 * arrival UpdatePoint picks a random connection of that node as the next target, setting inUse on
 * the nodes it holds and clearing it on those it leaves. FixedUpdate casts three forward rays
 * against RayCastLayers; a hit stops the car, and curSpeed ramps up or down along brakeCurve over
 * accelerationRate seconds from the moment canMove last changed. Update then moves and turns the
 * car at curSpeed. Nothing moves until SetNode has run or toPoint is set, because UpdatePoint
 * returns early while both are null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NPC : MonoBehaviour {

    public bool visible = true;
    protected Vector3 startPos = Vector3.zero;
    protected Vector3 endPos = Vector3.zero;
    private float rotateSpeed = 3.0f;   //These two can be changed if you want to control how the car moves!
    public float MoveSpeed = 1.5f;      //These two can be changed if you want to control how the car moves!
    [HideInInspector]
    public bool canMove = true;
    public float accelerationRate = 3;
    private int updateCounter;
    public bool isRendered;
    public bool destroyLater;
    public Node fromPoint;
    public Node toPoint;
    public bool PlayerCar;
    protected float startTime;
    protected float journeyLength;
    protected float fracJourney;
    private Quaternion targetRotation;
    private bool completed;
    public bool isClockWise;
    public bool disabled;
    public LayerMask RayCastLayers;
    [HideInInspector]
    public float moveStart;
    [HideInInspector]
    public float curSpeed;
    public AnimationCurve brakeCurve;


    /// <summary>
    /// Acts only on an active object with a non-null node. It faces the node's first connection,
    /// then makes the node the new start; UpdatePoint picks the target at random, so it need not be
    /// the connection faced here.
    /// </summary>
    public void SetNode(Node node) {
        if (gameObject.activeSelf && node != null) {
            if (node.NodeConnections.Count > 0) {
                gameObject.transform.rotation = Quaternion.LookRotation(node.NodeConnections[0].transform.position - transform.position);               
            }
            canMove = true;
            UpdatePoint(node);
        }
    }



    public virtual void FixedUpdate() {

        if (Application.isEditor) {
            Debug.DrawRay(transform.position + new Vector3(0, 1f, 0), transform.forward * 10, Color.green);
            Debug.DrawRay(transform.position + new Vector3(0, 1f, 0), (Quaternion.AngleAxis(25, transform.up) * transform.forward) * 7, Color.green);
            Debug.DrawRay(transform.position + new Vector3(0, 1f, 0), (Quaternion.AngleAxis(-25, transform.up) * transform.forward) * 7, Color.green);
        }

        // All rays start 1 unit above the pivot. The straight ray reaches 10 units and the two
        // rays at plus and minus 25 degrees reach 7, and the first hit skips the rest.
        if (Physics.Raycast(transform.position + new Vector3(0, 1f, 0), transform.forward, 10, RayCastLayers)) {
            SwitchCanMove(false);
        }
        else if (Physics.Raycast(transform.position + new Vector3(0, 1f, 0), (Quaternion.AngleAxis(25, transform.up) * transform.forward), 7, RayCastLayers)) {
            SwitchCanMove(false);
        }
        else if (Physics.Raycast(transform.position + new Vector3(0, 1f, 0), (Quaternion.AngleAxis(-25, transform.up) * transform.forward), 7, RayCastLayers)) {
            SwitchCanMove(false);
        }
        else {
            SwitchCanMove(true);
        }

        // Acceleration, for example with accelerationRate 3 and 1.5 s since moveStart: t = 0.5 and
        // curSpeed = MoveSpeed * brakeCurve(0.5). Once curSpeed reaches MoveSpeed this stops
        // updating.
        if (canMove && curSpeed < MoveSpeed) {
            float t = Mathf.Clamp01((Time.time - moveStart) / accelerationRate);
            curSpeed = MoveSpeed * brakeCurve.Evaluate(t);
        }

        // Braking uses the same clock with the curve inverted, so the speed falls from MoveSpeed
        // toward zero as t goes to 1.
        if (!canMove && curSpeed > 0) {
            float t = Mathf.Clamp01((Time.time - moveStart) / accelerationRate);
            curSpeed = MoveSpeed * (1 - brakeCurve.Evaluate(t));
        }
    }

    public virtual void SwitchCanMove(bool state) {

        // FixedUpdate calls this every step, so the early return keeps moveStart from being reset
        // while the state is unchanged.
        if (canMove == state)
            return;
        canMove = state;
        moveStart = Time.time;
    }

    public virtual void Update() {
        UpdateMoveLogic();
    }


    public void UpdateMoveLogic() {
        // A stopped car still coasts until curSpeed drops below 0.05.
        if (!canMove && curSpeed < 0.05f)
            return;
       

        // Start and end are equal before any route exists, since both begin at zero, so this asks
        // for one.
        if (endPos == startPos) {
            UpdatePoint();
        }
        else if (endPos != startPos) {    //if destination is not reached, then update position
            MoveNPC();
        }
    }



    public virtual void MoveNPC() {

        if (disabled)
            return;
        if (float.IsNaN(endPos.x) == false) {   //validity check
            Vector3 newPosition = Vector3.MoveTowards(transform.position, endPos, curSpeed * Time.deltaTime);
            if (float.IsNaN(newPosition.x) == false && float.IsNaN(newPosition.y) == false && float.IsNaN(newPosition.z) == false)
                transform.position = newPosition;
        }


        // Arrival is a squared distance under 0.1 units, which avoids a square root, and it
        // advances to the next node.
        if ((transform.position - endPos).sqrMagnitude < 0.1f * 0.1f) {     //if we reached the end, then reset everything
           UpdatePoint();
        }

        if (transform.position != endPos) {  //if we are still moving, then update the rotationss
            targetRotation = Quaternion.LookRotation(endPos - transform.position);
            // Capped at 1 so a long frame can't overshoot the Lerp.
            float step = Mathf.Min(rotateSpeed * Time.deltaTime, 1);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, step);
        }
    }


    // we need to reset position data that was used for interpolation
    public virtual void UpdatePoint(Node _startPoint = null) {

        if (_startPoint == null && toPoint == null)
            return;

        // With no argument, the node just reached (toPoint) becomes the new start.
        Node startPoint = _startPoint == null ? toPoint : _startPoint;

        List<Node> nodes = new List<Node>(startPoint.NodeConnections);

        if (startPoint.NodeConnections.Count == 0) {
            return;
        }

        // Releases the node being left before taking the new one.
        if (fromPoint != null) {
            fromPoint.inUse = false;
        }

        fromPoint = startPoint;
        fromPoint.inUse = true;
                
        // The old target is often the new start, which stays in use.
        if (toPoint != null && toPoint != fromPoint) {
            toPoint.inUse = false;
        }

        // Range excludes its upper bound, so the index is 0 to Count - 1. The choice ignores inUse
        // and may lead straight back.
        toPoint = nodes[UnityEngine.Random.Range(0, nodes.Count)];
        toPoint.inUse = true;

        if (toPoint == null)
            return;

        // With new positions set, the next UpdateMoveLogic moves instead of calling UpdatePoint
        // again.
        startPos = fromPoint.transform.position;
        endPos = toPoint.transform.position;
    }



    /// <summary>
    /// MoveNPC checks this flag and returns early while the component is disabled.
    /// </summary>
    void OnDisable() {
        disabled = true;
    }

    void OnEnable() {
        disabled = false;
    }

    /// <summary>
    /// Tracks whether any camera renders this object.
    /// </summary>
    void OnBecameVisible() { isRendered = true; }
    void OnBecameInvisible() { isRendered = false; }
}
