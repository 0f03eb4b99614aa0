/*
 * Drop-off point spawned by DeliverPackageStarter.CheckPoint. Reaching it on foot calls
 * EndMission(false), which shows an ad, clears MissionManager's mission state, pays cash and EXP
 * and marks the tutorial delivery done. It then moves the mission start object to a spawn point,
 * re-enables missions and destroys this object. AbortMission calls EndMission(true), which skips
 * the reward steps but does the same reset. Arriving in a vehicle swaps the text for an on-foot
 * hint, and the text is restored on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PackageDropOffPoint : MonoBehaviour
{
	public Text missionText;
	public DeliverPackageStarter PackageHandler;

	public string NeedToBeOnFoot;

    [HideInInspector]
	public GameObject RewardScreen;
	[HideInInspector]
	public GameObject RewardScreenPackage;
	public GameObject MissionStarter;

	/// <summary>
	/// Mission text saved on vehicle entry so that OnTriggerExit can put it back.
	/// </summary>
	string text;

	/// <summary>
	/// Separate from DeliverPackageStarter's static field of the same name; only this class's
	/// generateRandomNumber reads it.
	/// </summary>
	private static int lastRandomNumber;
	GameObject rewardText;
	GameObject rewardTextEXP;
	/// <summary>
	/// Base EXP factor. A normal delivery passes 0.5 to CalculateEXP, a daily win passes 1.0, and
	/// completing all five dailies passes 2.0.
	/// </summary>
	float EXPmultiplier = 0.5f;

	void OnTriggerEnter(Collider other)
	{
		if (other.name ==  "Player")
		{
			EndMission(false);

		}

		else if (other.name == "EnterVehicleTrigger")
		{
			text = missionText.text;
			missionText.text = NeedToBeOnFoot;
		}
	}

	void OnTriggerExit(Collider other)
	{	
		if (other.name == "EnterVehicleTrigger")
		{
			missionText.text = text;
		}
	}

	/// <summary>
	/// Same no-repeat rule as DeliverPackageStarter.generateRandomNumber, written as a loop instead
	/// of recursion.
	/// </summary>
	public static int generateRandomNumber(int min, int max) {
		if (max - min <= 1) {
			lastRandomNumber = min;
			return min;
		}
		while (true) {
			int randomNumber = UnityEngine.Random.Range(min, max);
			if (randomNumber != lastRandomNumber) {
				lastRandomNumber = randomNumber;
				return randomNumber;
			}
		}
	}

	public void EndMission(bool quitEarly)
	{
		// Runs on both completion and abort, so an ad shows either way.
		GameObject.Find("AdsAgent").GetComponent<AdsAgent>().ShowAd();
		missionText.gameObject.SetActive(false);
        PackageHandler.MiniMapMap.CreateIcons(false);
		MissionManager.instance.IsCurrentlyOnAMission = false;
		MissionManager.instance.currentMission = null;

		PackageHandler.MiniMapMap.CreateIcons(false);
		if (!quitEarly)
		{
			// Only a completed delivery sets this flag, so an aborted first delivery keeps the
			// tutorial points for the next round.
			if (!(PlayerPrefs.HasKey("FirstPackageComplete")))
			{
				PlayerPrefsHelper.SetBool("FirstPackageComplete", true);
			}
			// Finds the labels by name under RewardScreenPackage. A label stays null when no
			// descendant has that name, and its text update is then skipped.
			FindRewardText(RewardScreenPackage);
			FindEXPRewardText(RewardScreenPackage);
			RewardScreen.SetActive(true);
			RewardScreenPackage.SetActive(true);

			SoundManager.instance.PlayMissionWinSound();
			MissionManager.instance.TryRateGame();

			if (PackageHandler.missionEnabler.isDaily && !PackageHandler.missionEnabler.dailyWon)
			{
				AnalyticsHandler.instance.LogEvent("Mission Complete", "Daily");
				// This mission's slot among the five daily flags. When DailyWon0 to DailyWon4 are
				// all set, the payout is 1265 instead of 265.
				PlayerPrefsHelper.SetBool("DailyWon1", true);
				PackageHandler.missionEnabler.dailyWon = true;
				if (PlayerPrefsHelper.GetBool("DailyWon0") && 
					PlayerPrefsHelper.GetBool("DailyWon1") && 
					PlayerPrefsHelper.GetBool("DailyWon2") &&
					PlayerPrefsHelper.GetBool("DailyWon3") &&
					PlayerPrefsHelper.GetBool("DailyWon4"))
				{
					AnalyticsHandler.instance.LogEvent("Mission Complete", "All Daily Missions Complete");
					if (rewardTextEXP != null)
					{
						rewardTextEXP.GetComponent<UnityEngine.UI.Text>().text = 
							PlayerManager.instance.CalculateEXP
							(4f * EXPmultiplier).ToString();
					}
					if (rewardText != null)
					{
						rewardText.GetComponent<UnityEngine.UI.Text>().text = "$1265";
					}
					PlayerManager.instance.GiveMoney(1265);
					PlayerPrefs.SetInt("lastCashReward", 1265);
					PlayerManager.instance.GiveEXP(
						PlayerManager.instance.CalculateEXP
						(4f * EXPmultiplier)
					);
				}
				else
				{
					if (rewardTextEXP != null)
					{
						rewardTextEXP.GetComponent<UnityEngine.UI.Text>().text =
							PlayerManager.instance.CalculateEXP(2f * EXPmultiplier).ToString();
					}
					if (rewardText != null)
					{
						rewardText.GetComponent<UnityEngine.UI.Text>().text = "$265";
					}
					PlayerManager.instance.GiveMoney(265);
					PlayerPrefs.SetInt("lastCashReward", 265);
					PlayerManager.instance.GiveEXP(
						PlayerManager.instance.CalculateEXP
						(2f * EXPmultiplier)
					);
				}
			}
			else
			{
				AnalyticsHandler.instance.LogEvent("Mission Complete", "Deliver Package");
				if (rewardTextEXP != null)
				{
					rewardTextEXP.GetComponent<UnityEngine.UI.Text>().text = PlayerManager.instance.CalculateEXP(EXPmultiplier).ToString();
				}
				// Range with int arguments excludes 101, so the offset is -50 to 50 and cash runs
				// from 170 to 270; a roll of 80 gives 220 + 30 = 250.
				int cash = 220 + (UnityEngine.Random.Range(0, 101) - 50); //220
                if(rewardText != null)
				{
					rewardText.GetComponent<UnityEngine.UI.Text>().text = "$" + cash.ToString();
				}
				PlayerManager.instance.GiveMoney(cash);
				PlayerPrefs.SetInt("lastCashReward", cash);
				//EXP

				PlayerManager.instance.GiveEXP(
					PlayerManager.instance.CalculateEXP
					(EXPmultiplier)
				);
			}

		}


        // These resets run on both paths, and clearing isDaily makes a later run of this enabler
        // count as an ordinary delivery.
        PackageHandler.missionEnabler.isDaily = false;
        PackageHandler.missionEnabler.MissionStarted = false;
		// Uses the starter's no-repeat generator, so the truck avoids the index that class picked
		// just before.
		int randomTruck = PackageHandler.generateRandomNumber(0, PackageHandler.SpawnPoints.Count);
		PackageHandler.MissionStartObject.transform.position = PackageHandler.SpawnPoints[randomTruck].position;
		PackageHandler.MissionStartObject.SetActive(true);
		MissionManager.instance.DisableOrEnableMissions(true);
		// Unity destroys the object at the end of the frame; afterwards the starter's dropPoint
		// reference compares equal to null.
		Destroy(gameObject);
	}

	/// <summary>
	/// Depth-first search; when no descendant is named Reward, rewardText keeps its previous value.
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
