/*
 * Marks one daily mission spot in the world. On Start it reads the daily mission type that
 * PlayerPrefs stores for its index. It hides itself if no type is stored or if that type's
 * "DailyWon" flag is set; otherwise it spawns a map icon for itself. While the player or a car is
 * inside its trigger, it shows the assigned mission's panel through the parent DailyTimer's
 * Missions list, and it hides the panel again on exit. MissionManager calls CheckStatus whenever
 * it switches mission starters on or off.
 */
using UnityEngine;

public class DailyMissionStarter : MonoBehaviour
{
    [HideInInspector]
    public GameObject PlayerObject;
    public int MissionID;
    public int index;
    DailyTimer dailyTimer;
    public bool MissionStarted;
    public GameObject minimapIcon;
    GameObject ItemIcon;
    public Map _Map;
    public Minimap _MiniMap;
    public int DailyMissionType = -1;

    private void Start()
    {
        dailyTimer = GetComponentInParent<DailyTimer>();
        // The spot exists only if DailyTimer.DecideLocations has written a type for this index,
        // which DailyTimer.Awake assigns from its SpawnLocations order.
        gameObject.SetActive(PlayerPrefs.HasKey("DailyMissionType" + index));
        // When the key is missing, GetInt yields 0, but the object has already been deactivated on
        // the line above.
        DailyMissionType = PlayerPrefs.GetInt("DailyMissionType" + index);
        //Die ID des Daily Missions hat sich geändert deshalb muss so vorgegangen werden um zu prüfen,
        //ob man schonmal gewonnen hat
        gameObject.SetActive(gameObject.activeSelf && !PlayerPrefsHelper.GetBool("DailyWon"+DailyMissionType));
        if (gameObject.activeSelf)
            SetIcon();
    }

    public void CheckStatus(bool endMission)
    {
        // Acts only when missions are being re-enabled: an open spot shows its map icon and a won
        // one hides it. A spot won when the scene started gets its icon here.
        if (endMission)
        {
            // Uses the DailyMissionType cached in Start, so a reassignment done later by
            // DailyTimer is not seen here.
            gameObject.SetActive(PlayerPrefs.HasKey("DailyMissionType" + index) && !PlayerPrefsHelper.GetBool("DailyWon"+DailyMissionType));
            if (ItemIcon == null)
                SetIcon();
            if (gameObject.activeSelf)
            {
                // Both branches use ItemIcon, so SetIcon must have run first; CheckMission then
                // hides the buttons of every won daily mission.
                ItemIcon.GetComponent<MapIcon>().SetVisible();
                dailyTimer.CheckMission();
            }
            else
                ItemIcon.GetComponent<MapIcon>().SetInvisible();
        }
    }

    void SetIcon()
    {
        // The icon is parented under the Map, targets this spot and is added to _Map.icons.
        // Rebuilding the minimap gives the new entry a UI counterpart. Because missionIcon is
        // false, the minimap shows it only while no mission is running, unless it is tagged
        // PersistentIcon.
        ItemIcon = Instantiate(minimapIcon);
        ItemIcon.transform.SetParent(_Map.transform, false);
        MapIcon mapIcon = ItemIcon.GetComponent<MapIcon>();
        mapIcon.target = gameObject.transform;
        mapIcon.missionIcon = false;
        _Map.icons.Add(mapIcon);
        _MiniMap.CreateIcons();
    }

    void OnTriggerEnter(Collider other)
    {
        // Matches by collider object name: a car's "EnterVehicleTrigger" or the on-foot "Player".
        if (other.name == "EnterVehicleTrigger" || other.name == "Player")
        {
            // PlayerObject is recorded only when no mission is running, but the panel below opens
            // in either case.
            if (MissionStarted == false && MissionManager.instance.IsCurrentlyOnAMission == false)
            {
                if (other.name == "EnterVehicleTrigger")
                {
                    // For a car, the TrafficCar parent object is stored rather than the trigger
                    // itself.
                    PlayerObject = other.GetComponentInParent<TrafficCar>().gameObject;
                }

                if (other.name == "Player")
                {
                    PlayerObject = other.gameObject;
                }
            }
            // DailyMissionType indexes DailyTimer.Missions, so it must be within that list's
            // range. OnTriggerExit reverses these three changes on the same MissionEnabler.
            dailyTimer.Missions[DailyMissionType].missionEnabler.isDaily = true;
            dailyTimer.Missions[DailyMissionType].missionEnabler.MissionPanel.SetActive(true);
            dailyTimer.Missions[DailyMissionType].missionEnabler.MissionSort.SetActive(true);
            SoundManager.instance.PlayMissionSound(dailyTimer.Missions[DailyMissionType].missionEnabler.missionIndex);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "EnterVehicleTrigger" || other.name == "Player")
        {
            dailyTimer.Missions[DailyMissionType].missionEnabler.MissionPanel.SetActive(false);
            dailyTimer.Missions[DailyMissionType].missionEnabler.MissionSort.SetActive(false);
            dailyTimer.Missions[DailyMissionType].missionEnabler.isDaily = false;
        }
    }

    public void DisableMissionStatus()
    {
        // Clearing the flag lets OnTriggerEnter record PlayerObject again.
        MissionStarted = false;
    }
}
