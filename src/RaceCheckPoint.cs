/*
 * Passes a hit to raceMission only when the collider is tagged Car and its parent TrafficCar has
 * usingUnityCar set.
 */
using UnityEngine;

public class RaceCheckPoint : MonoBehaviour 
{
	public RaceMission raceMission;
	
	void OnTriggerEnter(Collider collider)
	{

			if(collider.tag == "Car")
			{
				if (collider.GetComponentInParent<TrafficCar>().usingUnityCar)
				{
					raceMission.CheckPoint();
				}
			}

	}
}
