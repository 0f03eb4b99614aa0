/*
 * Runs a timed mission in which the player must kill a random mix of spawned AI enemies,
 * pedestrians and traffic cars. StartMission splits NumberOfTargets into three quotas and spawns
 * the AI near the player. It then wraps every pooled pedestrian and car, and each spawned AI, in a
 * KillFrenzyTarget; each wrapper registers itself in FrenzyTargets and calls CheckTargets once
 * when its target dies. CheckTargets counts kills down against each quota and calls MissionWon
 * when all three reach zero. MissionWon pays the reward and, like AbortMission, finishes in
 * EndMission, which removes the wrappers, resets the counters and hands control back to
 * MissionManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class KillFrenzy : Mission
{    
    public GameObject   ObjectivePanel;
    public Minimap      minimapmap;
    public Map          map;
    public Text         carText, AIText, pedestrianText, missionText;
    /// <summary>
    /// Holds each AI instantiated by SpawnAI. CheckTargets uses membership in this list, not the
    /// tag, to tell an AI kill from a car or pedestrian kill.
    /// </summary>
    [HideInInspector]
    public List<GameObject> targetAI                    = new List<GameObject>();

    /// <summary>
    /// Filled by KillFrenzyTarget.Init as each wrapper registers itself, then walked and cleared by
    /// EndMission.
    /// </summary>
    public List<KillFrenzyTarget>   FrenzyTargets       = new List<KillFrenzyTarget>();
    public List<GameObject>         AIPrefab            = new List<GameObject>();
    public List<Transform>          MissionLocations    = new List<Transform>();
    /// <summary>
    /// Private and fixed at 1, so the EXP rewards in MissionWon are CalculateEXP of 4, 2 or 1.
    /// </summary>
    private float                   EXPmultiplier       = 1f;
    /// <summary>
    /// When set, SetLoc and ChooseEnemies leave the mission enabler where it is instead of moving
    /// it to one of MissionLocations.
    /// </summary>
    public bool                     tankMission;

    private string text = "Kill the targets before the time runs out!";
    public int NumberOfTargets;
    public GameObject SpawnCollider;
    public GameObject mapIcon;
    public float missionTimeInSeconds;
    /// <summary>
    /// Static, so the memory of the last pick is shared by every KillFrenzy through
    /// generateRandomNumber.
    /// </summary>
    static int                      lastRandomNumber;

    /// <summary>
    /// The totals are the per-group quotas built in ChooseEnemies and SpawnAI. The matching ...Left
    /// fields count down from them in CheckTargets.
    /// </summary>
    private int                     totalCars;
    private int                     totalPedestrians;
    private int                     totalAI;
    private int                     carsLeft;
    private int                     pedsLeft;
    private int                     AILeft;
    public GameObject               RewardPanel;
    public GameObject               missionRewardPanel;
    public GameObject               FailedPanel;
    private GameObject              Player;
    private GameObject              rewardText;
    private GameObject              rewardTextEXP;
    public float                    SpawnDistance;

    public override void SetLoc()
    {
        // MissionLocations needs at least one entry, since the random index is used without a
        // check.
        if (!tankMission)
            missionEnabler.transform.position = MissionLocations[UnityEngine.Random.Range(0, MissionLocations.Count)].transform.position;    
    }

    public void StartMission()
    {
        // A start request while any mission is active is ignored.
        if (!MissionManager.instance.IsCurrentlyOnAMission)
        {
            // A daily mission that has not yet been won is logged as a daily start; anything else
            // is logged as a regular Kill Frenzy start.
            if (missionEnabler.isDaily && !missionEnabler.dailyWon)
                AnalyticsHandler.instance.LogEvent("Mission Started", "Daily");
            else
                AnalyticsHandler.instance.LogEvent("Mission Started", "Kill Frenzy");
            // The totals are zeroed first because SpawnAI and the split loop in ChooseEnemies only
            // ever increment them.
            totalCars = 0;
            totalPedestrians = 0;
            totalAI = 0;
            ChooseEnemies();
        }
    }
    
    /// <summary>
    /// Creates a red mission icon under the map that follows the target's object. It stores the
    /// icon on the wrapper so a kill can hide it, and adds it to the map's icon list.
    /// </summary>
    public void SetIcons(GameObject icon, KillFrenzyTarget target)
    {
        GameObject iconObject = Instantiate(icon);
        iconObject.transform.SetParent(map.transform, false);
        target.Icon = iconObject.GetComponent<MapIcon>();
        target.Icon.SetColor(Color.red);
        target.Icon.missionIcon     = true;
        target.Icon.target          = target.targetObject.transform;
        map.GetComponent<Map>().icons.Add(target.Icon);
        
    }

    private void ChooseEnemies()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        // Splits the quota with two cuts: extraTargets (0..N) is the AI count, pedestrians fill up
        // to pedTargets (extraTargets..N), and the rest are cars. For N = 5, extra = 2 and
        // pedTargets = 4 give 2 AI, 2 pedestrians and 1 car.
        int extraTargets    = UnityEngine.Random.Range(0, NumberOfTargets + 1);
        int pedTargets      = UnityEngine.Random.Range(0 + extraTargets, NumberOfTargets + 1);
        // Equals the count totalCars reaches in the loop below; here it is only logged.
        int carTarget       = NumberOfTargets - pedTargets;
        Debug.Log(extraTargets);
        Debug.Log(pedTargets);
        Debug.Log(carTarget);
        if (!tankMission)
        {
            // generateRandomNumber avoids picking the same location index as its previous call.
            int randomLoc = generateRandomNumber(0, MissionLocations.Count);
            missionEnabler.gameObject.transform.position = MissionLocations[randomLoc].position;
            missionEnabler.gameObject.transform.rotation = MissionLocations[randomLoc].rotation;
        }

        // Marks this as the current mission and turns other missions off before any target is set
        // up.
        MissionManager.instance.IsCurrentlyOnAMission = true;
        MissionManager.instance.currentMission = this;
        MissionManager.instance.DisableOrEnableMissions(false);
        
        
        CarSpawn CarSpawner = SpawnCollider.GetComponent<CarSpawn>();
        PedestrianSpawn PedestrianSpawner = SpawnCollider.GetComponent<PedestrianSpawn>();

        KillFrenzyTarget targetScript;

        // Only the AI are spawned here. For pedestrians and cars the loop only sets the quota,
        // because those targets come from the existing spawn pools.
        for (int i = 0; i < NumberOfTargets; i++)
        {
            if (i < extraTargets)
            {
                SpawnAI();
            }
            else if(i < pedTargets)
            {
                totalPedestrians++;
            }
            else
            {
                totalCars++;
            }
        }

        // Every pooled pedestrian and car gets a wrapper, active or not, so killing any of them
        // counts toward its group. The quota, not a chosen set, decides when a group is done.
        foreach(GameObject target in PedestrianSpawner.poolList)
        {
            GameObject objectContainer = new GameObject();
            targetScript = objectContainer.AddComponent<KillFrenzyTarget>();
            targetScript.targetObject = target;
            SetTarget(targetScript);
            
        }
        
        foreach (GameObject target in CarSpawner.poolList)
        {
            GameObject objectContainer = new GameObject();
            targetScript = objectContainer.AddComponent<KillFrenzyTarget>();
            targetScript.targetObject = target;
            SetTarget(targetScript);
        }
        // Counters start equal to the quotas, so a group whose quota is 0 is complete from the
        // start.
        carsLeft = totalCars;
        pedsLeft = totalPedestrians;
        AILeft = totalAI;
        timer.StartTimer(missionTimeInSeconds, this);
        ObjectivePanel.SetActive(true);
        SetObjective();
        minimapmap.CreateIcons(false);
    }

    /// <summary>
    /// Places one AI target near the player. It draws cells adjacent to the player's grid cell (the
    /// vehicle's when driving) until one holds objects. If none is found, it falls back to a random
    /// pedestrian node anywhere.
    /// </summary>
    private void SpawnAI(KillFrenzyTarget targetScript = null)
    {
        Vector3 pos = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        Vector2[] adjacentCells;
        if (PlayerManager.instance.IsDriving())
        {
            adjacentCells = SpatialGrid.Instance.AdjacentIndexes(SpatialGrid.Instance.GetIndices(PlayerManager.instance.GetVehicleTransform()));     
        }
        else
        {
            adjacentCells = SpatialGrid.Instance.AdjacentIndexes(SpatialGrid.Instance.GetIndices(PlayerManager.instance.transform));
        }

        int random;
        List<GameObject> cells = new List<GameObject>();
        bool getValidCell = false;
        int i = 0;

        // Gives up after 20 draws so an empty neighbourhood cannot loop forever. Draws are
        // independent, so the same cell may be tried more than once.
        while(!getValidCell)
        {
            random = UnityEngine.Random.Range(0, adjacentCells.Length);
            cells = SpatialGrid.Instance.GetObjectsInCell(adjacentCells[random]);

            if(cells.Count > 0)
            {
                getValidCell = true;
            }
            i++;

            if(i >= 20)
            {
                break;
            }
        }

        if(getValidCell)
        {
            int rand = UnityEngine.Random.Range(0, cells.Count);

            Transform firstSpot = cells[rand].transform;

            // Objects in the cell are expected to carry a Node. If it has a connection, the spawn
            // point lies at a random point on the segment to the first connected node;
            // Random.value 0.25 puts it a quarter of the way along.
            if (cells[rand].GetComponent<Node>().NodeConnections.Count > 0)
            {
                pos = Vector3.Lerp(firstSpot.position, cells[rand].GetComponent<Node>().NodeConnections[0].gameObject.transform.position, UnityEngine.Random.value);
            }
            else
            {
                pos = firstSpot.position;
            }
            // The rotation comes from the node itself, not from the direction of the segment.
            rotation = firstSpot.rotation;
        }
        else
        {
            // Fallback applies the same placement rule to a random node from the whole pedestrian
            // network, which may be far from the player.
            int rand = UnityEngine.Random.Range(0, PedestrianManager.instance.AllPedestrianNodes.Count);
            Transform firstSpot = PedestrianManager.instance.AllPedestrianNodes[rand].transform;
            if (PedestrianManager.instance.AllPedestrianNodes[rand].GetComponent<Node>().NodeConnections.Count > 0)
            {
                pos = Vector3.Lerp(firstSpot.position, PedestrianManager.instance.AllPedestrianNodes[rand].GetComponent<Node>().NodeConnections[0].gameObject.transform.position, UnityEngine.Random.value);
            }
            else
            {
                pos = firstSpot.position;
            }
            rotation = firstSpot.rotation;
        }
        

        GameObject objectContainer  = new GameObject();
        // The wrapper lives on its own empty GameObject, separate from the spawned AI, and
        // KillFrenzyTarget.Update makes it follow the AI.
        GameObject objectSpawn      = Instantiate(AIPrefab[UnityEngine.Random.Range(0, AIPrefab.Count)], pos, rotation);
        targetAI.Add(objectSpawn);
        targetScript                = objectContainer.AddComponent<KillFrenzyTarget>();
        targetScript.targetObject   = objectSpawn;
        // totalAI is counted here, once per spawned AI, rather than in the split loop.
        totalAI++;
        SetTarget(targetScript);
        
    }

    /// <summary>
    /// Init must run after icon and missionFrenzy are set. It registers the wrapper in
    /// FrenzyTargets and, for AI, builds the map icon through SetIcons.
    /// </summary>
    private void SetTarget(KillFrenzyTarget targetScript)
    {
        targetScript.icon = mapIcon;
        targetScript.missionFrenzy = this;
        targetScript.Init();
    }
    
    private void SetObjective()
    {
        // Each label reads remaining/total; for example, 1/3 after two of three cars are
        // destroyed.
        carText.text = carsLeft.ToString() + "/" + totalCars.ToString();
        pedestrianText.text = pedsLeft.ToString() + "/" + totalPedestrians.ToString();
        AIText.text = AILeft.ToString() + "/" + totalAI.ToString();
        missionText.text = text;
        missionText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called by a wrapper once per death. AI kills are matched by membership in targetAI. Other
    /// kills are matched by tag, and only while that group still has kills left, so extra
    /// pedestrians or cars beyond the quota leave the counter at 0.
    /// </summary>
    public void CheckTargets(GameObject killedObject, MapIcon icon, GameObject target)
    {
        if (targetAI.Contains(killedObject))
        {
            
            // The icon is non-null here because every AI wrapper gets one in Init through
            // SetIcons.
            icon.missionIcon = false;
            AILeft--;
        }
        else if (killedObject.tag == "Car" && carsLeft > 0)
        {
            carsLeft--;
        }
        else if (killedObject.tag == "Pedestrian" && pedsLeft > 0)
        {
            pedsLeft--;
        }

        // All three groups at zero means a win; any other state only refreshes the labels.
        if(pedsLeft == 0 && carsLeft == 0 && AILeft == 0)
        {
            MissionWon();
        }
        else

        {
            SetObjective();
        }
    }

    /// <summary>
    /// Hides the objective and shows the failure panel. This method does not call EndMission, so
    /// targets and mission state are not touched here.
    /// </summary>
    public override void TimerIsDone()
    {
        ObjectivePanel.SetActive(false);
        FailedPanel.SetActive(true);
        timer.ResetTimer();
    }

    public override void ExtraTime()
    {
        // Re-shows the objective panel that TimerIsDone hides.
        ObjectivePanel.SetActive(true);
    }

    public override void AbortMission()
    {
        AnalyticsHandler.instance.LogEvent("Mission Aborted", "Kill Frenzy");
        EndMission();
    }

    /// <summary>
    /// Pays the reward, shows the reward panels and ends the mission. The reward text objects are
    /// looked up in missionRewardPanel on each win. If either was never found, its label is
    /// skipped, but the money and EXP are still given.
    /// </summary>
    void MissionWon()
    {
        

        GameObject.Find("AdsAgent").GetComponent<AdsAgent>().ShowAd();
        FindRewardText(missionRewardPanel);
        FindEXPRewardText(missionRewardPanel);
        RewardPanel.SetActive(true);
        missionRewardPanel.SetActive(true);
        SoundManager.instance.PlayMissionWinSound();
        MissionManager.instance.TryRateGame();

        // Only the first win of a daily mission pays the daily rate. It records DailyWon3, then
        // pays $1600 and 4x EXP if DailyWon0 through DailyWon4 are now all set, or $600 and 2x EXP
        // otherwise.
        if(missionEnabler.isDaily && !missionEnabler.dailyWon)
        {
            AnalyticsHandler.instance.LogEvent("Mission Complete", "Daily");
            PlayerPrefsHelper.SetBool("DailyWon3", true);
            missionEnabler.dailyWon = true;
            if (PlayerPrefsHelper.GetBool("DailyWon0") && PlayerPrefsHelper.GetBool("DailyWon1") && PlayerPrefsHelper.GetBool("DailyWon2") && PlayerPrefsHelper.GetBool("DailyWon3") && PlayerPrefsHelper.GetBool("DailyWon4"))
            {
                AnalyticsHandler.instance.LogEvent("Mission Complete", "All Daily Missions Complete");
                if (rewardTextEXP != null)
                    rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(4 * EXPmultiplier).ToString();
                if (rewardText != null)
                    rewardText.GetComponent<Text>().text = "$1600";
                PlayerManager.instance.GiveMoney(1600);
                PlayerPrefs.SetInt("lastCashReward", 1600);
                PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(4 * EXPmultiplier));
                
            }
            else
            {
                if (rewardTextEXP != null)
                    rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(2 * EXPmultiplier).ToString();
                if (rewardText != null)
                    rewardText.GetComponent<Text>().text = "$600";
                PlayerManager.instance.GiveMoney(600);
                PlayerPrefs.SetInt("lastCashReward", 600);
                PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(2 * EXPmultiplier));
            }
        }
        else
        {
            AnalyticsHandler.instance.LogEvent("Mission Complete", "Kill Frenzy");
            if (rewardTextEXP != null)
                rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(1 * EXPmultiplier).ToString();
            // The regular reward is 450 to 550 inclusive. Range(0, 101) gives 0..100, so a roll of
            // 73 pays 500 + 73 - 50 = 523.
            int cash = 500 + UnityEngine.Random.Range(0, 101) - 50;
            if (rewardText != null)
                rewardText.GetComponent<Text>().text = "$" + cash.ToString();
            PlayerManager.instance.GiveMoney(cash);
            PlayerPrefs.SetInt("lastCashReward", cash);
            PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(1 * EXPmultiplier));
        }

        // Cleared so that a later run of this mission takes the regular reward branch.
        missionEnabler.isDaily = false;

        EndMission();
    }

    

    /// <summary>
    /// Undoes the mission for each registered wrapper whose object still exists, then resets
    /// counters and returns control to MissionManager. Pedestrians and cars belong to the pools, so
    /// only dead ones are deactivated and their manager's spawnedCount lowered; living ones stay in
    /// play.
    /// </summary>
    private void EndMission()
    {
        foreach(KillFrenzyTarget frenzyTarget in FrenzyTargets)
        {
            if (frenzyTarget.targetObject != null)
            {
                if (frenzyTarget.targetObject.tag == "AI_Enemy")
                {
                    // KillYourself runs at once up to its first yield, which deactivates the
                    // spawned AI before the wrapper is destroyed.
                    frenzyTarget.StartCoroutine(frenzyTarget.KillYourself());
                    Destroy(frenzyTarget.gameObject);
                }
                else if (frenzyTarget.targetObject.tag == "Pedestrian")
                {
                    if (!frenzyTarget.target.IsAlive())
                    {
                        frenzyTarget.targetObject.SetActive(false);
                        PedestrianManager.instance.spawnedCount--;
                        // Restores the pedestrian's alive state, so the pooled object is alive
                        // again when next activated.
                        frenzyTarget.targetObject.GetComponent<Pedestrian>().SetAlive();
                    }
                    Destroy(frenzyTarget.gameObject);
                }
                else
                {
                    // Any tag other than AI_Enemy or Pedestrian is handled here as a car.
                    if (!frenzyTarget.target.IsAlive())
                    {
                        frenzyTarget.targetObject.SetActive(false);
                        CarManager.instance.spawnedCount--;
                    }
                    Destroy(frenzyTarget.gameObject);
                }
            }
        }

        // Clearing the list and totals lets the next StartMission build them from scratch.
        FrenzyTargets.Clear();
        totalCars = 0;
        totalPedestrians = 0;
        totalAI = 0;
        minimapmap.CreateIcons(false);
        MissionManager.instance.IsCurrentlyOnAMission = false;
        MissionManager.instance.DisableOrEnableMissions(true);
        MissionManager.instance.currentMission = null;
        minimapmap.CreateIcons(false);
        missionText.gameObject.SetActive(false);
        timer.ResetTimer();
        ObjectivePanel.SetActive(false);
    }
    
    /// <summary>
    /// Returns an int in [min, max) that differs from the previous return, or min when the range
    /// holds at most one value. With last = 2 and a range of 0..4, draws of 2 are redrawn. Because
    /// lastRandomNumber starts at 0, the first call over a wider range never returns 0.
    /// </summary>
    public static int generateRandomNumber(int min, int max)
    {
        if (max - min <= 1)
        {
            lastRandomNumber = min;
            return min;
        }
        int newNumber = lastRandomNumber;
        while(newNumber == lastRandomNumber)
        {
            newNumber = UnityEngine.Random.Range(min, max);
        }
        lastRandomNumber = newNumber;
        return newNumber;
    }

    /// <summary>
    /// Depth-first search for a descendant named Reward. break stops only the current level, so a
    /// later match elsewhere overwrites an earlier one. If there is no match, rewardText keeps its
    /// previous value.
    /// </summary>
    public void FindRewardText(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.name == "Reward")
            {
                rewardText = child.gameObject;
                break;
            }
            FindRewardText(child.gameObject);
        }
    }

    /// <summary>
    /// Same search as FindRewardText, looking for RewardXP and storing it in rewardTextEXP.
    /// </summary>
    public void FindEXPRewardText(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.name == "RewardXP")
            {
                rewardTextEXP = child.gameObject;
                break;
            }
            FindEXPRewardText(child.gameObject);
        }
    }
}
