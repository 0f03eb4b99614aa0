/*
 * Drives the vehicle features end to end in a built scene: each test calls Scene to make the
 * player, cameras, UI panels, radio, managers and a drivable car prefab, then adds traffic cars or
 * a helicopter and steps frames with Run. Entry always goes through EnterAt, which moves the
 * player into a car's trigger and presses the enter button; exit presses an exit button. The tests
 * then check the state the scripts are expected to leave behind: panel scales, map target, radio
 * volumes, camera, fog, saved PlayerPrefs and health. Fields set by Scene are shared by the
 * helpers and the test body.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;
using Xunit;

public class VehicleTests : TestBase
{
    /// <summary>
    /// Set by Scene; each test builds a fresh scene, so these hold the current test's objects.
    /// </summary>
    GameObject player, cam, drivable;
    RadioTransmitter rt;

    // The city around the player: cameras, UI, map, radio, managers and the drivable car prefab.
    void Scene()
    {
        // TPSCamera is the only camera script left enabled at the start; the car and heli scripts
        // are switched on by entry.
        cam = Make("Main Camera", typeof(Camera), typeof(TPSCamera), typeof(CarCameras), typeof(RCCCarCamera), typeof(HeliCamera));
        cam.tag = "MainCamera";
        cam.GetComponent<HeliCamera>().cam = cam.GetComponent<Camera>();
        cam.GetComponent<CarCameras>().enabled = cam.GetComponent<RCCCarCamera>().enabled = false;
        foreach (string b in new[] { "ButtonEnterVehicle", "ButtonExitVehicle", "ButtonExitHeli", "TankFireButton" })
            Make(b, typeof(Button));
        Make("TankFireCooldown", typeof(Image));
        Make("DrivingPanel", typeof(CarControlButtons));
        Make("WalkingPanel");
        Make("HeliPanel");
        GameObject map = Make("Map", typeof(Map));
        map.tag = "Map";
        Child(map, "Camera", typeof(Camera));
        rt = Make("Radio", typeof(RadioTransmitter)).GetComponent<RadioTransmitter>();
        rt.initialVolume = 0.8f;
        rt.AllStations = new RadioStation[3];
        for (int i = 0; i < 3; i++)
            rt.AllStations[i] = new RadioStation { RadioClip = Clip() };
        Make("Managers", typeof(SoundManager), typeof(PlayerWantedLevel), typeof(CarManager), typeof(PedestrianManager));
        // The car the player actually drives; the switcher's TrafficCars list holds it, and
        // entering a traffic car is expected to produce a copy of it as CarStats.SpawnedCar.
        drivable = Engine.NewPrefab("UnityCar");
        drivable.tag = "Car";
        // No ground is built here, so gravity is off to keep the car level while it drives.
        Add<Rigidbody>(drivable).useGravity = false;
        Add<BoxCollider>(drivable).size = new Vector3(2, 1.5f, 4);
        Add<AxisCarController>(drivable);
        Add<AudioSource>(drivable);
        Add<RadioReciever>(drivable);
        RCCCarCameraConfig config = Add<RCCCarCameraConfig>(drivable);
        config.distance = 6;
        config.height = 2;
        CustomizedPlayerCar custom = Add<CustomizedPlayerCar>(drivable);
        custom.body = Child(drivable, "Body", typeof(MeshRenderer));
        custom.rims = new[] { Child(drivable, "Rim", typeof(MeshFilter), typeof(MeshRenderer)) };
        Health(drivable);
        Add<CarHitDetection>(drivable).myMesh = custom.body.GetComponent<MeshRenderer>();
        // Left inactive so its scripts do not run as a live car in the scene.
        drivable.SetActive(false);
        Make("Switcher", typeof(CarSwitcher)).GetComponent<CarSwitcher>().TrafficCars.Add(drivable);
        player = Make("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlayerManager), typeof(AudioSource), typeof(RadioReciever), typeof(PlayerEnterVehicle));
        player.tag = "Player";
        // At x=20 the player is well outside the trigger of a car at the origin, so nothing can be
        // entered until EnterAt moves them.
        player.transform.position = new Vector3(20, 0, 0);
        player.GetComponent<Rigidbody>().useGravity = false;
        // The player's own receiver; the tests expect it to play at initialVolume (0.8) while
        // driving and at 0 on foot.
        rt.PlayerRadio = player.GetComponent<RadioReciever>();
        map.GetComponent<Map>().target = player.transform;
    }

    /// <summary>
    /// 44100 * 60 samples at 44100 Hz mono make a 60 second clip, long enough that nothing ends
    /// during a test.
    /// </summary>
    static AudioClip Clip() { return AudioClip.Create("clip", 44100 * 60, 1, 44100, false); }

    /// <summary>
    /// Gives a car the smoke, burned body and explosion prefab its CarHealth needs; the burned body
    /// starts inactive.
    /// </summary>
    static CarHealth Health(GameObject car)
    {
        CarHealth h = Add<CarHealth>(car);
        h.parent = h;
        h.smokeFX = Add<ParticleSystem>(Child(car, "Smoke"));
        h.burnedBody = Child(car, "Burned", typeof(Rigidbody));
        h.burnedBody.SetActive(false);
        h.ExplosionSoundPrefab = Engine.NewPrefab("Boom");
        Add<AudioSource>(h.ExplosionSoundPrefab);
        return h;
    }

    // A traffic car: the model carries the solid collider, the EnterSpawnHolder the trigger and the player's spawn.
    static CarStats Traffic(Vector3 pos)
    {
        GameObject car = Make("TrafficCar");
        car.tag = "Car";
        car.transform.position = pos;
        Add<Rigidbody>(car).isKinematic = true;
        CarStats s = Add<CarStats>(car);
        Add<TrafficCar>(car);
        Health(car);
        Add<CarHitDetection>(car);
        s.myTrafficCar = Child(car, "Model", typeof(BoxCollider), typeof(MeshRenderer));
        s.myTrafficCar.GetComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        s.mesh = s.myTrafficCar.GetComponent<MeshRenderer>();
        s.rims = new[] { Child(car, "Rim", typeof(MeshFilter), typeof(MeshRenderer)) };
        s.carObject = Child(car, "CarObject").transform;
        s.EnterSpawnHolder = Child(car, "EnterSpawnHolder");
        Trigger(s.EnterSpawnHolder);
        s.MissionMarker = Child(car, "Marker");
        s.Materials = new[] { Mat(), Mat() };
        s.carColor = 1;
        return s;
    }

    /// <summary>
    /// The trigger is 5 wide on x, so around a car at the origin it reaches x=2.5: a player at x=2
    /// is inside, one at x=10 outside. The spawn sits 4 units to the car's left, where the player
    /// should land on exit.
    /// </summary>
    static GameObject Trigger(GameObject holder)
    {
        GameObject t = Child(holder, "EnterVehicleTrigger", typeof(BoxCollider));
        t.tag = "EnterVehicle";
        t.GetComponent<BoxCollider>().isTrigger = true;
        t.GetComponent<BoxCollider>().size = new Vector3(5, 2, 6);
        Child(holder, "PlayerSpawn").transform.localPosition = new Vector3(-4, 0, 0);
        return t;
    }

    static Material Mat() { return new Material(Shader.Find("Standard")); }

    /// <summary>
    /// One row of n distinct materials, so tests can tell by reference which index was applied.
    /// </summary>
    static CarCustomization.MaterialArray2D Mats(int n)
    {
        CarCustomization.MaterialArray2D a = new CarCustomization.MaterialArray2D { materialArray = new Material[n] };
        for (int i = 0; i < n; i++)
            a.materialArray[i] = Mat();
        return a;
    }

    /// <summary>
    /// Invokes the click handlers directly; the button is found by name, so only active objects
    /// count.
    /// </summary>
    static void Press(string button) { GameObject.Find(button).GetComponent<Button>().onClick.Invoke(); }

    /// <summary>
    /// Panels are shown at scale one and hidden at scale zero, so the tests read visibility from
    /// localScale.
    /// </summary>
    static Vector3 Scale(string panel) { return GameObject.Find(panel).transform.localScale; }

    static void SetField(object o, string field, object value)
    {
        // Writes a private instance field by name; a misspelled name makes GetField return null
        // and the call throw.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    /// <summary>
    /// The first run settles the scene, the second lets physics report the trigger at the new
    /// position, and only then is the button pressed.
    /// </summary>
    void EnterAt(Vector3 p)
    {
        Run(0.1f);
        player.transform.position = p;
        Run(0.1f);
        Press("ButtonEnterVehicle");
        Run(0.1f);
    }

    [Fact]
    public void V1_EnterAndLeaveCar()
    {
        Scene();
        CarStats car = Traffic(Vector3.zero);
        Run(0.1f);
        // Health set on the traffic car before entry; the driven copy must carry the same 120.
        car.GetComponent<CarHealth>().SetHealth(120);
        EnterAt(new Vector3(2, 0, 0));
        GameObject driven = car.SpawnedCar;
        RadioReciever carRadio = driven.GetComponent<RadioReciever>();
        Assert.False(car.myTrafficCar.activeInHierarchy);
        Assert.True(driven.activeInHierarchy);
        Assert.Equal(120f, driven.GetComponent<CarHealth>().GetHealth());
        // While driving the player is parked at y=-1000 with a kinematic body.
        Assert.Equal(-1000f, player.transform.position.y);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.one, Scale("DrivingPanel"));
        Assert.Equal(Vector3.zero, Scale("WalkingPanel"));
        Assert.Same(driven.transform, Object.FindObjectOfType<Map>().target);
        Assert.Same(driven.transform, PlayerManager.instance.GetVehicleTransform());
        // In the car the player's receiver plays and the car's is silent; on exit the two swap and
        // the car keeps the player's station.
        Assert.Equal(0.8f, rt.PlayerRadio.GetVolume());
        Assert.Equal(0f, carRadio.GetVolume());
        // Full throttle for one second must move the car past z=1.
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Run(1);
        Assert.True(driven.transform.position.z > 1);

        Press("ButtonExitVehicle");
        Assert.Equal(driven.transform.Find("EnterSpawnHolder/PlayerSpawn").position, player.transform.position);
        Assert.Equal(Vector3.one, Scale("WalkingPanel"));
        Assert.Equal(Vector3.zero, Scale("DrivingPanel"));
        Assert.Same(player.transform, Object.FindObjectOfType<Map>().target);
        Assert.False(PlayerManager.instance.IsDriving());
        Assert.Equal(0f, rt.PlayerRadio.GetVolume());
        Assert.Equal(rt.PlayerRadio.CurrStationId, carRadio.CurrStationId);
        Assert.Equal(0.8f, carRadio.GetVolume());
        // Exit clears the vertical axis, so the car only coasts: input off, zero throttle and
        // falling speed.
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));
        AxisCarController left = driven.GetComponent<AxisCarController>();
        float speed = left.GetSpeed();
        Run(1);
        Assert.False(left.inputEnabled);
        Assert.Equal(0f, left.throttle);
        Assert.True(left.GetSpeed() < speed);
        // The drivable copy is no traffic car: leaving the despawn sphere does nothing to it.
        GameObject sphere = Make("Despawn", typeof(SphereCollider), typeof(PedestrianDeSpawn));
        sphere.GetComponent<SphereCollider>().isTrigger = true;
        sphere.GetComponent<SphereCollider>().radius = 30;
        Run();
        sphere.transform.position = Vector3.one * 1000;
        Run();
        Assert.True(driven.activeInHierarchy);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(false, 2f)]
    [InlineData(true, 10f)]
    public void V1_NoEntryWhenCarIsClosedOrPlayerWalkedAway(bool canEnter, float leaveTo)
    {
        Scene();
        CarStats car = Traffic(Vector3.zero);
        car.GetComponent<TrafficCar>().CanEnter = canEnter;
        Run(0.1f);
        player.transform.position = new Vector3(2, 0, 0);
        Run(0.1f);
        // With canEnter false the player stands inside the trigger at x=2 but the car is closed;
        // with true the player stood at x=2 and then walked to x=10, out of range. Either way no
        // car is spawned and the player stays on foot.
        EnterAt(new Vector3(leaveTo, 0, 0));
        Assert.Null(car.SpawnedCar);
        Assert.True(car.myTrafficCar.activeInHierarchy);
        Assert.Equal(Vector3.one, Scale("WalkingPanel"));
        Assert.False(PlayerManager.instance.IsDriving());
        NoScriptErrors();
    }

    [Fact]
    public void V1_HighWayCarTransitionEntersWithoutTrigger()
    {
        // Set before Scene, so the panels already start in the driving layout.
        PlayerPrefs.SetInt("UsedHighWay", 1);
        Scene();
        Assert.Equal(Vector3.one, Scale("DrivingPanel"));
        Assert.Equal(Vector3.zero, Scale("WalkingPanel"));
        CarStats car = Traffic(new Vector3(0, 0, 50));
        Run(0.1f);
        // The car at z=50 is far from any trigger the player touches; the transition alone must
        // let the button enter it.
        player.GetComponent<PlayerEnterVehicle>().HighWayCarTransition(car.gameObject);
        Press("ButtonEnterVehicle");
        Assert.Same(car.SpawnedCar.transform, PlayerManager.instance.GetVehicleTransform());
        Press("ButtonExitVehicle");
        // The traffic car at (0,0,50) with its spawn at local (-4,0,0) puts the player at
        // (-4,0,50) on exit.
        Assert.Equal(new Vector3(-4, 0, 50), player.transform.position);
        NoScriptErrors();
    }

    [Fact]
    public void V2_EnterAndLeaveHelicopter()
    {
        Scene();
        GameObject heli = Make("Apache", typeof(Rigidbody), typeof(AudioSource));
        CarStats stats = Add<CarStats>(heli);
        stats.isHelicopter = true;
        // The helicopter is its own driven vehicle, so no copy is spawned.
        stats.SpawnedCar = heli;
        ApacheData data = Add<Apache>(heli).apacheData;
        data.rigidBody = heli.GetComponent<Rigidbody>();
        data.rotorSound = heli.GetComponent<AudioSource>();
        data.rotorSound.clip = Clip();
        data.body = Child(heli, "Body");
        data.heliCam = cam.GetComponent<HeliCamera>();
        data.heliCam.fogColor = Color.green;
        ApacheUserController controller = Add<ApacheUserController>(heli);
        // The trigger and spawn hang directly off the helicopter, so exit lands at
        // heli/PlayerSpawn.
        GameObject trigger = Trigger(heli);
        Add<BoxCollider>(heli);
        // A solid pad just below the helicopter at y=-1.
        Make("Pad", typeof(BoxCollider)).transform.position = new Vector3(0, -1, 0);
        EnterAt(new Vector3(2, 0, 0));
        Assert.True(controller.GetIsDriving());
        Assert.Equal(Vector3.one, Scale("HeliPanel"));
        Assert.Equal(Vector3.zero, Scale("WalkingPanel"));
        Assert.Equal(Vector3.zero, Scale("DrivingPanel"));
        // Flying switches the camera from TPSCamera to CarCameras, aimed at the trigger, and sets
        // linear fog in the heli camera's colour out to 1000.
        Assert.Same(trigger.transform, cam.GetComponent<CarCameras>().target);
        Assert.True(cam.GetComponent<CarCameras>().enabled);
        Assert.False(cam.GetComponent<TPSCamera>().enabled);
        Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
        Assert.Equal(Color.green, RenderSettings.fogColor);
        Assert.Equal(1000f, RenderSettings.fogEndDistance);
        Assert.True(data.rotorSound.isPlaying);
        Assert.Same(heli.transform, PlayerManager.instance.GetVehicleTransform());

        Press("ButtonExitHeli");
        Assert.False(controller.GetIsDriving());
        Assert.Equal(heli.transform.Find("PlayerSpawn").position, player.transform.position);
        Assert.Equal(Vector3.one, Scale("WalkingPanel"));
        Assert.Equal(Vector3.zero, Scale("HeliPanel"));
        Assert.False(cam.GetComponent<CarCameras>().enabled);
        // Leaving restores exponential squared fog at density 0.01 and stops the rotor.
        Assert.Equal(FogMode.ExponentialSquared, RenderSettings.fogMode);
        Assert.Equal(0.01f, RenderSettings.fogDensity);
        Assert.False(data.rotorSound.isPlaying);
        NoScriptErrors();
    }

    [Fact]
    public void V3_PlayerCarWithSavedCustomization()
    {
        Scene();
        CarCustomization custom = Make("Customization", typeof(CarCustomization)).GetComponent<CarCustomization>();
        // Two cars with 4 and 3 paints and 2 rim paints each, so every saved index maps to one
        // material.
        custom.vehicleMaterials = new[] { Mats(4), Mats(3) };
        custom.rimMaterials = new[] { Mats(2), Mats(2) };
        custom.rims = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            custom.rims[i] = Engine.NewPrefab("Rim" + i);
            Add<MeshFilter>(custom.rims[i]).sharedMesh = new Mesh();
        }
        GameObject[] cars = { Engine.MakePrefab(Traffic(Vector3.zero).gameObject), Engine.MakePrefab(Traffic(Vector3.zero).gameObject) };
        cars[1].name = "Saved";
        Make("FirstStart", typeof(SpawnPlayerCar)).GetComponent<SpawnPlayerCar>().cars = cars;
        Run(0.1f);
        // A first start with no saved data is expected to own car 0, record paint 3 for it, pick
        // car 0 and paint its body with vehicleMaterials[0][3].
        Assert.True(PlayerPrefsHelper.GetBool("ownedCars0"));
        Assert.True(PlayerPrefsHelper.GetBool("vehiclePaint0-3"));
        Assert.Equal(0, PlayerPrefs.GetInt("currentVehicle"));
        Assert.Same(custom.vehicleMaterials[0].materialArray[3], GameObject.Find("TrafficCar(Clone)").GetComponent<CarStats>().mesh.sharedMaterial);

        // GameObject.Find skips inactive objects, and this takes the first car out of the active
        // scene before the saved car spawns.
        GameObject.Find("TrafficCar(Clone)").SetActive(false);
        // Saved choice: car 1, paint 2, rim 1, rim paint 1, which should give
        // vehicleMaterials[1][2], rims[1]'s mesh and rimMaterials[1][1], on the traffic car and
        // again on the driven copy.
        PlayerPrefs.SetInt("currentVehicle", 1);
        PlayerPrefs.SetInt("vehiclePaint1", 2);
        PlayerPrefs.SetInt("vehicleRims1", 1);
        PlayerPrefs.SetInt("vehicleRimPaint1", 1);
        Make("Saved", typeof(SpawnPlayerCar)).GetComponent<SpawnPlayerCar>().cars = cars;
        Run(0.1f);
        CarStats saved = GameObject.Find("Saved(Clone)").GetComponent<CarStats>();
        Material paint = custom.vehicleMaterials[1].materialArray[2], rimPaint = custom.rimMaterials[1].materialArray[1];
        Mesh rim = custom.rims[1].GetComponent<MeshFilter>().sharedMesh;
        Assert.True(saved.playerCar);
        Assert.Same(paint, saved.mesh.sharedMaterial);
        Assert.Same(rim, saved.rims[0].GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(rimPaint, saved.rims[0].GetComponent<Renderer>().sharedMaterial);

        EnterAt(new Vector3(2, 0, 0));
        CustomizedPlayerCar driven = saved.SpawnedCar.GetComponent<CustomizedPlayerCar>();
        Assert.Same(paint, driven.body.GetComponent<Renderer>().sharedMaterial);
        Assert.Same(rim, driven.rims[0].GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(rimPaint, driven.rims[0].GetComponent<Renderer>().sharedMaterial);
        NoScriptErrors();
    }

    [Fact]
    public void V6_CarDamageAndExplosions()
    {
        Scene();
        CarStats mine = Traffic(Vector3.zero);
        GameObject ram = Make("Ram", typeof(Rigidbody), typeof(BoxCollider));
        ram.tag = "Car";
        ram.GetComponent<Rigidbody>().useGravity = false;
        // Heavy enough that the contact moves the other car rather than the ram.
        ram.GetComponent<Rigidbody>().mass = 1e6f;
        // The ram's unit box spans x 9 to 10 and meets the 2-wide model of the car at x=8 at x=9.
        ram.transform.position = new Vector3(9.5f, 0, 0);
        ram.SetActive(false);
        EnterAt(new Vector3(2, 0, 0));
        // Made just before the first ram, so the ram's contact comes in the car's first frame.
        CarStats other = Traffic(new Vector3(8, 0, 0));
        // Loose and rolling, as a knock-back leaves a car that keeps its body: no driver on it to read.
        Rigidbody loose = other.GetComponent<Rigidbody>();
        loose.isKinematic = loose.useGravity = false;
        loose.velocity = new Vector3(0.01f, 0, 0);
        CarHealth health = other.GetComponent<CarHealth>();
        health.maxHealth = 25;
        SetField(health, "crimeValue", 40f);
        other.GetComponent<TrafficCar>().DestroyTime = 2;
        // Set to 2 so the car's later removal can be seen as a drop to 1.
        CarManager.instance.spawnedCount = 2;
        // Each knock turns the ram on for one short run so it makes contact, then off again.
        void Knock() { ram.SetActive(true); Run(0.04f); ram.SetActive(false); Run(0.04f); }

        Knock();
        Knock();
        // With maxHealth 25 the car is expected at 15 after two knocks and at 5 after the next,
        // with smoke and the 40 crime points added.
        Assert.Equal(15f, health.GetHealth());
        Assert.True(health.smokeFX.isPlaying);
        Assert.Equal(40f, PlayerWantedLevel.instance.crimePoints);
        Run(1);
        Knock();
        Assert.Equal(5f, health.GetHealth());
        Run(1);
        Knock();
        Assert.False(health.IsAlive());
        Assert.False(health.smokeFX.isPlaying);
        // The fourth knock destroys the car, leaving two RemoveOnInvisible objects; the player is
        // thrown out alive and on foot.
        Assert.Equal(2, Object.FindObjectsOfType<RemoveOnInvisible>().Length);
        // Unity's overloaded == treats a destroyed object as null, which Assert.Null would not.
        Assert.True(mine.SpawnedCar == null);
        Assert.False(PlayerManager.instance.IsDriving());
        Assert.True(PlayerManager.instance.IsAlive());
        Assert.Equal(Vector3.one, Scale("WalkingPanel"));
        Run(1);
        Knock();
        // A knock on the wreck must not add another explosion.
        Assert.Equal(2, Object.FindObjectsOfType<RemoveOnInvisible>().Length);
        Run(1);
        // After DestroyTime (2 s) the wreck is gone, the car count drops from 2 to 1 and health is
        // back to alive.
        Assert.False(other.gameObject.activeSelf);
        Assert.Equal(1, CarManager.instance.spawnedCount);
        Assert.True(health.IsAlive());
        NoScriptErrors();
    }

    [Fact]
    public void V7_RunningPeopleAndThingsOver()
    {
        Scene();
        Traffic(Vector3.zero);
        GameObject cash = Engine.NewPrefab("Cash");
        Add<CashPickup>(cash);
        GameObject walker = Make("Pedestrian", typeof(MeshRenderer), typeof(AudioSource), typeof(Animator), typeof(BoxCollider));
        walker.tag = "Pedestrian";
        walker.transform.position = new Vector3(0, 0, 6);
        Pedestrian pedestrian = Add<Pedestrian>(walker);
        pedestrian.Animator = pedestrian.PlayerAnimator = walker.GetComponent<Animator>();
        pedestrian.myCollider = walker.GetComponent<BoxCollider>();
        pedestrian.myRagdoll = new[] { Add<Rigidbody>(Child(walker, "Bone")) };
        pedestrian.cashDropPrefab = cash;
        pedestrian.HitSounds = new[] { Clip() };
        pedestrian.Init();
        GameObject enemy = Make("Enemy", typeof(Animator), typeof(CapsuleCollider));
        enemy.tag = "AI_Enemy";
        enemy.transform.position = new Vector3(0, 0, 10);
        enemy.SetActive(false);
        AIController ai = Add<AIController>(enemy);
        ai.myRagdoll = new[] { Add<Rigidbody>(Child(enemy, "Bone")) };
        ai.myCollider = enemy.GetComponent<CapsuleCollider>();
        enemy.SetActive(true);
        GameObject hydrant = Make("Hydrant", typeof(BoxCollider), typeof(Rigidbody), typeof(ParticleSpawner));
        hydrant.tag = "Destructible";
        hydrant.transform.position = new Vector3(0, 0, 14);
        hydrant.GetComponent<BoxCollider>().isTrigger = true;
        hydrant.GetComponent<Rigidbody>().isKinematic = true;
        hydrant.GetComponent<ParticleSpawner>().Particles = Engine.NewPrefab("Water");
        // Driving forward along z from the origin passes the pedestrian at z=6, the enemy at z=10
        // and the hydrant at z=14 within 2.5 seconds.
        EnterAt(new Vector3(2, 0, 0));
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Run(2.5f);

        Assert.False(pedestrian.IsAlive());
        Assert.False(pedestrian.myRagdoll[0].isKinematic);
        Assert.True(pedestrian.myCollider.isTrigger);
        // A run-over pedestrian drops cash, expected as one to five pickups.
        Assert.InRange(Object.FindObjectsOfType<CashPickup>().Length, 1, 5);
        Assert.False(ai.IsAlive());
        Assert.False(ai.myRagdoll[0].isKinematic);
        Assert.False(enemy.GetComponent<Animator>().enabled);
        Assert.False(hydrant.GetComponent<Rigidbody>().isKinematic);
        Assert.NotNull(hydrant.GetComponent<RemoveOnInvisible>());
        // The hydrant's water effect is spawned where the hydrant stood.
        Assert.Equal(new Vector3(0, 0, 14), GameObject.Find("Water(Clone)").transform.position);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void V14_ChaseCamera(bool dontReverse)
    {
        Scene();
        drivable.GetComponent<RCCCarCameraConfig>().dontReverse = dontReverse;
        CarStats car = Traffic(Vector3.zero);
        EnterAt(new Vector3(2, 0, 0));
        Transform c = cam.transform, target = car.SpawnedCar.transform;
        Camera view = cam.GetComponent<Camera>();
        Run(3);
        // With distance 6 and height 2 the settled camera sits at target + (0,2,-6).
        Assert.True((c.position - target.position - new Vector3(0, 2, -6)).magnitude < 0.01f);
        Assert.Equal(60f, view.fieldOfView);
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        Run(4);
        // Reversing for 4 s swings the camera in front (z offset +6) unless dontReverse keeps it
        // behind at -6, checked to one decimal place.
        Assert.Equal(dontReverse ? -6f : 6f, (c.position - target.position).z, 1);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Run(2);
        float fov = view.fieldOfView;
        Run(2);
        // Speeding up forward must widen the field of view past its value two seconds earlier.
        Assert.True(view.fieldOfView > fov);
        NoScriptErrors();
    }
}
