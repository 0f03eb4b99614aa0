/*
 * Runs a two-stage delivery mission. StartPackageRound spawns a package with a map icon. Package's
 * trigger calls CheckPoint when the player walks into it, and CheckPoint spawns a drop-off point
 * wired back to this starter; that point's EndMission pays out and resets. Until the
 * FirstPackageComplete preference is set, both stages use the tutorial points instead of random
 * ones. MissionManager's IsCurrentlyOnAMission and currentMission are set here and cleared by the
 * drop-off point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DeliverPackageStarter : Mission
{
	public Transform tutorialStartPoint;
	public Transform tutorialDropPoint;

	public List<Transform> SpawnPoints = new List<Transform>();
	public List<Transform> DropPoints = new List<Transform>();
	public GameObject PackageDropOffPoint;
	public GameObject PackageItem;
	public GameObject PackageIcon;
	public GameObject DropOffIcon;
	public GameObject MissionStartObject;
	GameObject package;
	public GameObject TheMap;
	public Minimap MiniMapMap;
	public GameObject RewardScreen;
	public GameObject RewardScreenPackage;
	public Text missionText;
	GameObject ObjectMarker;

	public string GetPackage;
	public string GoToDropPoint;

	/// <summary>
	/// Static, so it is shared by every instance; generateRandomNumber stores each result here, and
	/// EndMission also draws from it when it moves MissionStartObject.
	/// </summary>
	private static int lastRandomNumber;
	/// <summary>
	/// Null until CheckPoint runs, so AbortMission uses it to tell whether the package has been
	/// picked up.
	/// </summary>
	PackageDropOffPoint dropPoint;

    [HideInInspector]
	public MapIcon prefIcon;
	override public void SetLoc()
	{
		missionEnabler.transform.position = 
			DropPoints[UnityEngine.Random.Range(0,DropPoints.Count)].transform.position;
	}

	public void StartPackageRound()
	{
		if (!MissionManager.instance.IsCurrentlyOnAMission)
		{
			if (missionEnabler.isDaily && !missionEnabler.dailyWon)
			{
				AnalyticsHandler.instance.LogEvent("Mission Started", "Daily");
			}
			else
			{
				AnalyticsHandler.instance.LogEvent("Mission Started", "Deliver Package");
			}
			bool firstPackage = !PlayerPrefsHelper.GetBool("FirstPackageComplete", false);

			// Drawn even on the tutorial path, where it still updates lastRandomNumber.
			int randomPackage = generateRandomNumber(0, SpawnPoints.Count);
			MissionStartObject.SetActive(false);
			missionEnabler.MissionStarted = true;
			Debug.Log("CHOOSINGPACKAGESPOT!");
			if (firstPackage)
			{
				package = Instantiate(PackageItem, tutorialStartPoint.position, tutorialStartPoint.rotation);
			}
			else
			{
				package = Instantiate(PackageItem, SpawnPoints[randomPackage].position, SpawnPoints[randomPackage].rotation);
			}
			package.GetComponent<Package>().MissionStarter = this;
			missionText.text = GetPackage;
			// Must run before the next line, because FindMarker assigns ObjectMarker only when the
			// package has a descendant tagged ObjectMarker.
			FindMarker(package.transform);
			ObjectMarker.SetActive(true);
			missionText.gameObject.SetActive(true);
			MissionManager.instance.IsCurrentlyOnAMission = true;
			MissionManager.instance.currentMission = this;
			SetDotItem(package);
			MissionManager.instance.DisableOrEnableMissions(false);
		}
	}

	void SetDotItem(GameObject item)
	{
		var icon = Instantiate(PackageIcon);
		// worldPositionStays false keeps the prefab's local layout under the map; registering with
		// Map and rebuilding the minimap makes the icon appear on both.
		icon.transform.SetParent(TheMap.transform, false);
		MapIcon mapIcon = icon.GetComponent<MapIcon>();
		mapIcon.target = item.transform;
		prefIcon = mapIcon;
		mapIcon.missionIcon = true;
		TheMap.GetComponent<Map>().icons.Add(mapIcon);
		MiniMapMap.CreateIcons(false);
		item.SetActive(true);
	}

	public void CheckPoint()
	{
		bool firstPackage = !PlayerPrefsHelper.GetBool("FirstPackageComplete", false);

		int randomSpot = generateRandomNumber(0, DropPoints.Count);
		Debug.Log("CHOOSINGDROPSPOT!");
		ObjectMarker.SetActive(false);
		GameObject dropOffObject;

		if (firstPackage)
		{
			dropOffObject = Instantiate(PackageDropOffPoint, tutorialDropPoint.position, tutorialDropPoint.rotation);
		}
		else
		{
			dropOffObject = Instantiate(PackageDropOffPoint, DropPoints[randomSpot].position, DropPoints[randomSpot].rotation);
		}

		// The drop-off point gets the reward screens, the text and this starter, so its EndMission
		// can pay out and respawn MissionStartObject.
		dropPoint = dropOffObject.GetComponent<PackageDropOffPoint>();
		dropPoint.RewardScreen = RewardScreen;
		dropPoint.RewardScreenPackage = RewardScreenPackage;
		dropPoint.PackageHandler = this;
		dropPoint.missionText = missionText;
		missionText.text = GoToDropPoint;
		missionText.gameObject.SetActive(true);
		SetDotItem(dropOffObject);
	}


	/// <summary>
	/// Depth-first search of the descendants of obj. A match stops scanning that match's later
	/// siblings, and with no match ObjectMarker keeps its previous value.
	/// </summary>
	void FindMarker(Transform obj)
	{
		foreach (Transform child in obj.transform)
		{
			if (child.tag == "ObjectMarker")
			{
				ObjectMarker = child.gameObject;
				break;
			}
			FindMarker(child);
		}

	}

	/// <summary>
	/// Returns an int in [min, max) that differs from the previous result, rerolling until it does;
	/// a range of one value or fewer returns min. Example: with min 0, max 3 and last result 1, a
	/// roll of 1 recurses and a roll of 2 is returned and stored.
	/// </summary>
	public int generateRandomNumber(int min, int max) {
		if (max - min <= 1) {
			lastRandomNumber = min;
			return min;
		}
		int randomNumber = UnityEngine.Random.Range(min, max);
		if (randomNumber == lastRandomNumber) {
			return generateRandomNumber(min, max);
		}
		lastRandomNumber = randomNumber;
		return randomNumber;
	}

	/// <summary>
	/// Before pickup it destroys the package and runs CheckPoint so that a drop point exists. It
	/// then calls itself once more to reach the first branch, which ends the mission with quitEarly
	/// true, so no reward is paid.
	/// </summary>
	public override void AbortMission()
	{
		if (dropPoint != null)
		{
			AnalyticsHandler.instance.LogEvent("Mission Aborted", "Deliver Package");
			dropPoint.EndMission(true);
		}
		else
		{
			Destroy(package);
			CheckPoint();
			AbortMission();
		}
	}
}
