/*
 * Applies the current vehicle's saved look to this car, reading indices from player prefs and
 * looking up materials and meshes in the CarCustomization tables. Body paint is applied on every
 * call; rims and rim paint only when their keys exist for that vehicle.
 */
using UnityEngine;

public class CustomizedPlayerCar : MonoBehaviour {

    public GameObject[] rims;
    public GameObject body;

    public void SetPlayerVehicleCustomization()
    {
        int vehicleID = PlayerPrefsHelper.GetInt("currentVehicle");   

        SetPurchasedPaint(); 
        if (PlayerPrefs.HasKey("vehicleRims" + vehicleID)) 
            SetPurchasedRims();

        if (PlayerPrefs.HasKey("vehicleRimPaint" + vehicleID)) 
            SetPurchasedRimPaint();
        
    }

    private void SetPurchasedPaint()
    {
        int vehicleID = PlayerPrefsHelper.GetInt("currentVehicle");
        Renderer bodyRenderer = body.GetComponent<MeshRenderer>();
        // The saved paint index selects a material within this vehicle's own material array.
        bodyRenderer.material = CarCustomization.instance.vehicleMaterials[vehicleID].materialArray[PlayerPrefsHelper.GetInt("vehiclePaint" + vehicleID)];
    }
    private void SetPurchasedRims()
    {
        int vehicleID = PlayerPrefsHelper.GetInt("currentVehicle");
        int rimID = PlayerPrefsHelper.GetInt("vehicleRims" + vehicleID);
        foreach (GameObject rimT in rims)
        {     
            // Every wheel gets the chosen catalog rim's shared mesh.
            rimT.GetComponent<MeshFilter>().mesh = CarCustomization.instance.rims[rimID].GetComponent<MeshFilter>().sharedMesh;
        }


    }
    private void SetPurchasedRimPaint()
    {
        int vehicleID = PlayerPrefsHelper.GetInt("currentVehicle");
        foreach (GameObject rimT in rims)
        {
            Renderer rimRenderer = rimT.GetComponent<Renderer>();
            // Rim materials are grouped per rim, so the paint index is looked up inside the chosen
            // rim's array.
            rimRenderer.material = CarCustomization.instance.rimMaterials[PlayerPrefsHelper.GetInt("vehicleRims" + vehicleID)].materialArray[PlayerPrefsHelper.GetInt("vehicleRimPaint" + vehicleID)];
        }


    }
}
