/*
 * Scene singleton that tracks whether a mission is running. At Start it collects the scene's
 * MissionEnabler objects and sorts them by object name, so missionIndex follows names. It then
 * calls SetLoc on each one's mission and gives each visible starter a map icon.
 * DisableOrEnableMissions toggles all starters, and StopMission clears the running flag,
 * re-enables the starters and rebuilds the minimap.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel.Rateme;
using WelbeVel.Common;

public class MissionManager : MonoBehaviour {

    public static MissionManager instance;

    public Map theMap;
    public Minimap miniMap;

    public bool IsCurrentlyOnAMission = false;
    public Mission currentMission;
    public List<MissionEnabler> missionStarters = new List<MissionEnabler>();
    public List<DailyMissionStarter> dailyMissionStarters = new List<DailyMissionStarter>();
    List<Mission> missions = new List<Mission>();

    private int RateGameIndex;
    public GameObject RateScreen;

    void Awake()
    {
        // Set in Awake so that other scripts can use it from their Start; if several exist, the
        // last one to wake is kept.
        instance = this;
    }

    //Unity methods
    void Start()
    {
        //Set up the missions
        missionStarters.AddRange(FindObjectsOfType<MissionEnabler>());
        // Names such as "Mission01" and "Mission02" get indices 0 and 1, matching the order of
        // missions.Add below.
        missionStarters.Sort(delegate (MissionEnabler a, MissionEnabler b) {
            return a.name.CompareTo(b.name);
        }
        );
        for (int i = 0; i < missionStarters.Count; i++)
        {
            missionStarters[i].missionIndex = i;
            missions.Add(missionStarters[i].myMission);
           
        }

        foreach (Mission m in missions)
        {
            m.SetLoc();
        }

        //Set up the daily missions
        dailyMissionStarters.AddRange(FindObjectsOfType<DailyMissionStarter>());


		for (int i = 0; i < missionStarters.Count; i++)
		{
			// Each SetDotItem call rebuilds the whole minimap, so this costs one rebuild per
			// starter.
			SetDotItem(missionStarters[i]);
		}
    }

    public void DisableOrEnableMissions(bool set)
    {
        foreach (var m in missionStarters)
        {
            m.gameObject.SetActive(set);
            m.enabled = set;
        }
        
        foreach (var d in dailyMissionStarters)
        {
            d.gameObject.SetActive(set);
            d.enabled = set;
            // When set is true, the starter is activated first and CheckStatus then hides it again
            // if its mission was already won.
            d.CheckStatus(set);
        }
    }

	public void SetDotItem(MissionEnabler item)
	{
            if (!item.invisibleIcon)
            {
                GameObject newIcon = Instantiate(item.minimapIcon);
                newIcon.transform.SetParent(theMap.transform, false);
                MapIcon mapIcon = newIcon.GetComponent<MapIcon>();
                mapIcon.target = item.transform;
                mapIcon.missionIcon = false;
                theMap.icons.Add(mapIcon);
                miniMap.CreateIcons();
                item.gameObject.SetActive(true);
            }
	}

    public void Abort()
    {
        if (IsCurrentlyOnAMission)
        {
            currentMission.AbortMission();
            SoundManager.instance.PlayButtonSound();
        }
    }

    public void StopMission()
    {
        IsCurrentlyOnAMission = false;
        DisableOrEnableMissions(true);
        miniMap.CreateIcons();
    }

    public void TryRateGame()
    {
        // The counter goes 0 to 1, 1 to 2 and 2 to 3; at 3 it is above 2, so the rate screen shows
        // and the counter resets to 0, which shows it on every third call.
        int rateIndex = PlayerPrefs.GetInt("RateScreenIndex", 0);
        PlayerPrefs.SetInt("RateScreenIndex", rateIndex + 1);
        if (PlayerPrefs.GetInt("RateScreenIndex") > 2)
        {
            Singleton<RatemeHandler>.Instance.SecureShowNow();
            PlayerPrefs.SetInt("RateScreenIndex", 0);
        }
    }
}
