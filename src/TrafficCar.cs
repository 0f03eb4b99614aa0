using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled traffic car. It drives along the nodes as NPC does until it leaves traffic: unseen
/// for two checks in a row, or DestroyTime seconds after exploding.
/// </summary>
public class TrafficCar : NPC
{
    public bool usingUnityCar;
    public float DestroyTime = 10;
    public bool CanEnter = true;
    public bool CannotDestroy;

    private bool exploded;
    private int checkId;
    private float checkRate = 1.5f;

    /// <summary>
    /// Runs after each spawn. A new call replaces the visibility check of the previous one.
    /// </summary>
    public void Init()
    {
        // A car back in traffic form (TrafficCar enabled again) is no longer driven.
        if (enabled)
            usingUnityCar = false;
        exploded = false;
        destroyLater = false;

        CarHealth health = GetComponent<CarHealth>();
        if (health != null && health.parent != null && !health.IsAlive())
            health.Reset();

        checkId++;
        StartCoroutine(CheckInvisible(checkId));
    }

    public override void Update()
    {
        // The mesh sits on a child, so visibility is read here rather than from NPC's messages.
        isRendered = IsSeen();
        if (!exploded)
            base.Update();
    }

    public override void FixedUpdate()
    {
        if (!exploded)
            base.FixedUpdate();
    }

    public void CarExploded()
    {
        exploded = true;
        canMove = false;
        curSpeed = 0;
        if (fromPoint != null)
            fromPoint.inUse = false;
        if (toPoint != null)
            toPoint.inUse = false;
        checkId++;
        StartCoroutine(ReturnAfterExplosion(checkId));
    }

    IEnumerator ReturnAfterExplosion(int id)
    {
        yield return new WaitForSeconds(DestroyTime);
        if (id == checkId)
            LeaveTraffic();
    }

    IEnumerator CheckInvisible(int id)
    {
        int unseenChecks = 0;
        while (id == checkId)
        {
            yield return new WaitForSeconds(checkRate);
            if (id != checkId)
                yield break;

            if (IsSeen() || CannotDestroy || IsPlayerDriving())
                unseenChecks = 0;
            else
                unseenChecks++;

            if (unseenChecks >= 2)
            {
                LeaveTraffic();
                yield break;
            }
        }
    }

    void LeaveTraffic()
    {
        checkId++;
        destroyLater = false;
        gameObject.SetActive(false);
        CarManager.instance.spawnedCount--;

        // Reset while inactive so the pooled car comes back whole.
        CarHealth health = GetComponent<CarHealth>();
        if (health != null && health.parent != null && !health.IsAlive())
            health.Reset();
    }

    bool IsSeen()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            if (r.isVisible)
                return true;
        }
        return false;
    }

    bool IsPlayerDriving()
    {
        if (!usingUnityCar)
            return false;
        AxisCarController controller = GetComponentInChildren<AxisCarController>();
        return controller != null && controller.inputEnabled;
    }
}
