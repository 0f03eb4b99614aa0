/*
 * Walking into the package on foot moves the delivery to its drop-off stage; arriving in a vehicle
 * only swaps the mission text for an on-foot hint until the vehicle leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class Package : MonoBehaviour
{
	public DeliverPackageStarter MissionStarter;
	public string NeedToBeOnFoot;

	void OnTriggerEnter(Collider other)
	{
		if (other.name ==  "Player")
		{
			//move to next point
			Debug.Log("PickedUp");
			MissionStarter.CheckPoint();
			// Destroyed after CheckPoint, so the drop-off point and its icon exist first.
			Destroy(gameObject);
		}

		if (other.name == "EnterVehicleTrigger")
		{
			MissionStarter.missionText.text = NeedToBeOnFoot;
		}
	}

	void OnTriggerExit(Collider other)
	{	
		if (other.name == "EnterVehicleTrigger")
		{
			MissionStarter.missionText.text = MissionStarter.GetPackage;
		}
	}
}
