/*
 * Switches a car between its node-following traffic form and a physics-driven drivable form.
 * GetUnityCar makes the drivable car from TrafficCars by carType on the first switch, then reuses
 * it, placing it where the traffic model stood. It applies the saved colour and nests the traffic
 * model inside it. GetOutOfCar turns the player's control off again. Cars spawned by
 * CarSpawn.SpawnCar undo the swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarSwitcher : MonoBehaviour
{
    public static CarSwitcher instance;
    /// <summary>
    /// Indexed by CarStats.carType to find the drivable prefab for each car.
    /// </summary>
    public List<GameObject> TrafficCars = new List<GameObject>();

    public float InvokeTime;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // After InvokeTime seconds, every object in TrafficCars is deactivated.
        Invoke("SetInActive", InvokeTime);
    }

    void SetInActive()
    {
        for (int i = 0; i < TrafficCars.Count; i++)
        {
            TrafficCars[i].SetActive(false);
        }
    }

    public void GetUnityCar(CarStats hittingCar, bool npc = true)
    {
        if (hittingCar != null)
        {
            // carObject is moved to the traffic model's world pose before the model's local offset
            // is cleared, so the car does not jump.
            hittingCar.carObject.transform.position = hittingCar.myTrafficCar.transform.position;
            hittingCar.carObject.transform.rotation = hittingCar.myTrafficCar.transform.rotation;
            hittingCar.myTrafficCar.transform.localPosition = new Vector3(0, 0, 0);
            hittingCar.myTrafficCar.transform.localEulerAngles = new Vector3(0, 0, 0);

            TrafficCar tCar = hittingCar.GetComponent<TrafficCar>();

            // Only the first switch makes the drivable car; later switches reuse SpawnedCar.
            if (!hittingCar.hasSpawnedUnityCar)
            {
                hittingCar.SpawnedCar = Instantiate(TrafficCars[hittingCar.carType], hittingCar.carObject.position, hittingCar.carObject.rotation);
                hittingCar.myTrafficCar.transform.SetParent(hittingCar.myTrafficCar.transform, false);
                hittingCar.hasSpawnedUnityCar = true;
                hittingCar.MissionMarker.transform.SetParent(hittingCar.SpawnedCar.transform, false);
                hittingCar.SpawnedCar.GetComponent<CarHealth>().parent.Reset();
            }
            hittingCar.SpawnedCar.GetComponent<CarHitDetection>().myMesh.material = hittingCar.Materials[hittingCar.carColor];

            hittingCar.EnterSpawnHolder.transform.SetParent(hittingCar.SpawnedCar.transform, false);
            tCar.enabled = false;
            // Tanks keep their Rigidbody.
            if (!hittingCar.isTank)
                Destroy(hittingCar.GetComponent<Rigidbody>());

            hittingCar.myTrafficCar.SetActive(false);

            hittingCar.SpawnedCar.SetActive(true);

            // The drivable car sits at carObject's origin, and the hidden traffic model rides
            // inside it.
            hittingCar.SpawnedCar.transform.SetParent(hittingCar.carObject.transform, false);
            hittingCar.myTrafficCar.transform.SetParent(hittingCar.SpawnedCar.transform, false);
            hittingCar.SpawnedCar.transform.localPosition = new Vector3(0, 0, 0);
            hittingCar.SpawnedCar.transform.localEulerAngles = new Vector3(0, 0, 0);

            tCar.usingUnityCar = true;
            tCar.DestroyTime = 10;
            // The player's car gets a DestroyTime of 3 instead of 10. It also gets input and a
            // muted radio.
            if (!npc)
            {
                hittingCar.GetComponent<TrafficCar>().DestroyTime = 3;
                hittingCar.SpawnedCar.GetComponent<AxisCarController>().inputEnabled = true;
                hittingCar.SpawnedCar.GetComponent<RadioReciever>().SetVolume(0);
            }
            else
            {
                // NPC cars get the starting volume after a 0.1 second delay.
                StartCoroutine(SetVolumeRadio(hittingCar.SpawnedCar.GetComponent<RadioReciever>()));
            }
        }
    }

    IEnumerator SetVolumeRadio(RadioReciever radio)
    {
        yield return new WaitForSeconds(0.1f);
        radio.SetVolume(RadioTransmitter.instance.initialVolume);
    }

    /// <summary>
    /// Hands control back by turning input off, and tunes the car's radio to the station the player
    /// was hearing.
    /// </summary>
    public void GetOutOfCar(CarStats hittingCar)
    {
        hittingCar.SpawnedCar.GetComponent<AxisCarController>().inputEnabled = false;
        hittingCar.SpawnedCar.GetComponent<RadioReciever>().SetRadio(RadioTransmitter.instance.PlayerRadio.CurrStationId);
    }
}
