/*
 * Trigger zone that offers its mission when the player, on foot or in a vehicle, enters while no
 * mission is running, and hides the offer on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionEnabler : MonoBehaviour
{
    [HideInInspector]
	public int missionIndex;

    public GameObject PlayerObject;

    public GameObject MissionPanel;
    public GameObject MissionSort;

    public GameObject minimapIcon;
    [HideInInspector]
    public Mission myMission;

    public bool MissionStarted;

	public bool isDaily;

	public bool dailyWon;

	public bool invisibleIcon;

    void Awake()
    {
        // MissionSort must carry a Mission component.
        myMission = MissionSort.GetComponent<Mission>();
    }

	public void Init()
	{
		// The position in MissionManager's missionStarters list selects the sound played on entry;
		// IndexOf gives -1 if this enabler is not in that list.
		missionIndex = MissionManager.instance.missionStarters.IndexOf(this);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.transform.name == "EnterVehicleTrigger" || other.transform.name == "Player")
		{
			if (!MissionStarted)
			{
				if (!MissionManager.instance.IsCurrentlyOnAMission)
				{
					if (other.transform.name == "EnterVehicleTrigger")
					{
						// The vehicle trigger sits under the car, so the object holding the parent
						// TrafficCar is stored as the player.
						PlayerObject = other.transform.GetComponentInParent<TrafficCar>().gameObject;
					}
					if (other.transform.name == "Player")
					{
						PlayerObject = other.gameObject;
					}
					MissionPanel.SetActive(true);
					MissionSort.SetActive(true);

					SoundManager.instance.PlayMissionSound(missionIndex);
				}
			}
		}

	}

    void OnTriggerExit(Collider other)
    {
		if(other.transform.name == "EnterVehicleTrigger" || other.transform.name == "Player")
		{
			// Hides the offer on any exit, even while a mission is running.
			MissionPanel.SetActive(false);
			MissionSort.SetActive(false);
		}

    }

	public void DisableMissionStatus()
	{
		MissionStarted = false;
	}
}
