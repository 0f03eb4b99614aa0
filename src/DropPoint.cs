/*
 * Ends the steal-a-car mission at a drop-off spot. When the player's vehicle trigger enters, it
 * compares the car with the target that StealVehicleStarter picked. A match pays the reward, and a
 * mismatch shows a wrong-car message instead. AbortMission also calls EndMission, with quitEarly
 * true, and that path skips the reward. Either way the drop point moves to another start place.
 * One frame later SetCollider clears MissionManager's mission state, hides the mission GUI,
 * re-enables the MissionEnabler and disables this component until the next mission enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DropPoint : MonoBehaviour
{
    public StealVehicleStarter stealMission;
    public GameObject MissionRewardPanel;
    public GameObject StealCarRewardPanel;
    public GameObject TextObject;
    public string WrongCarText;
    public Transform[] StartPlaces;
    [HideInInspector]
    public MissionEnabler missionEnabler;
    public GameObject MissionPanel;
    public GameObject CarMission;
    /// <summary>
    /// Shared by every DropPoint; generateRandomNumber reads and writes it so the same index is not
    /// picked twice in a row.
    /// </summary>
    public static int lastRandomNumber;

    private TrafficCar car;
    private PlayerEnterVehicle EnterExitCar;
    private GameObject rewardText;
    private GameObject rewardTextEXP;
    /// <summary>
    /// Base value passed to CalculateEXP; the daily rewards scale it by 2 or 4.
    /// </summary>
    private float EXPmultiplier = 0.5f;

    // Use this for initialization
    void Start () {
        // If the Player object has no PlayerEnterVehicle, EnterExitCar is null and EndMission
        // never pays a reward.
        EnterExitCar = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEnterVehicle>();
    }

    /// <summary>
    /// Reacts only while this component is enabled, which ChooseCar turns on and SetCollider turns
    /// off, and only to colliders named EnterVehicleTrigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        //Bring correct car to location -> end mission
        if (other.name == "EnterVehicleTrigger" && this.enabled)
        {
            // The car is identified by the CarStats object above the trigger, which must be the
            // very GameObject stored as targetVehicle.
            if (other.GetComponentInParent<CarStats>().gameObject == stealMission.targetVehicle)
            {
                EndMission(false, other.GetComponentInParent<ObjectiveCar>()); 
            }
            else
            {
                //Wrong car -> Show "wrong car" text
                Debug.Log("YOU NEED" + this.stealMission.targetVehicle);
                this.TextObject.SetActive(true);
                this.TextObject.GetComponent<Text>().text = "You brought me the wrong car! Get back in there and bring me the right one if you want your reward!";
            }
        }
    }

    /// <summary>
    /// Unlike OnTriggerEnter this does not check enabled; when a non-target car leaves while the
    /// text is showing, the objective text is put back.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        //show objectiveCarText when leaving the car (if wrong car is in trigger)
        if (other.name == "EnterVehicleTrigger" && other.GetComponentInParent<CarStats>().gameObject != stealMission.targetVehicle)
        {
            if(this.TextObject.activeSelf)
                this.TextObject.GetComponent<Text>().text = stealMission.objective;
        }
    }

    /// <summary>
    /// Returns an int in [min, max) that differs from the previous result; a range of one value or
    /// none returns min directly. Example: min 0, max 3, last 1: a draw of 1 recurses, and a later
    /// draw of 2 is stored and returned.
    /// </summary>
    public static int generateRandomNumber(int min, int max)
    {
        if (max - min <= 1)
        {
            lastRandomNumber = min;
            return min;
        }

        int newRandomNumber = UnityEngine.Random.Range(min, max);
        if (newRandomNumber == lastRandomNumber)
            return generateRandomNumber(min, max);
        else
        {
            lastRandomNumber = newRandomNumber;
            return newRandomNumber;
        }
    }

    public void EndMission(bool quitEarly, ObjectiveCar other = null)
    {
        // On the abort path no car is passed, so the ObjectiveCar and TrafficCar are both taken
        // from targetVehicle itself.
        if (other == null)
        {
            other = stealMission.targetVehicle.GetComponent<ObjectiveCar>();
            car = other.GetComponent<TrafficCar>();
        }
        else
            car = other.GetComponentInParent<TrafficCar>();

        //Destroy marker
        Destroy(other);
        
        //Show ad
        GameObject.Find("AdsAgent").GetComponent<AdsAgent>().ShowAd();

        // Destroy only takes effect at the end of the frame, so other.name can still be read here.
        Debug.Log("COMPLETED" + other.name);
        // Clears the CannotDestroy flag that ChooseCar set on the target car.
        car.CannotDestroy = false;

        //If exit wasn't pressed, reward player
        if (this.EnterExitCar != null && PlayerManager.instance.IsDriving() && !quitEarly)
        {
            // The player is put out of the car and the car hidden before the reward panels open.
            this.EnterExitCar.OnExitButton();
            this.car.gameObject.SetActive(false);
            // If no Reward or RewardXP child is found, the fields keep any earlier value, and the
            // null checks below skip the text.
            FindRewardText(this.StealCarRewardPanel);
            FindEXPRewardText(this.StealCarRewardPanel);
            this.MissionRewardPanel.SetActive(true);
            this.StealCarRewardPanel.SetActive(true);

            //Play sound
            SoundManager.instance.PlayMissionWinSound();

            //Try rating the game
            MissionManager.instance.TryRateGame();

            //Check if it's a daily activity
            if (this.missionEnabler.isDaily && !this.missionEnabler.dailyWon)
            {
                // A steal daily is recorded under DailyWon0, and the bigger reward needs all five
                // keys, DailyWon0 through DailyWon4.
                AnalyticsHandler.instance.LogEvent("Mission Complete", "Daily");
                PlayerPrefsHelper.SetBool("DailyWon0", true);
                this.missionEnabler.dailyWon = true;
                if (PlayerPrefsHelper.GetBool("DailyWon0") && PlayerPrefsHelper.GetBool("DailyWon1") &&
                    PlayerPrefsHelper.GetBool("DailyWon2") && PlayerPrefsHelper.GetBool("DailyWon3") &&
                    PlayerPrefsHelper.GetBool("DailyWon4"))
                {
                    AnalyticsHandler.instance.LogEvent("Mission Complete", "All Daily Missions Complete");
                    if (this.rewardTextEXP != null)
                    {
                        // 4 × 0.5 gives CalculateEXP an input of 2.0 alongside $1300; the other
                        // daily branch uses 2 × 0.5 = 1.0 with $300.
                        this.rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(4.0f * EXPmultiplier).ToString();
                    }

                    if (this.rewardText != null)
                    {
                        this.rewardText.GetComponent<Text>().text = "$1300";
                    }
                    PlayerManager.instance.GiveMoney(1300);
                    PlayerPrefs.SetInt("lastCashReward", 1300); //For Ad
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
                        this.rewardText.GetComponent<Text>().text = "$300";
                    }
                    PlayerManager.instance.GiveMoney(300);
                    PlayerPrefs.SetInt("lastCashReward", 300); //For Ad
                    PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(2.0f * EXPmultiplier));
                }
            }
            else
            {
                AnalyticsHandler.instance.LogEvent("Mission Complete", "Steal Car");
                //Show Reward
                if (this.rewardTextEXP != null)
                {
                    this.rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(this.EXPmultiplier).ToString();
                }

                //Randomized reward between 200 and 300
                int rewardMoney = 250 + (Random.Range(0, 101) - 50);
                // Random.Range(0, 101) yields 0 to 100, so rewardMoney runs from 200 to 300
                // inclusive; a draw of 73 gives 273.
                if (this.rewardText != null)
                {
                    this.rewardText.GetComponent<Text>().text = "$" + rewardMoney;
                }

                PlayerManager.instance.GiveMoney(rewardMoney);
                PlayerPrefs.SetInt("lastCashReward", rewardMoney); //For Ad

                PlayerManager.instance.GiveEXP(PlayerManager.instance.CalculateEXP(this.EXPmultiplier));
            }
            // Clearing isDaily after any reward makes the next run count as a regular mission.
            this.missionEnabler.isDaily = false;
        }
        
        //move DropPoint to certain random location
        this.TextObject.SetActive(false);
        // When there are at least two StartPlaces, the previously chosen index is avoided.
        int LocationSpot = generateRandomNumber(0, this.StartPlaces.Length);
        gameObject.transform.position = StartPlaces[LocationSpot].position;

        //Update minimap, hide marker
        this.stealMission.MiniMapMap.CreateIcons(false);
        this.stealMission.ObjectMarker.SetActive(false);
        // The object is made active before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive GameObject.
        gameObject.SetActive(true);

        //Mission has ended
        missionEnabler.DisableMissionStatus();
        StartCoroutine(SetCollider());
    }

    /// <summary>
    /// Runs one frame after EndMission, once the ObjectiveCar component destroyed there is gone.
    /// </summary>
    IEnumerator SetCollider()
    {
        //Wait a frame
        yield return null;

        //Update minimap, set datamanager property
        this.stealMission.MiniMapMap.CreateIcons(false);
        MissionManager.instance.IsCurrentlyOnAMission = false;
        MissionManager.instance.currentMission = null;

        //Update minimap again
        this.stealMission.MiniMapMap.CreateIcons(false);
        MissionManager.instance.DisableOrEnableMissions(true);

        //Disable GUI
        this.MissionPanel.SetActive(false);
        this.CarMission.SetActive(false);
        this.TextObject.SetActive(false);
        this.missionEnabler.enabled = true;
        // With this component disabled, OnTriggerEnter ignores vehicles until ChooseCar enables it
        // again.
        this.enabled = false;
    }

    /// <summary>
    /// Depth-first search below parent for a child named Reward. break leaves only the current
    /// level, so outer levels keep searching and a later match overwrites rewardText.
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
        //find reference to reward and rewardXP GameObjects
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
