using UnityEngine;

public class PedestrianDeSpawn : MonoBehaviour
{
    SphereCollider SphereCollider;

    void Start()
    {
        SphereCollider = GetComponent<SphereCollider>();
    }

    /// <summary>
    /// Anything leaving this sphere unseen is disabled at once, unless CannotDestroy keeps it for a
    /// mission; any other is flagged destroyLater instead.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Pedestrian")
        {
            Pedestrian tempPedestrian = other.GetComponent<Pedestrian>();

            if (!tempPedestrian.isRendered && !tempPedestrian.CannotDestroy)
            {
                other.gameObject.SetActive(false);
                // Keeps the shared count in step with the pool so spawning can continue.
                PedestrianManager.instance.spawnedCount--;
                tempPedestrian.destroyLater = false;
            }
            else
            {
                tempPedestrian.destroyLater = true;
            }
        }

        else if (other.tag == "Car")
        {
            // The car's collider sits on a child, so the TrafficCar and the object disabled are
            // its parent.
            TrafficCar tempTrafficCar = other.transform.parent.GetComponent<TrafficCar>();

            // A drivable copy's collider sits under carObject, which has no TrafficCar: not traffic.
            if (tempTrafficCar == null)
            {
                return;
            }

            if (!tempTrafficCar.isRendered && !tempTrafficCar.CannotDestroy)
            {
                other.gameObject.transform.parent.gameObject.SetActive(false);
                CarManager.instance.spawnedCount--;
                tempTrafficCar.destroyLater = false;
            }
            else
            {
                tempTrafficCar.destroyLater = true;
            }
        }
    }
}
