/*
 * Button handlers for the mission menu. MissionTracker opens the panel and shows the chosen
 * mission only when none is running; otherwise it shows the abort panel. The daily handlers set or
 * clear isDaily on the mission's MissionEnabler around that.
 */
using UnityEngine;

public class MissionChecker : MonoBehaviour {

    public GameObject missionPanel;
    public GameObject AbortPanel;

    public void MissionTracker(GameObject mission)
    {
        SoundManager.instance.PlayButtonSound();
        // Requires both the running flag to be off and no current mission to be set.
        if (!MissionManager.instance.IsCurrentlyOnAMission && (MissionManager.instance.currentMission == null))
        {
            missionPanel.SetActive(true);
            mission.SetActive(true);
            SoundManager.instance.PlayMissionSound(mission.GetComponent<Mission>().missionEnabler.missionIndex);
        }
        
        else
        {
            missionPanel.SetActive(true);
            // While another mission is active, the chosen mission is hidden and the abort prompt
            // is shown instead.
            mission.SetActive(false);
            AbortPanel.SetActive(true);
        }

    }

    public void AbortMission()
    {
        SoundManager.instance.PlayButtonSound();
        MissionManager.instance.currentMission.AbortMission();
    }


    public void DailyMissionTracker(GameObject mission)
    {
        // The daily flag and panels are set only when no mission is active; MissionTracker plays
        // the button sound in both branches.
        if (!MissionManager.instance.IsCurrentlyOnAMission && (MissionManager.instance.currentMission == null))
        {
            MissionEnabler missionEnabler = mission.GetComponent<Mission>().missionEnabler;
            missionEnabler.isDaily = true;
            missionEnabler.MissionPanel.SetActive(true);
            missionEnabler.MissionSort.SetActive(true);
            MissionTracker(mission);
        }
        else
        {
            MissionTracker(mission);
        }
    }

    public void DisableDailyMission(GameObject mission)
    {
        SoundManager.instance.PlayButtonSound();
        MissionEnabler missionEnabler = mission.GetComponent<Mission>().missionEnabler;
        missionEnabler.isDaily = false;
    }

    public void DisableClose(GameObject daily)
    {
        SoundManager.instance.PlayButtonSound();
        // The passed object must carry a DailyTimer; the loop clears isDaily on each of its
        // non-null missions.
        DailyTimer dailyTimer = daily.GetComponent<DailyTimer>();
        foreach (Mission dailyMission in dailyTimer.Missions)
        {
            if (dailyMission != null)
            {
                dailyMission.missionEnabler.isDaily = false;
            }
        }
    }

	public void ExtendTime()
	{
		// Needs a current mission, and it is reached through the Mission component on that
		// mission's object.
		MissionManager.instance.currentMission.GetComponent<Mission>().ExtendTime();
	}
}
