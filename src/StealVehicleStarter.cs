/*
 * Starts the steal-a-car mission. ChooseCar picks a random pooled traffic car other than the
 * player's, places it at a random traffic node, and marks it with an ObjectiveCar component and a
 * map icon. It then hands the ending over to the DropPoint on DropOffPoint. That DropPoint's
 * EndMission finishes the mission when the car arrives, and AbortMission calls it with quitEarly
 * true so no reward is paid.
 */
using UnityEngine;
using UnityEngine.UI;

public class StealVehicleStarter : Mission
{
    /// <summary>
    /// Set by ChooseCar; DropPoint compares arriving cars against it.
    /// </summary>
    public GameObject targetVehicle;
    public CarSpawn carSpawner;
    public GameObject Map;
    public Minimap MiniMapMap;
    public GameObject IconPrefab;
    public GameObject DropOffPoint;
    public string objective;
    [HideInInspector] public MapIcon Icon;
    [HideInInspector] public GameObject ObjectMarker;

    /// <summary>
    /// Needs a DropPoint on the missionEnabler's object; any start place can be picked, repeats
    /// included.
    /// </summary>
    public override void SetLoc()
    {
        missionEnabler.transform.position = missionEnabler.GetComponent<DropPoint>().StartPlaces[UnityEngine.Random.Range
            (0, missionEnabler.GetComponent<DropPoint>().StartPlaces.Length)].transform.position;
    }

    public void ChooseCar()
    {
        // Does nothing while another mission is running.
        if (!MissionManager.instance.IsCurrentlyOnAMission)
        {
            if(this.missionEnabler.isDaily && !this.missionEnabler.dailyWon)
            {
                AnalyticsHandler.instance.LogEvent("Mission Started", "Daily");
            }
            else
            {
                AnalyticsHandler.instance.LogEvent("Mission Started", "Steal Car");
            }

            Debug.Log("CHOOSINGCAR!");

            int rndPoint = UnityEngine.Random.Range(0, CarManager.instance.AllTrafficNodes.Count);
            int rndCar = UnityEngine.Random.Range(0, carSpawner.poolList.Count);
            Debug.Log((carSpawner.poolList[rndCar].gameObject == missionEnabler.PlayerObject) + "Same Car");
            // If the random car is the player's, ChooseCar calls itself and draws both the node
            // and the car again.
            if (carSpawner.poolList[rndCar].gameObject != missionEnabler.PlayerObject)
            {
                targetVehicle = carSpawner.poolList[rndCar].gameObject;

                //Set location and rotation
                targetVehicle.transform.position = CarManager.instance.AllTrafficNodes[rndPoint].transform.position;
                targetVehicle.transform.rotation = CarManager.instance.AllTrafficNodes[rndPoint].transform.rotation;

                //find markers attached to vehicle and show marker
                FindMarker(targetVehicle.transform);
                // If FindMarker finds no tagged child, ObjectMarker keeps its previous value.
                this.ObjectMarker.SetActive(true);
                targetVehicle.SetActive(true);

                //Add objective script to vehicle, this will allow game to give dropoff command and indicator
                ObjectiveCar objectiveCar = targetVehicle.AddComponent<ObjectiveCar>();
                objectiveCar.dropoffPoint = this.DropOffPoint;
                objectiveCar.ObjectMarker = this.ObjectMarker;
                objectiveCar.missionStarter = this;

                //Mission has been started
                MissionManager.instance.IsCurrentlyOnAMission = true;
                MissionManager.instance.currentMission = this;

                //Set vehicle speed, aggression and spawner
                TrafficCar trafficCarScript = targetVehicle.GetComponent<TrafficCar>();
                trafficCarScript.SetNode(CarManager.instance.AllTrafficNodes[rndPoint]);
                // The float overload gives a speed from 5 to 10, and it is set before Init runs.
                trafficCarScript.MoveSpeed = UnityEngine.Random.Range(5f, 10f); //Cars are too slow

                trafficCarScript.Init();
                // Stays set until DropPoint.EndMission clears it.
                trafficCarScript.CannotDestroy = true;

                //Create Icon
                GameObject dot = Instantiate(IconPrefab);
                dot.transform.SetParent(this.Map.transform, false);
                this.Icon = dot.GetComponent<MapIcon>();
                this.Icon.missionIcon = true; 
                // The icon follows the pooled car's transform, which is the same object as
                // targetVehicle.
                this.Icon.target = carSpawner.poolList[rndCar].transform;
                this.Map.GetComponent<Map>().icons.Add(this.Icon);
                this.MiniMapMap.CreateIcons(false);

                //Disable the OR mission status
                missionEnabler.MissionStarted = true;
                missionEnabler.enabled = false;

                //Create Objective from DropPoint
                DropPoint dropPoint = DropOffPoint.GetComponent<DropPoint>();
                // Enabling the DropPoint lets its OnTriggerEnter react to arriving cars; its
                // SetCollider disables it again.
                dropPoint.enabled = true;
                dropPoint.missionEnabler = this.missionEnabler;
                dropPoint.TextObject.GetComponent<Text>().text = objective;

                //Show text
                dropPoint.TextObject.SetActive(true);
                MissionManager.instance.DisableOrEnableMissions(false);
            }
            else
            {
                //Same car as the player's, choose again
                Debug.Log("Same Car");
                ChooseCar();
            }
        }
    }

    /// <summary>
    /// Depth-first search by tag; break ends only the current level, so a later match in another
    /// branch can overwrite ObjectMarker.
    /// </summary>
    void FindMarker(Transform obj)
    {
        //find reference to objectmarker
        foreach (Transform item in obj)
        {
            if (item.tag == "ObjectMarker")
            {
                ObjectMarker = item.gameObject;
                break;
            }
            else
            {
                FindMarker(item);
            }
        }
    }

    public override void AbortMission()
    {
        AnalyticsHandler.instance.LogEvent("Mission Aborted", "Steal Car");
        // No car is passed, so EndMission looks up the ObjectiveCar on targetVehicle, and
        // quitEarly true skips the reward.
        this.DropOffPoint.GetComponent<DropPoint>().EndMission(true);
    }
}
