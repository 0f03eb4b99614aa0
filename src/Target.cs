/*
 * Runs a kill-target mission. Init copies UI and map references from its KillTarget starter and
 * caches the target's IDamageable. SetDot adds a map icon that follows this object, and Update
 * keeps this object on the target's marker and pays out once the target is no longer alive. After
 * paying, or on QuitEarly, it asks the starter for a new location, clears MissionManager's current
 * mission and destroys itself. missionStarter and targetObject must be set before Init, and Init
 * must run before the first Update, which reads target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Target : MonoBehaviour
{

    public string newObjective;

    public KillTarget missionStarter;
    public MapIcon Icon;

    public GameObject targetObject;
    public GameObject unityCarObject;
    public GameObject IconPrefab;
    public GameObject Map;
    public Minimap MiniMapMap;
    public Text objectiveText;
    public GameObject missionRewardPanel;
    public GameObject killTargetPanel;
    GameObject ObjectMarker;

    /// <summary>
    /// Set when target is switched to the car's AxisCarController object, so that switch happens
    /// only once.
    /// </summary>
    bool newTarget;

    /// <summary>
    /// Makes the payout run once: Update keeps running until the deferred Destroy takes effect.
    /// </summary>
    bool missionWon;

    [HideInInspector]
    public IDamageable target;
	GameObject rewardText;
	GameObject rewardTextEXP;
	float EXPmultiplier = 0.5f;

	public void Init()
	{
		newObjective = "Kill the target";
		IconPrefab = missionStarter.IconPrefab;
		Map = missionStarter.Map;
		MiniMapMap = missionStarter.MiniMapMap;
		objectiveText = missionStarter.objectiveText;
		missionRewardPanel = missionStarter.missionRewardPanel;
		killTargetPanel = missionStarter.killTargetPanel;
		objectiveText.text = newObjective;
		FindMarker(targetObject.transform);
		// Requires targetObject to have a marker descendant; ObjectMarker is still null otherwise.
		ObjectMarker.SetActive(true);
		target = targetObject.GetComponent<IDamageable>();
	}
	void FindMarker(Transform obj)
	{
		foreach (Transform child in obj.transform)
		{
			// Also matches by the name ObjectiveMarker, and activates the match and its direct
			// children so that hidden markers show.
			if (child.tag == "ObjectMarker" || child.name == "ObjectiveMarker")
			{
				ObjectMarker = child.gameObject;
				child.gameObject.SetActive(true);
				foreach(Transform cchild in child)
				{
					cchild.gameObject.SetActive(true);
				}
				break;
			}
			FindMarker(child);
		}

	}

	public void SetDot()
	{
		objectiveText.gameObject.SetActive(true);
		var icon = Instantiate(IconPrefab);
		icon.transform.SetParent(Map.transform, false);
		Icon = icon.GetComponent<MapIcon>();
		Icon.missionIcon = true;
		// The icon follows this object, which Update keeps on the marker, rather than following
		// targetObject itself.
		Icon.target = transform;
		Map.GetComponent<Map>().icons.Add(Icon);
		MiniMapMap.CreateIcons(false);
	}
		
	// Update is called once per frame
	void Update () 
	{
		// Keeps this object, and so its map icon, on the marker each frame. Once the marker is
		// destroyed, the object stays where it was last placed.
		if (ObjectMarker != null)
		{
            transform.position = ObjectMarker.transform.position;
		}


		if (!target.IsAlive() && !missionWon)
		{
            GameObject.Find("AdsAgent").GetComponent<AdsAgent>().ShowAd();
			missionWon = true;
			Debug.Log("Won");
			if (ObjectMarker != null)
			{
				ObjectMarker.SetActive(false);
			}
			FindRewardText(killTargetPanel);
			FindEXPRewardText(killTargetPanel);
			missionRewardPanel.SetActive(true);
			killTargetPanel.SetActive(true);

			SoundManager.instance.PlayMissionWinSound();
			MissionManager.instance.TryRateGame();
			if (missionStarter.missionEnabler.isDaily && !missionStarter.missionEnabler.dailyWon)
			{
				AnalyticsHandler.instance.LogEvent("Mission Complete", "Daily");
				// DailyWon2 is this mission's daily slot. When all five flags are set, the reward
				// rises from 270 to 1270 cash and from CalculateEXP(1.0) to CalculateEXP(2.0).
				PlayerPrefsHelper.SetBool("DailyWon2", true);
				missionStarter.missionEnabler.dailyWon = true;
				if (PlayerPrefsHelper.GetBool("DailyWon0") && 
					PlayerPrefsHelper.GetBool("DailyWon1") && 
					PlayerPrefsHelper.GetBool("DailyWon2") &&
					PlayerPrefsHelper.GetBool("DailyWon3") &&
					PlayerPrefsHelper.GetBool("DailyWon4"))
				{
					AnalyticsHandler.instance.LogEvent("Mission Complete", "All Daily Missions Complete");
					if (rewardTextEXP != null)
					{
						rewardTextEXP.GetComponent<Text>().text = 
							PlayerManager.instance.CalculateEXP
							(4f * EXPmultiplier).ToString();
					}
					if (rewardText != null)
					{
						rewardText.GetComponent<Text>().text = "$1270";
					}
					PlayerManager.instance.GiveMoney(1270);
					PlayerPrefs.SetInt("lastCashReward", 1270);
					PlayerManager.instance.GiveEXP(
						PlayerManager.instance.CalculateEXP
						(4f * EXPmultiplier)
					);
				}
				else
				{
					if (rewardTextEXP != null)
					{
						rewardTextEXP.GetComponent<Text>().text =
							PlayerManager.instance.CalculateEXP(2f * EXPmultiplier).ToString();
					}
					if (rewardText != null)
					{
						rewardText.GetComponent<Text>().text = "$270";
					}
					PlayerManager.instance.GiveMoney(270);
					PlayerPrefs.SetInt("lastCashReward", 270);
					PlayerManager.instance.GiveEXP(
						PlayerManager.instance.CalculateEXP
						(2f * EXPmultiplier)
					);
				}
			}
			else
			{
				AnalyticsHandler.instance.LogEvent("Mission Complete", "Kill Target");
				if (rewardTextEXP != null)
				{
					rewardTextEXP.GetComponent<Text>().text = PlayerManager.instance.CalculateEXP(EXPmultiplier).ToString();
				}
				// The int Range excludes 101, so the offset is -50 to 50 and cash runs from 175 to
				// 275; a roll of 10 gives 225 - 40 = 185.
				int cash = 225 + (Random.Range(0, 101) - 50); //225
                if (rewardText != null)
				{
					rewardText.GetComponent<Text>().text = "$" + cash.ToString();
				}
				PlayerManager.instance.GiveMoney(cash);
				PlayerPrefs.SetInt("lastCashReward", cash);
				//EXP

				PlayerManager.instance.GiveEXP(
					PlayerManager.instance.CalculateEXP
					(EXPmultiplier)
				);
			}

			// Clearing isDaily makes a later run of this enabler count as an ordinary kill
			// mission.
			missionStarter.missionEnabler.isDaily = false;
			objectiveText.gameObject.SetActive(false);
			missionStarter.SetNewLocation();
			// The destruction takes effect at the end of the frame, so the vehicle check below
			// still runs in this frame.
			ReloadIcons();
        }

		// When the target drives a car, target is swapped to the IDamageable on the
		// AxisCarController's object. The check runs after the death check, so the new target is
		// first read on the next frame.
		if (targetObject.GetComponent<TrafficCar>() != null && targetObject.GetComponent<TrafficCar>().usingUnityCar)
		{
			Debug.Log("aaaaaaaaaaaaaaaaaaa");
			if (newTarget == false)
			{
				unityCarObject = targetObject.GetComponentInChildren<AxisCarController>().gameObject;
				newTarget = !newTarget;
				target = unityCarObject.GetComponent<IDamageable>();
			}
		}

    }

	void ReloadIcons()
	{
        MiniMapMap.CreateIcons(false);
		// Clearing these lets MissionEnabler triggers offer missions again.
		MissionManager.instance.IsCurrentlyOnAMission = false;
		MissionManager.instance.currentMission = null;

		MiniMapMap.CreateIcons(false);

		Destroy(gameObject);
	}

    /// <summary>
    /// Pays nothing and leaves missionWon false. ObjectMarker is used directly, so Init must have
    /// found a marker.
    /// </summary>
    public void QuitEarly()
    {
        objectiveText.gameObject.SetActive(false);
        ObjectMarker.SetActive(false);
        missionStarter.SetNewLocation();
        ReloadIcons();
    }

	/// <summary>
	/// Depth-first search under parent; if no descendant is named Reward, rewardText keeps its old
	/// value, and the label update is skipped while it is null.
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
	/// Same search, for a descendant named RewardXP.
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
