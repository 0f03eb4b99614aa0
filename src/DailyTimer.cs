/*
 * Runs the daily rotation of daily missions. It keeps the date of the last reset in PlayerPrefs
 * and compares it with today in Awake and then once a minute. On a later day it clears all won
 * flags, reactivates the daily buttons and draws a fresh mission type for each spawn location,
 * stored under "DailyMissionType" plus the location index. DailyMissionStarter reads those keys,
 * and CheckMission hides the button of each mission whose "DailyWon" flag is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyTimer : MonoBehaviour
{
    public List<GameObject> DailyMissionsButton = new List<GameObject>();
    public List<Mission> Missions = new List<Mission>();
    public List<DailyMissionStarter> SpawnLocations = new List<DailyMissionStarter>();
    /// <summary>
    /// The pool holds five types, and DecideLocations draws from it without replacement, so at most
    /// five spawn locations can get a type.
    /// </summary>
    List<int> MissionsToAssign = new List<int> { 0, 1, 2, 3, 4 };
    /// <summary>
    /// CheckMission indexes this with the button index, so DailyMissionsButton must have at most
    /// five entries.
    /// </summary>
    bool[] hasWon = new bool[5];

    void Awake()
    {
        // Indices follow list order and match the keys that DecideLocations writes.
        int DailyIndex = 0;
        foreach (DailyMissionStarter SpawnLocation in SpawnLocations)
        {
            SpawnLocation.index = DailyIndex;
            DailyIndex++;
        }

        // On the first run there is no saved date to compare against, so missions are assigned at
        // once.
        if (PlayerPrefs.HasKey("FirstStartDaily") == false)
        {
            PlayerPrefs.SetInt("FirstStartDaily", 1);
            EnableMissions();
            SetLastRewardDay();
        }
        else
        {
            if (CheckLaterDay())
            {
                ResetMissions();
                EnableMissions();
                SetLastRewardDay();
            }
            else
            {
                CheckMission();
            }
        }
    }

    void Start()
    {
        // The first call happens right after Start, but Awake has usually already stored today, so
        // a reset normally comes only when the date changes while the game is running.
        InvokeRepeating("CheckTime", 0.0f, 60.0f);
    }

    void CheckTime()
    {
        if (CheckLaterDay())
        {
            ResetMissions();
            EnableMissions();
            SetLastRewardDay();
        }
    }

    /// <summary>
    /// Compares year, then month, then day. Saved day 31, month 12, year Y against today day 1,
    /// month 1, year Y+1 returns true at the year check. A today earlier than the saved date
    /// returns false, so no reset happens until that date is passed.
    /// </summary>
    bool CheckLaterDay()
    {
        DateTime today = System.DateTime.Today;
        int day = PlayerPrefs.GetInt("LastDailyDay");
        int month = PlayerPrefs.GetInt("LastDailyMonth");
        int year = PlayerPrefs.GetInt("LastDailyYear");
        if (today.Year > year)
            return true;
        else if (today.Year == year)
        {
            if (today.Month > month)
                return true;
            else if (today.Month == month)
            {
                if (today.Day > day)
                    return true;
                else
                    return false;
            }
            else return false;
        }
        else return false;
    }

    /// <summary>
    /// Storing today means CheckLaterDay stays false for the rest of this day, which limits resets
    /// to one per calendar day.
    /// </summary>
    void SetLastRewardDay()
    {
        DateTime today = DateTime.Today;
        PlayerPrefs.SetInt("LastDailyDay", today.Day);
        PlayerPrefs.SetInt("LastDailyMonth", today.Month);
        PlayerPrefs.SetInt("LastDailyYear", today.Year);
    }

    void EnableMissions()
    {
        for (int i = 0; i < DailyMissionsButton.Count; i++)
        {
            DailyMissionsButton[i].SetActive(true);
        }
        DecideLocations();
    }

    void DecideLocations()
    {
        Debug.Log("DAILY SPAWN LOC:" + SpawnLocations.Count);
        int index = 0;
        foreach (DailyMissionStarter Location in SpawnLocations)
        {
            // With three locations, the first draws from five types; if index 2 is drawn, type 2
            // is removed, and the next draw is from 0, 1, 3 and 4. The assigned types are
            // therefore distinct.
            int i = UnityEngine.Random.Range(0, MissionsToAssign.Count);
            int ID = MissionsToAssign[i];
            PlayerPrefs.SetInt("DailyMissionType" + index, ID);
            MissionsToAssign.RemoveAt(i);
            index++;
        }
        // Refills the pool for the next reset.
        MissionsToAssign = new List<int> { 0, 1, 2, 3, 4 };
    }

    /// <summary>
    /// Button i follows flag "DailyWon" plus i. This method only hides buttons; EnableMissions is
    /// what shows them again.
    /// </summary>
    public void CheckMission()
    {
        hasWon[0] = PlayerPrefsHelper.GetBool("DailyWon0");
        hasWon[1] = PlayerPrefsHelper.GetBool("DailyWon1");
        hasWon[2] = PlayerPrefsHelper.GetBool("DailyWon2");
        hasWon[3] = PlayerPrefsHelper.GetBool("DailyWon3");
        hasWon[4] = PlayerPrefsHelper.GetBool("DailyWon4");

        for (int i = 0; i < DailyMissionsButton.Count; i++)
        {
            if (hasWon[i])
            {
                DailyMissionsButton[i].SetActive(false);
            }
        }
    }

    void ResetMissions()
    {
        for (int i = 0; i < Missions.Count; i++)
        {
            if (Missions[i] != null)
            {
                Missions[i].missionEnabler.dailyWon = false;
                // dailyWon was just set to false, so this hides the mission object.
                Missions[i].gameObject.SetActive(Missions[i].missionEnabler.dailyWon);
            }
        }

        // Clears the flags for indexes 0 up to Missions.Count minus 1, including indexes whose
        // Missions entry is null.
        for (int i = 0; i < Missions.Count; i++)
        {
            PlayerPrefsHelper.SetBool("DailyWon" + i, false);
        }
    }
}
