using UnityEngine;

public class SpawnPlayerCar : MonoBehaviour {
    public GameObject[] cars;

    void Start() {
        // A missing currentVehicle key marks the first launch. That launch makes car 0 owned and
        // selected, with paint 3 bought and applied.
        if (PlayerPrefs.HasKey("currentVehicle")) {
            SpawnCar();
        } else {
            //Setting default car is none are selected
            PlayerPrefsHelper.SetBool("ownedCars0", true);
            PlayerPrefs.SetInt("currentVehicle", 0);
            PlayerPrefs.SetInt("vehiclePaint0", 3);
            PlayerPrefsHelper.SetBool("vehiclePaint0-3", true);
            //Spawn
            SpawnCar();
        }
    }

    //Spawn car and load saved working data
    private void SpawnCar() {
        int cCar = PlayerPrefsHelper.GetInt("currentVehicle");

        // The saved index picks the prefab directly, so it must be within cars.
        GameObject playerCar = Instantiate(cars[PlayerPrefsHelper.GetInt("currentVehicle")]);
        playerCar.transform.position = transform.position;
        playerCar.transform.rotation = transform.rotation;
        playerCar.GetComponent<CarStats>().playerCar = true;
        playerCar.GetComponent<CarHealth>().Reset();


        //Applying purchased paint to the car
        SetPurchasedPaint(playerCar);

        //Applying purchased rims to the car
        if (PlayerPrefs.HasKey("vehicleRims" + cCar)) {
            SetPurchasedRims(playerCar);
        }

        //Applying purchased paint to the rims
        if (PlayerPrefs.HasKey("vehicleRimPaint" + cCar)) {
            SetPurchasedRimPaint(playerCar);
        }
    }

    //Set the paint of current vehicle
    private void SetPurchasedPaint(GameObject playerCar) {
        int cCar = PlayerPrefsHelper.GetInt("currentVehicle");
        Renderer playerCarRend = playerCar.GetComponent<CarStats>().mesh;
        // Materials are grouped per car, then per paint index. The saved paint must exist in that
        // car's array.
        playerCarRend.material = CarCustomization.instance.vehicleMaterials[cCar].materialArray[PlayerPrefsHelper.GetInt("vehiclePaint" + cCar)];
    }

    //Set the rims of current vehicle
    private void SetPurchasedRims(GameObject playerCar) {
        int cCar = PlayerPrefsHelper.GetInt("currentVehicle");
        int currentRim = PlayerPrefsHelper.GetInt("vehicleRims" + cCar);
        GameObject[] rims = playerCar.GetComponent<CarStats>().rims;
        foreach (GameObject rim in rims) {
            // Every rim gets the same mesh, read from the chosen rim prefab's sharedMesh.
            rim.GetComponent<MeshFilter>().mesh = CarCustomization.instance.rims[currentRim].GetComponent<MeshFilter>().sharedMesh;
        }
    }

    //Set the rim paint of current vehicle
    private void SetPurchasedRimPaint(GameObject playerCar) {
        int cCar = PlayerPrefsHelper.GetInt("currentVehicle");

        GameObject[] rims = playerCar.GetComponent<CarStats>().rims;
        foreach (GameObject rim in rims) {
            Renderer rimRend = rim.GetComponent<Renderer>();
            // Rim paints are grouped by rim model, so the paint index is looked up under the car's
            // saved rim choice.
            rimRend.material = CarCustomization.instance.rimMaterials[PlayerPrefsHelper.GetInt("vehicleRims" + cCar)].materialArray[PlayerPrefsHelper.GetInt("vehicleRimPaint" + cCar)];
        }
    }
}
