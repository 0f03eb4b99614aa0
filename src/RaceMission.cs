/*
 * Runs a timed race. StartMission claims MissionManager's mission slot, activates one random
 * checkpoint with a map icon and starts the timer. Each CheckPoint call counts NumberOfCheckPoints
 * down and picks the next checkpoint, and the call that finds only one left pays the reward in
 * WinMission. EndMission, reached from a win or from AbortMission, releases the slot, restores the
 * checkpoint count and hides the objective UI. TimerIsDone only shows the failed panel and resets
 * the timer.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class RaceMission : Mission
{
    public GameObject RewardPanel;
    public GameObject RaceRewardPanel;
    public GameObject FailedPanel;
    public Text missiontext;
    public GameObject ObjectivePanel;
    public Text ObjectiveText;
    public GameObject CheckPointIcon;
    public GameObject FinishIcon;
    public GameObject theMap;
    public Minimap MiniMapMap;

    public List<GameObject> StartSpots = new List<GameObject>();
    [HideInInspector]
    public MapIcon prefIcon;
    public List<RaceCheckPoint> CheckPoints = new List<RaceCheckPoint>();

    /// <summary>
    /// Checkpoints still to pass during a race; EndMission restores it from totalCheckpoints.
    /// </summary>
    public int NumberOfCheckPoints;
    public int TimeInSeconds;
    /// <summary>
    /// Starting count copied in StartMission and shown as the denominator of the objective text.
    /// </summary>
    private int totalCheckpoints;

    /// <summary>
    /// Separate from DropPoint's field, and shared by every RaceMission.
    /// </summary>
    private static int lastRandomNumber;

    private RaceCheckPoint thisCheckPoint;

    private GameObject rewardText;
    private GameObject rewardTextEXP;
    /// <summary>
    /// Base EXP value; the daily rewards scale it by 2 or 4.
    /// </summary>
    private float EXPmultiplier = 0.75f;
    
    /// <summary>
    /// Uses plain Random.Range, so the same start spot can come up again.
    /// </summary>
    public override void SetLoc()
    {
        //Set starting location
        missionEnabler.transform.position = StartSpots[Random.Range(0, StartSpots.Count)].transform.position;
    }

    public void StartMission()
    {
        // Does nothing while another mission is running.
        if (!MissionManager.instance.IsCurrentlyOnAMission)
        {
            if(this.missionEnabler.isDaily && !this.missionEnabler.dailyWon)
            {
                AnalyticsHandler.instance.LogEvent("Mission Started", "Daily");
            }
            else
            {
                AnalyticsHandler.instance.LogEvent("Mission Started", "Race");
            }
            
            //Start mission
            MissionManager.instance.IsCurrentlyOnAMission = true;
            MissionManager.instance.currentMission = this;
            MissionManager.instance.DisableOrEnableMissions(false);
            totalCheckpoints = NumberOfCheckPoints;
            // Starts as N/N, for example 5/5, and CheckPoint counts the left number down.
            ObjectiveText.text = NumberOfCheckPoints.ToString() + "/" + totalCheckpoints.ToString();
            ObjectivePanel.SetActive(true);
            DecideCheckPoint();
            timer.StartTimer(TimeInSeconds, this);

            //Show mission text
            missiontext.text = "Drive trough all checkpoints!";
            missiontext.gameObject.SetActive(true);

            //Randomize starting location
            int LocationSpot = Random.Range(0, StartSpots.Count);
            // Moves the missionEnabler object to a random start spot, with repeats allowed.
            missionEnabler.transform.position = StartSpots[LocationSpot].transform.position;
        }
    }

    public override void ExtraTime()
    {
        //objective stays on screen for entire duration of mission 
        ObjectivePanel.SetActive(true);
    }

    /// <summary>
    /// generateRandomNumber stops the same checkpoint from being chosen twice in a row unless the
    /// list holds only one.
    /// </summary>
    private void DecideCheckPoint()
    {
        //Choose random checkpoint
        int rndCheckpoint = generateRandomNumber(0, CheckPoints.Count);
        thisCheckPoint = CheckPoints[rndCheckpoint];
        thisCheckPoint.gameObject.SetActive(true);
        SetDotItem(thisCheckPoint.gameObject);
    }

    /// <summary>
    /// Called when the current checkpoint is reached, and re-links every checkpoint to this mission
    /// on each call. Example with 3: the first hit takes the counter 3→2 ("2/3"), the second 2→1
    /// ("1/3"), and the third hit sees 1 and wins.
    /// </summary>
    public void CheckPoint()
    {
        for (int i = 0; i < CheckPoints.Count; i++)
        {
            CheckPoints[i].raceMission = this;
        }

        //Finish race
        if (NumberOfCheckPoints > 1)
        {
            NumberOfCheckPoints--;
            ObjectiveText.text = NumberOfCheckPoints.ToString() + "/" + totalCheckpoints.ToString();
            thisCheckPoint.gameObject.SetActive(false);
            DecideCheckPoint();
        }
        else
        {
            thisCheckPoint.gameObject.SetActive(false);
            WinMission();
        }
    }

    private void SetDotItem(GameObject item)
    {
        //Instantiate marker
        GameObject dot;
        // When only one checkpoint remains, the finish icon is used, and it keeps its own colour
        // because SetColor runs only for ordinary checkpoints.
        if (NumberOfCheckPoints > 1)
            dot = Instantiate(CheckPointIcon);
        else
            dot = Instantiate(FinishIcon);

        dot.transform.SetParent(theMap.transform, false);
        MapIcon icon = dot.GetComponent<MapIcon>();

        //Set map icon propertiess
        if (NumberOfCheckPoints > 1)
            icon.SetColor(Color.green);
        icon.target = item.transform;
        // prefIcon always holds the most recently created icon.
        prefIcon = icon;
        icon.missionIcon = true;
        theMap.GetComponent<Map>().icons.Add(icon);
        MiniMapMap.CreateIcons(false);
        item.SetActive(true);
    }

    private void WinMission()
    {
        //Win mission, show status
        GameObject.Find("AdsAgent").GetComponent<AdsAgent>().ShowAd();
        // If no Reward or RewardXP child is found, the fields keep any earlier value and the null
        // checks below skip the text.
        FindRewardText(this.RaceRewardPanel);
        FindEXPRewardText(this.RaceRewardPanel);
        this.RewardPanel.SetActive(true);
        this.RaceRewardPanel.SetActive(true);

        //Play sound
        SoundManager.instance.PlayMissionWinSound();
        
        //Try rating the game
        MissionManager.instance.TryRateGame();

        //Check if it's a daily activity
        if (this.missionEnabler.isDaily && !this.missionEnabler.dailyWon)
        {
            AnalyticsHandler.instance.LogEvent("Mission Complete", "Daily");
            // A race daily is recorded under DailyWon4, and the bigger reward needs all five keys,
            // DailyWon0 through DailyWon4.
            PlayerPrefsHelper.SetBool("DailyWon4", true);
            this.missionEnabler.dailyWon = true;
            if (PlayerPrefsHelper.GetBool("DailyWon0") && PlayerPrefsHelper.GetBool("DailyWon1") &&
                PlayerPrefsHelper.GetBool("DailyWon2") && PlayerPrefsHelper.GetBool("DailyWon3") &&
                PlayerPrefsHelper.GetBool("DailyWon4"))
            {
                AnalyticsHandler.instance.LogEvent("Mission Complete", "All Daily Missions Complete");
                if (this.rewardTextEXP != null)
                {
                    // 4 × 0.75 gives CalculateEXP 3.0 alongside $1420; the other daily branch uses
                    // 2 × 0.75 = 1.5 with $420.
                    this.rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(4.0f * EXPmultiplier).ToString();
                }

                if (this.rewardText != null)
                {
                    this.rewardText.GetComponent<Text>().text = "$1420";
                }
                PlayerManager.instance.GiveMoney(1420);
                PlayerPrefs.SetInt("lastCashReward", 1420); //For Ad
                PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(4.0f * EXPmultiplier));
            }
            else
            {
                if (this.rewardTextEXP != null)
                {
                    this.rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(2.0f * EXPmultiplier).ToString();
                }
                if (this.rewardText != null)
                {
                    this.rewardText.GetComponent<Text>().text = "$420";
                }
                PlayerManager.instance.GiveMoney(420);
                PlayerPrefs.SetInt("lastCashReward", 420); //For Ad
                PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(2.0f * EXPmultiplier));
            }
        }
        else
        {
            AnalyticsHandler.instance.LogEvent("Mission Complete", "Race");
            //Show Reward
            if (this.rewardTextEXP != null)
            {
                this.rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(this.EXPmultiplier).ToString();
            }

            //Randomized reward between 300 and 400
            int rewardmoney = 350 + (Random.Range(0, 101) - 50);
            // Random.Range(0, 101) yields 0 to 100, so rewardmoney is 300 to 400; a draw of 20
            // gives 320.
            if (this.rewardText != null)
            {
                this.rewardText.GetComponent<Text>().text = "$" + rewardmoney;
            }
            PlayerManager.instance.GiveMoney(rewardmoney);
            PlayerPrefs.SetInt("lastCashReward", rewardmoney); //For Ad


            PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(EXPmultiplier));
        }
        // Clearing isDaily makes the next run count as a regular race.
        this.missionEnabler.isDaily = false;
        // The timer is reset before EndMission releases the mission slot.
        this.timer.ResetTimer();
        EndMission();
    }

    public override void AbortMission()
    {
        AnalyticsHandler.instance.LogEvent("Mission Aborted", "Race");
        // Hides the active checkpoint; on a win, CheckPoint has already done this.
        thisCheckPoint.gameObject.SetActive(false);
        this.timer.ResetTimer();
        this.EndMission();
    }

    /// <summary>
    /// Shared ending for win and abort; restoring NumberOfCheckPoints lets the next StartMission
    /// begin from the full count.
    /// </summary>
    private void EndMission()
    {
        this.MiniMapMap.CreateIcons(false);
        MissionManager.instance.IsCurrentlyOnAMission = false;
        MissionManager.instance.DisableOrEnableMissions(true);
        MissionManager.instance.currentMission = null;
        NumberOfCheckPoints = totalCheckpoints;
        missiontext.gameObject.SetActive(false);
        ObjectivePanel.SetActive(false);
        MiniMapMap.CreateIcons(false);
    }

    /// <summary>
    /// Leaves MissionManager's mission state and the active checkpoint as they are.
    /// </summary>
    public override void TimerIsDone()
    {
        //show failed panel
        FailedPanel.SetActive(true);
        this.timer.ResetTimer();
    }

    /// <summary>
    /// Same contract as DropPoint.generateRandomNumber, but it loops instead of recursing, and
    /// seeding newRandomNumber with the last value forces at least one draw. Example: range 0 to 4,
    /// last 2: draws of 2, 2, 0 return 0.
    /// </summary>
    public static int generateRandomNumber(int min, int max)
    {
        if (max - min <= 1)
        {
            lastRandomNumber = min;
            return min;
        }

        int newRandomNumber = lastRandomNumber;
        while (newRandomNumber == lastRandomNumber)
        {
            newRandomNumber = UnityEngine.Random.Range(min, max);
        }

        lastRandomNumber = newRandomNumber;
        return newRandomNumber;
    }

    /// <summary>
    /// Depth-first search for a child named Reward; break leaves only the current level, so a later
    /// match in another branch overwrites rewardText.
    /// </summary>
    public void FindRewardText(GameObject parent)
    {
        //find reference to reward and rewardXP GameObjects
        foreach (Transform item in parent.transform)
        {
            if (item.name == "Reward")
            {
                this.rewardText = item.gameObject;
                break;
            }
            else
            {
                FindRewardText(item.gameObject);
            }
        }
    }
    /// <summary>
    /// Same search as FindRewardText, looking for RewardXP and storing it in rewardTextEXP.
    /// </summary>
    public void FindEXPRewardText(GameObject parent)
    {
        //find reference to reward text and rewardXP
        foreach (Transform item in parent.transform)
        {
            if (item.name == "RewardXP")
            {
                this.rewardTextEXP = item.gameObject;
                break;
            }
            else
            {
                FindEXPRewardText(item.gameObject);
            }
        }
    }
}
