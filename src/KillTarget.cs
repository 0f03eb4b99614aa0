/*
 * Runs a mission to kill one randomly chosen pedestrian or traffic car. SetLoc caches every
 * KillTargetStartSpots object and moves the mission enabler to one of them. ChooseObjective picks
 * a pooled pedestrian or car, moves it to a random node and configures it, then SetObjective wraps
 * it in a Target and claims the mission slot in MissionManager. SetNewLocation moves StartObject
 * to a different start spot and clears the flags that protected the target, and AbortMission hands
 * cleanup to the Target's QuitEarly.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillTarget : Mission
{
    public GameObject           killTarget;
    [HideInInspector]
    public MapIcon              Icon;
    public GameObject           IconPrefab, Map;
    public Minimap              MiniMapMap;
    public Text                 objectiveText;
    private Target              ObjectiveTarget;
    public GameObject           missionRewardPanel, killTargetPanel;
    public PedestrianSpawn      pedestrianSpawner;
    public CarSpawn             carSpawner;
    /// <summary>
    /// Filled by SetLoc and indexed by SetNewLocation, so SetLoc must have run first.
    /// </summary>
    private GameObject[]        StartSpots;

    public GameObject StartObject;

    /// <summary>
    /// Per-instance memory for generateRandomNumber, unlike the static one in KillFrenzy.
    /// </summary>
    int lastRandomNumber;
    public override void SetLoc()
    {
        StartSpots = GameObject.FindGameObjectsWithTag("KillTargetStartSpots");
        missionEnabler.transform.position = StartSpots[UnityEngine.Random.Range(0, StartSpots.Length)].transform.position;
    }

    public void ChooseObjective()
    {
        if(!MissionManager.instance.IsCurrentlyOnAMission)
        {
            if (missionEnabler.isDaily && !missionEnabler.dailyWon)
                AnalyticsHandler.instance.LogEvent("Mission Started", "Daily");
            else
                AnalyticsHandler.instance.LogEvent("Mission Started", "Kill Target");
            // Range(0, 2) yields 0 or 1, so the two branches cover every case with even odds.
            int rand = UnityEngine.Random.Range(0, 2);
            if (rand == 0)
            {
                ChoosePedestrian();
            }
            else if (rand == 1)
            {
                ChooseCar();
            }
        }
    }

    void ChoosePedestrian()
    {
        int pedestrianNode          = UnityEngine.Random.Range(0, PedestrianManager.instance.AllPedestrianNodes.Count);
        int randomSpawn             = UnityEngine.Random.Range(0, pedestrianSpawner.poolList.Count);
        // Reuses a random pedestrian from the pool and teleports it onto a random pedestrian node.
        killTarget                  = pedestrianSpawner.poolList[randomSpawn].gameObject;
        killTarget.transform.position = PedestrianManager.instance.AllPedestrianNodes[pedestrianNode].transform.position;
        killTarget.transform.rotation = PedestrianManager.instance.AllPedestrianNodes[pedestrianNode].transform.rotation;
        killTarget.SetActive(true);
        Pedestrian pedScript        = killTarget.GetComponent<Pedestrian>();
        pedScript.SetNode(PedestrianManager.instance.AllPedestrianNodes[pedestrianNode]);
        // The node's parent must carry a NodeNetwork; its direction sets WalkClockWise below.
        NodeNetwork walkNode        = PedestrianManager.instance.AllPedestrianNodes[pedestrianNode].transform.parent.GetComponent<NodeNetwork>();
        pedScript.MoveSpeed         = UnityEngine.Random.Range(1f, 2f);
        pedScript.curSpeed          = pedScript.MoveSpeed;
        pedScript.Init();
        pedScript.DisableRagdoll();
        pedScript.PlayerAnimator    = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        // Maps walking speed to animation rate. Speed 1.5 gives 1.5 / 2.85 - 0.35 + 1, about 1.18,
        // and the 1 to 2 speed range gives about 1.00 to 1.35.
        pedScript.Animator.SetFloat("MovingSpeed", pedScript.curSpeed / 2.85f - 0.35f + 1f);
        pedScript.Animator.SetFloat("HeavyWalk", UnityEngine.Random.Range(0f, 1f));
        pedScript.WalkClockWise     = walkNode.IsClockWise;
        pedScript.SetAlive();
        // Stays set until SetNewLocation clears it.
        pedScript.CannotDestroy     = true;
        
        SetObjective();
    }

    void ChooseCar()
    {
        int randomNode  = UnityEngine.Random.Range(0, CarManager.instance.AllTrafficNodes.Count);
        int randomSpawn = UnityEngine.Random.Range(0, carSpawner.poolList.Count);
        
        killTarget = carSpawner.poolList[randomSpawn].gameObject;
        killTarget.transform.position = CarManager.instance.AllTrafficNodes[randomNode].transform.position;
        killTarget.transform.rotation = CarManager.instance.AllTrafficNodes[randomNode].transform.rotation;
        killTarget.SetActive(true);
        TrafficCar carScript    = killTarget.GetComponent<TrafficCar>();
        carScript.SetNode(CarManager.instance.AllTrafficNodes[randomNode]);
        carScript.MoveSpeed     = UnityEngine.Random.Range(5f, 10f);
        carScript.Init();
        // As with the pedestrian, this stays set until SetNewLocation clears it.
        carScript.CannotDestroy = true;
        // The player cannot enter the target car, nor does it leave traffic, until SetNewLocation
        // releases it.
        carScript.CanEnter = false;
        SetObjective();
    }

    void SetObjective()
    {
        // The Target lives on its own empty GameObject and holds both the chosen object and a
        // reference to this mission.
        GameObject objectContainer  = new GameObject();
        ObjectiveTarget             = objectContainer.AddComponent<Target>();
        ObjectiveTarget.targetObject= killTarget;
        ObjectiveTarget.missionStarter = this;
        ObjectiveTarget.Init();
        // The mission slot is claimed only after the Target is initialised; the enabler is then
        // marked started and disabled.
        MissionManager.instance.IsCurrentlyOnAMission = true;
        MissionManager.instance.currentMission = this;
        missionEnabler.MissionStarted = true;
        missionEnabler.enabled = false;
        MissionManager.instance.DisableOrEnableMissions(false);
        ObjectiveTarget.SetDot();
    }

    public void SetNewLocation()
    {
        // Picks a start spot that differs from the last one this method returned, whenever there
        // are at least two.
        int rand = generateRandomNumber(0, StartSpots.Length);
        StartObject.transform.position = StartSpots[rand].transform.position;
        StartObject.SetActive(true);
        MissionManager.instance.DisableOrEnableMissions(true);
        missionEnabler.MissionStarted = false;
        // Restores the normal flags on whichever kind of target was chosen.
        if(killTarget.GetComponent<TrafficCar>() != null)
        {
            killTarget.GetComponent<TrafficCar>().CanEnter = true;
            killTarget.GetComponent<TrafficCar>().CannotDestroy = false;
        }
        if (killTarget.GetComponent<Pedestrian>() != null)
            killTarget.GetComponent<Pedestrian>().CannotDestroy = false;
    }

    /// <summary>
    /// Same rule as KillFrenzy.generateRandomNumber: an int in [min, max) that differs from the
    /// last return, or min when the range has one value or none. The first call over a wider range
    /// never returns 0.
    /// </summary>
    public int generateRandomNumber(int min, int max)
    {
        if (max - min <= 1)
        {
            lastRandomNumber = min;
            return min;
        }
        int newNumber = lastRandomNumber;
        while (newNumber == lastRandomNumber)
        {
            newNumber = UnityEngine.Random.Range(min, max);
        }
        lastRandomNumber = newNumber;
        return newNumber;
    }
    

    public override void AbortMission()
    {
        AnalyticsHandler.instance.LogEvent("Mission Aborted", "Kill Target");
        // Cleanup is left to the Target wrapper's QuitEarly.
        ObjectiveTarget.QuitEarly();
    }
}
