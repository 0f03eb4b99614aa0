/*
 * Switches the player between walking on foot and driving a car or flying a helicopter. Trigger
 * callbacks remember the vehicle whose entry zone the player touched and mark it ready. The enter
 * button then swaps the third-person camera for the car or helicopter camera, parks the player far
 * below the world with a kinematic body, swaps the on-screen panels, and points the map, player
 * manager and radio at the vehicle's spawned object. The exit button reverses this and places the
 * player at the vehicle's spawn point. Panels are shown or hidden by scaling them to one or zero
 * rather than deactivating them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEnterVehicle : MonoBehaviour
{
    GameObject cameraObject;
    TPSCamera tpsCamera;
    CarCameras carCamera;
    RCCCarCamera carCameraRCC;

    Transform carTransform;
    AxisCarController carController;
    ApacheUserController heliController;
    public CarStats hittingCar;
    bool carReady;
    Button exitVehicleButton, exitHeliButton;
    Button enterVehicleButton;
    GameObject panelWalking, drivingPanel, heliPanel;
    CarControlButtons carControlButtons;
    public Button tankFireButton;
    [HideInInspector]
    public Image tankFireCooldown;

    Transform playerSpawn;
    Rigidbody rb;
    int carSort;
    RadioTransmitter rt;

    /// <summary>
    /// GameObject.Find returns null for a missing name, so each named UI object must exist in the
    /// scene or the GetComponent calls here throw.
    /// </summary>
    void Awake()
    {
        cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
        tpsCamera = cameraObject.GetComponent<TPSCamera>();
        carCamera = cameraObject.GetComponent<CarCameras>();
        carCameraRCC = cameraObject.GetComponent<RCCCarCamera>();

        enterVehicleButton = GameObject.Find("ButtonEnterVehicle").GetComponent<Button>();
        exitVehicleButton = GameObject.Find("ButtonExitVehicle").GetComponent<Button>();
        exitHeliButton = GameObject.Find("ButtonExitHeli").GetComponent<Button>();
        tankFireButton = GameObject.Find("TankFireButton").GetComponent<Button>();
        tankFireCooldown = GameObject.Find("TankFireCooldown").GetComponent<Image>();
        enterVehicleButton.onClick.AddListener(OnEnterButton);
        exitVehicleButton.onClick.AddListener(OnExitButton);
        exitHeliButton.onClick.AddListener(OnExitButton);
        carControlButtons = GameObject.Find("DrivingPanel").GetComponent<CarControlButtons>();
        panelWalking = GameObject.Find("WalkingPanel");
        drivingPanel = GameObject.Find("DrivingPanel");
        heliPanel = GameObject.Find("HeliPanel");

        rb = GetComponent<Rigidbody>();

        // A stored UsedHighWay value of 1 starts the scene with the driving panel shown; a missing
        // key or any other value starts on foot.
        if (PlayerPrefs.HasKey("UsedHighWay") && PlayerPrefs.GetInt("UsedHighWay") == 1)
        {
            panelWalking.transform.localScale = Vector3.zero;
            drivingPanel.transform.localScale = new Vector3(1, 1, 1);
            heliPanel.transform.localScale = Vector3.zero;
        }
        else
        {
            panelWalking.transform.localScale = new Vector3(1, 1, 1);
            drivingPanel.transform.localScale = Vector3.zero;
            heliPanel.transform.localScale = Vector3.zero;
        }
    }

    void Start()
    {
        rt = RadioTransmitter.instance;
    }

    /// <summary>
    /// Needs CarStats on an ancestor of the trigger and a PlayerSpawn child under the trigger's
    /// parent; helicopters get the CarCameras target, cars get the RCC camera target.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "EnterVehicle")
        {
            carTransform = col.transform;
            hittingCar = col.transform.GetComponentInParent<CarStats>();
            if (hittingCar.isHelicopter)
            {
                heliController = col.transform.GetComponentInParent<ApacheUserController>();
                carCamera.target = carTransform;
            }
            else
            {
                carController = col.transform.parent.GetComponent<AxisCarController>();

                carCameraRCC.playerCar = carTransform;
                carCameraRCC.ResetAngle();
            }
            playerSpawn = col.transform.parent.FindChild("PlayerSpawn").transform;
            carReady = true;
        }
    }

    /// <summary>
    /// Only readiness is cleared here; hittingCar and playerSpawn keep the last vehicle, which
    /// OnExitButton later uses.
    /// </summary>
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "EnterVehicle")
        {
            carReady = false;
        }
    }

    /// <summary>
    /// Wired to both exit buttons and undoes OnEnterButton using the vehicle references kept from
    /// entering.
    /// </summary>
    public void OnExitButton()
    {
        tpsCamera.enabled = true;
        carCameraRCC.enabled = false;
        carCamera.enabled = false;

        if (!hittingCar.isHelicopter)
            CarSwitcher.instance.GetOutOfCar(hittingCar);
        else
        {
            heliController.ExitHelicopter();
        }

        transform.position = playerSpawn.position;
        // Only the spawn point's yaw is kept, so the player stands upright even if the vehicle is
        // tilted.
        transform.eulerAngles = new Vector3(0, playerSpawn.eulerAngles.y, 0);
        tpsCamera.ResetAngle(transform.eulerAngles.y);

        // Restores physics that entering switched off.
        rb.isKinematic = false;

        panelWalking.transform.localScale = new Vector3(1, 1, 1);
        drivingPanel.transform.localScale = Vector3.zero;
        heliPanel.transform.localScale = Vector3.zero;
        GameObject.FindGameObjectWithTag("Map").GetComponent<Map>().SetNewTarget(transform);
        PlayerManager.instance.ExitVehicle();
        rt.PlayerRadio.SetVolume();
        carControlButtons.ResetAll();
    }

    /// <summary>
    /// Does nothing outside an entry trigger; cars also need TrafficCar.CanEnter, while helicopters
    /// skip that check.
    /// </summary>
    public void OnEnterButton()
    {
        if (carReady)
        {
            if (hittingCar.isHelicopter || hittingCar.GetComponent<TrafficCar>().CanEnter)
            {
                cameraObject.GetComponent<Camera>().fieldOfView = 60;

                // Cleared at once so a second press cannot enter again before the player leaves
                // and re-touches a trigger.
                carReady = false;

                tpsCamera.enabled = false;

                if (hittingCar.isHelicopter)
                {
                    carCamera.enabled = true;
                    heliController.EnterHelicopter();
                }
                else
                {
                    carCameraRCC.enabled = true;
                    hittingCar.GetComponent<TrafficCar>().usingUnityCar = true;
                }

                if (!hittingCar.isHelicopter)
                {
                    // CarSwitcher provides the drivable SpawnedCar that the rest of this method
                    // works with.
                    CarSwitcher.instance.GetUnityCar(hittingCar, false);


                    bool healthset = false;
                    float health = 0;
                    // Health is copied from the touched car to SpawnedCar when the touched car has
                    // CarHealth; otherwise the spawned car's health parent is reset.
                    if (hittingCar.GetComponent<CarHealth>() != null)
                    {
                        health = hittingCar.GetComponent<CarHealth>().GetHealth();
                        healthset = true;
                    }

                    if (healthset)
                        hittingCar.SpawnedCar.GetComponent<CarHealth>().SetHealth(health);
                    else
                        {
                        hittingCar.SpawnedCar.GetComponent<CarHealth>().parent.Reset();
                    }
                }


                if (hittingCar.GetComponent<CarStats>().playerCar)
                {
                    hittingCar.SpawnedCar.GetComponent<CustomizedPlayerCar>().SetPlayerVehicleCustomization();
                }

                // The fire button is visible only for tanks, and its cooldown fill starts empty.
                tankFireButton.gameObject.SetActive(hittingCar.GetComponent<CarStats>().isTank);
                tankFireCooldown.fillAmount = 0;

                if (!hittingCar.isHelicopter)
                {
                    hittingCar.SpawnedCar.GetComponent<RCCCarCameraConfig>().SetCameraData();
                    drivingPanel.transform.localScale = new Vector3(1, 1, 1);
                }
                else {
                    heliPanel.transform.localScale = new Vector3(1, 1, 1);
                }
                panelWalking.transform.localScale = Vector3.zero;
                // The player stays active but is moved to y = -1000 and made kinematic, so it
                // neither falls nor shows while in the vehicle.
                transform.position = new Vector3(0, -1000, 0);

                rb.isKinematic = true;

                FindObjectOfType<Map>().SetNewTarget(hittingCar.SpawnedCar.transform);

                PlayerManager.instance.EnterVehicle(hittingCar.SpawnedCar.transform);

                if (hittingCar.GetComponent<ObjectiveCar>() != null)
                    hittingCar.GetComponent<ObjectiveCar>().SetNewWayPoint();

                // The radio is restored to its initial volume and the current station is
                // restarted.
                rt.PlayerRadio.SetVolume(RadioTransmitter.instance.initialVolume);
                rt.PlayerRadio.NextRadio(0);
            }
        }
    }

    /// <summary>
    /// Sets up the same state a trigger would for a car that is already given, taking the trigger
    /// and spawn from CarStats.EnterSpawnHolder, and sets carReady so OnEnterButton can run next.
    /// </summary>
    public void HighWayCarTransition(GameObject car)
    {
        carController = car.GetComponent<AxisCarController>();
        hittingCar = car.GetComponentInParent<CarStats>();
        carTransform = hittingCar.EnterSpawnHolder.transform.FindChild("EnterVehicleTrigger").transform;
        playerSpawn = hittingCar.EnterSpawnHolder.transform.FindChild("PlayerSpawn").transform;
        carCameraRCC.playerCar = carTransform;
        carReady = true;
    }


}
