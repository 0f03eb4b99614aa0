/*
 * ChooseCar adds this component to the target car at runtime. SetNewWayPoint hides the car's
 * marker, adds a map icon pointing at the drop-off point, shows that point and sets its text to
 * newObjective.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCar : MonoBehaviour {

    public string newObjective;
    public StealVehicleStarter missionStarter;
    public MapIcon Icon;
    [HideInInspector] public GameObject dropoffPoint;
    public GameObject ObjectMarker;

    // Use this for initialization
    void Start () {
        // Overwrites any value set on the component before Start runs.
        newObjective = "Bring this car to the waypoint.";
    }

    public void SetNewWayPoint()
    {
        //Set your way point!
        this.ObjectMarker.SetActive(false);

        //Create Icon, set properties
        GameObject dot = Instantiate(missionStarter.IconPrefab);
        dot.transform.SetParent(missionStarter.Map.transform, false);
        this.Icon = dot.GetComponent<MapIcon>();
        this.Icon.target = missionStarter.DropOffPoint.transform;
        this.Icon.missionIcon = true;
        missionStarter.Map.GetComponent<Map>().icons.Add(this.Icon);
        this.Icon.missionIcon = true;
        dropoffPoint.SetActive(true);
        missionStarter.DropOffPoint.GetComponent<DropPoint>().TextObject.GetComponent<Text>().text = newObjective;
        missionStarter.gameObject.SetActive(true);
        missionStarter.MiniMapMap.CreateIcons(false);
    }
}
