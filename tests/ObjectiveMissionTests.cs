/*
 * Plays the delivery, vehicle-theft, kill-target and daily missions end to end through the mission
 * manager. It checks rewards, map icons, markers, pooled cars and pedestrians, and what abort
 * leaves behind. World builds the shared scene and returns the mission on an inactive object with
 * its trigger zone. Deliver, Steal and Kill add each mission's points, panels and texts, then run
 * a frame so components start. Tests move the player or a car into triggers, press UI buttons
 * found by name, or deal damage, then read money, EXP and panel texts. Paid holds the checks
 * shared by plain wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ObjectiveMissionTests : TestBase
{
    GameObject player, icon;
    Map map;
    Minimap mini;

    /// <summary>
    /// Components are added while the object is inactive, so they do not start until something
    /// activates it.
    /// </summary>
    static GameObject Off(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Makes a 4-unit cube trigger and returns the same object for chaining.
    /// </summary>
    static GameObject Trig(GameObject go)
    {
        var b = go.AddComponent<BoxCollider>();
        b.isTrigger = true;
        b.size = Vector3.one * 4;
        return go;
    }

    static Transform At(float x, float z = 0)
    {
        var t = Make("Spot").transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }

    /// <summary>
    /// Money is read with a default of 0, so runs with no reward compare against 0.
    /// </summary>
    static int Money { get { return PlayerPrefs.GetInt(PlayerManager.MoneyKey, 0); } }
    static bool OnMission { get { return MissionManager.instance.IsCurrentlyOnAMission; } }

    /// <summary>
    /// Each move runs 0.1 seconds, so trigger contacts and the reactions to them finish before the
    /// next check.
    /// </summary>
    static void Move(GameObject go, Vector3 p)
    {
        go.transform.position = p;
        Run(0.1f);
    }

    /// <summary>
    /// GameObject.Find needs an active object with exactly that name; World creates the vehicle
    /// buttons.
    /// </summary>
    static void Press(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Run(0.1f);
    }

    /// <summary>
    /// A plain win pays between min and min + 100 and shows that amount on the panel's Reward text.
    /// It also stores 50 EXP, leaves the panel open and ends the mission.
    /// </summary>
    static void Paid(int min, GameObject panel)
    {
        Assert.InRange(Money, min, min + 100);
        Assert.Equal("$" + Money, panel.transform.Find("Reward").GetComponent<Text>().text);
        Assert.Equal(50, PlayerPrefs.GetInt(PlayerManager.EXPKey, 0));
        Assert.True(panel.activeSelf);
        Assert.False(OnMission);
    }

    static GameObject Panel(string name)
    {
        var p = Off(name);
        Child(p, "Reward", typeof(Text));
        return p;
    }

    // The player, map, minimap and managers; with vehicles, the traffic and pedestrian pools and what
    // getting in and out of cars needs. Returns the mission of type T on its (hidden) panel, with its zone.
    T World<T>(bool vehicles) where T : Mission
    {
        // The player stays inactive until the end of World. Its components then start with the
        // map, managers and vehicle pieces already present.
        player = Off("Player", typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animator), typeof(PlayerManager));
        player.tag = "Player";
        player.GetComponent<Rigidbody>().isKinematic = true;
        Make("AdsAgent", typeof(AdsAgent));
        Make("Managers", typeof(AudioSource), typeof(SoundManager), typeof(AnalyticsHandler));
        var m = Make("Map", typeof(Map));
        m.tag = "Map";
        Child(m, "Camera", typeof(Camera));
        map = m.GetComponent<Map>();
        map.target = player.transform;
        map.mapIconSprites.Add(null);
        // One prefab serves as map icon, minimap icon and each mission's icon.
        icon = Engine.NewPrefab("Icon");
        icon.AddComponent<MapIcon>();
        icon.AddComponent<Image>();
        icon.AddComponent<MinimapIcon>();
        mini = Make("Minimap", typeof(Minimap)).GetComponent<Minimap>();
        mini.map = map;
        mini.iconPrefab = icon;
        mini.iconParent = mini.gameObject;
        var mm = Make("MissionManager", typeof(MissionManager)).GetComponent<MissionManager>();
        mm.theMap = map;
        mm.miniMap = mini;
        if (vehicles)
        {
            // The camera starts with its car-follow scripts off, so the player starts on foot.
            var cam = Make("Camera", typeof(Camera), typeof(TPSCamera), typeof(CarCameras), typeof(RCCCarCamera), typeof(AudioSource), typeof(RadioReciever));
            cam.tag = "MainCamera";
            cam.GetComponent<CarCameras>().enabled = cam.GetComponent<RCCCarCamera>().enabled = false;
            var radio = Make("Radio", typeof(RadioTransmitter)).GetComponent<RadioTransmitter>();
            radio.AllStations = new[] { new RadioStation() };
            radio.PlayerRadio = cam.GetComponent<RadioReciever>();
            // These buttons are found by name: Press uses the enter and exit buttons.
            foreach (string b in new[] { "ButtonEnterVehicle", "ButtonExitVehicle", "ButtonExitHeli", "TankFireButton" })
                Make(b, typeof(Button));
            Make("TankFireCooldown", typeof(Image));
            Make("DrivingPanel", typeof(CarControlButtons));
            Make("WalkingPanel");
            Make("HeliPanel");
            player.AddComponent<PlayerEnterVehicle>();

            var drivable = Engine.NewPrefab("Drivable");
            drivable.AddComponent<Rigidbody>().isKinematic = true;
            drivable.AddComponent<AxisCarController>();
            Health(drivable);
            drivable.AddComponent<CarHitDetection>().myMesh = drivable.AddComponent<MeshRenderer>();
            drivable.AddComponent<AudioSource>();
            drivable.AddComponent<RadioReciever>();
            drivable.AddComponent<RCCCarCameraConfig>();
            Make("CarSwitcher", typeof(CarSwitcher)).GetComponent<CarSwitcher>().TrafficCars.Add(drivable);

            // The traffic car prefab is listed twice in the pool so two cars can exist. M5 drives
            // one and has the other chosen as the target.
            var car = Engine.NewPrefab("Car");
            var stats = car.AddComponent<CarStats>();
            car.AddComponent<TrafficCar>();
            car.AddComponent<Rigidbody>().isKinematic = true;
            var health = Health(car);
            health.ExplosionSoundPrefab = Engine.NewPrefab("Boom");
            health.ExplosionSoundPrefab.AddComponent<AudioSource>();
            health.burnedBody = Child(car, "Burned", typeof(Rigidbody));
            stats.carObject = car.transform;
            stats.myTrafficCar = Child(car, "Model", typeof(MeshRenderer));
            stats.mesh = stats.myTrafficCar.GetComponent<MeshRenderer>();
            stats.Materials = new[] { new Material(Shader.Find("Standard")) };
            stats.EnterSpawnHolder = Child(car, "Holder");
            Trig(Child(stats.EnterSpawnHolder, "EnterVehicleTrigger")).tag = "EnterVehicle";
            Child(stats.EnterSpawnHolder, "PlayerSpawn");
            stats.MissionMarker = Child(car, "Marker");
            stats.MissionMarker.tag = "ObjectMarker";
            stats.MissionMarker.SetActive(false);
            // Car nodes sit at x -100 and pedestrian nodes at x 100; each set is a linked pair at
            // z 100 and 200.
            Make("CarManager", typeof(CarManager)).GetComponent<CarManager>().AllTrafficNodes = Nodes(-100);
            var cars = Make("CarSpawn", typeof(CarSpawn)).GetComponent<CarSpawn>();
            cars.ObjectPrefabs.AddRange(new[] { car, car });
            cars.poolParent = Make("CarPool");

            var ped = Engine.NewPrefab("Pedestrian");
            ped.tag = "Pedestrian";
            var p = ped.AddComponent<Pedestrian>();
            p.myCollider = ped.AddComponent<BoxCollider>();
            ped.AddComponent<MeshRenderer>();
            ped.AddComponent<AudioSource>();
            p.Animator = Child(ped, "Body", typeof(Animator)).GetComponent<Animator>();
            Child(ped, "ObjectiveMarker").SetActive(false);
            p.cashDropPrefab = p.bloodFX = Engine.NewPrefab("Cash");
            p.HitSounds = new[] { AudioClip.Create("hit", 100, 1, 1000, false) };
            Make("PedestrianManager", typeof(PedestrianManager)).GetComponent<PedestrianManager>().AllPedestrianNodes = Nodes(100);
            var peds = Make("PedestrianSpawn", typeof(PedestrianSpawn)).GetComponent<PedestrianSpawn>();
            peds.ObjectPrefabs.Add(ped);
            peds.pooledAmount = 1;
            peds.poolParent = Make("PedestrianPool");
        }
        player.SetActive(true);

        // The mission sits on an inactive object named after T. Its zone is activated only after
        // the enabler and the mission are linked both ways.
        var sort = Off(typeof(T).Name, typeof(T));
        var zone = Trig(Off(typeof(T).Name + "Zone"));
        var e = zone.AddComponent<MissionEnabler>();
        e.MissionSort = sort;
        e.MissionPanel = Off("MissionPanel");
        e.minimapIcon = icon;
        sort.GetComponent<T>().missionEnabler = e;
        zone.SetActive(true);
        return sort.GetComponent<T>();
    }

    static CarHealth Health(GameObject go)
    {
        var h = go.AddComponent<CarHealth>();
        h.parent = h;
        h.smokeFX = go.AddComponent<ParticleSystem>();
        return h;
    }

    // Two linked nodes in a NodeNetwork.
    static List<Node> Nodes(float x)
    {
        var net = Make("Network", typeof(NodeNetwork));
        Node a = Child(net, "A", typeof(Node)).GetComponent<Node>(), b = Child(net, "B", typeof(Node)).GetComponent<Node>();
        a.transform.position = new Vector3(x, 0, 100);
        b.transform.position = new Vector3(x, 0, 200);
        // Each node lists the other, so travel works in both directions.
        a.NodeConnections.Add(b);
        b.NodeConnections.Add(a);
        return new List<Node> { a, b };
    }

    DeliverPackageStarter Deliver()
    {
        var d = World<DeliverPackageStarter>(false);
        // The first round uses the tutorial start and drop points; later rounds use SpawnPoints
        // and DropPoints.
        d.tutorialStartPoint = At(10);
        d.tutorialDropPoint = At(20);
        d.SpawnPoints = new List<Transform> { At(30), At(40) };
        d.DropPoints = new List<Transform> { At(50), At(60) };
        d.PackageItem = Trig(Engine.NewPrefab("Package"));
        // NeedToBeOnFoot is the text shown when a vehicle trigger reaches the package or drop-off.
        // "get" and "deliver" are the two step texts.
        d.PackageItem.AddComponent<Package>().NeedToBeOnFoot = "on foot";
        Child(d.PackageItem, "Marker").tag = "ObjectMarker";
        d.PackageDropOffPoint = Trig(Engine.NewPrefab("DropOff"));
        d.PackageDropOffPoint.AddComponent<PackageDropOffPoint>().NeedToBeOnFoot = "on foot";
        d.PackageIcon = d.DropOffIcon = icon;
        d.MissionStartObject = d.missionEnabler.gameObject;
        d.TheMap = map.gameObject;
        d.MiniMapMap = mini;
        d.RewardScreen = Off("RewardScreen");
        d.RewardScreenPackage = Panel("PackagePanel");
        d.missionText = Off("MissionText", typeof(Text)).GetComponent<Text>();
        d.GetPackage = "get";
        d.GoToDropPoint = "deliver";
        Run();
        return d;
    }

    [Fact]
    public void M4_DeliverPackage_PickUpOnFootDeliverOnFootAndGetPaid()
    {
        var d = Deliver();
        Move(player, d.missionEnabler.transform.position);
        Assert.True(d.gameObject.activeSelf);
        d.StartPackageRound();
        var package = Object.FindObjectOfType<Package>();
        Assert.Equal(d.tutorialStartPoint.position, package.transform.position);
        // A trigger object named EnterVehicleTrigger reaching the package shows the on-foot text
        // and does not pick it up. Moving it away restores the get text.
        var car = Trig(Make("EnterVehicleTrigger"));
        Move(car, package.transform.position);
        Assert.Equal("on foot", d.missionText.text);
        Move(car, Vector3.one * 500);
        Assert.Equal("get", d.missionText.text);

        // On foot, the player picks the package up and a drop-off appears at the tutorial drop
        // point.
        Move(player, package.transform.position);
        var drop = Object.FindObjectOfType<PackageDropOffPoint>();
        Assert.Equal(d.tutorialDropPoint.position, drop.transform.position);
        Assert.Equal("deliver", d.missionText.text);
        // The vehicle trigger at the drop-off does not deliver, so no money yet.
        Move(car, drop.transform.position);
        Assert.Equal("on foot", d.missionText.text);
        Assert.Equal(0, Money);

        Move(player, drop.transform.position);
        // Delivering on foot pays 170 to 270 and marks the first package complete. The zone stays
        // available for another round.
        Paid(170, d.RewardScreenPackage);
        Assert.True(PlayerPrefsHelper.GetBool("FirstPackageComplete", false) && d.RewardScreen.activeSelf);
        Assert.True(d.missionEnabler.gameObject.activeInHierarchy);

        // After the first delivery, the package starts at one of the SpawnPoints instead of the
        // tutorial point.
        d.StartPackageRound();
        Assert.Contains(d.SpawnPoints, s => s.position == Object.FindObjectOfType<Package>().transform.position);
        NoScriptErrors();
    }

    // The second round is aborted with the first round's drop point already destroyed.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void M4_DeliverPackage_AbortInEitherStageEndsWithoutReward(bool pickedUp)
    {
        var d = Deliver();
        d.StartPackageRound();
        MissionManager.instance.Abort();
        Run();
        d.StartPackageRound();
        Run();
        // Picking up creates the drop-off, so it exists only in the pickedUp case.
        if (pickedUp) Move(player, Object.FindObjectOfType<Package>().transform.position);
        Assert.Equal(pickedUp, Object.FindObjectOfType<PackageDropOffPoint>() != null);
        // Either way, abort removes package and drop-off, ends the mission, hides its text and
        // pays nothing.
        MissionManager.instance.Abort();
        Run();
        Assert.Null(Object.FindObjectOfType<Package>());
        Assert.Null(Object.FindObjectOfType<PackageDropOffPoint>());
        Assert.False(OnMission || d.missionEnabler.MissionStarted || d.missionText.gameObject.activeSelf);
        Assert.True(d.missionEnabler.gameObject.activeInHierarchy);
        Assert.Equal(0, Money);
        Assert.False(PlayerPrefs.HasKey("FirstPackageComplete"));
        NoScriptErrors();
    }

    StealVehicleStarter Steal()
    {
        var s = World<StealVehicleStarter>(true);
        // The DropPoint goes on the zone object, which also serves as DropOffPoint. It stays
        // disabled until a car is chosen.
        var drop = s.missionEnabler.gameObject.AddComponent<DropPoint>();
        drop.enabled = false;
        drop.stealMission = s;
        drop.StartPlaces = new[] { At(0, -50), At(0, -60) };
        drop.TextObject = Off("ObjectiveText", typeof(Text));
        drop.MissionRewardPanel = Off("RewardScreen");
        drop.StealCarRewardPanel = Panel("StealPanel");
        drop.MissionPanel = s.missionEnabler.MissionPanel;
        drop.CarMission = s.gameObject;
        s.DropOffPoint = s.missionEnabler.gameObject;
        s.carSpawner = Object.FindObjectOfType<CarSpawn>();
        s.Map = map.gameObject;
        s.MiniMapMap = mini;
        s.IconPrefab = icon;
        s.objective = "steal";
        Run();
        return s;
    }

    /// <summary>
    /// Uses the trigger under EnterSpawnHolder, so only cars with CarStats can be entered this way.
    /// </summary>
    void Enter(GameObject car)
    {
        Move(player, car.GetComponent<CarStats>().EnterSpawnHolder.transform.Find("EnterVehicleTrigger").position);
        Press("ButtonEnterVehicle");
    }

    [Fact]
    public void M5_StealVehicle_EnterMarkedCarAndDriveItToTheDropPoint()
    {
        var s = Steal();
        var drop = s.DropOffPoint.GetComponent<DropPoint>();
        var text = drop.TextObject.GetComponent<Text>();
        Move(player, s.missionEnabler.transform.position);
        Assert.True(s.missionEnabler.MissionPanel.activeSelf);
        // ChooseCar takes a pooled car and activates it with its marker. It adds ObjectiveCar and
        // a map icon and enables the DropPoint.
        s.ChooseCar();
        Run();
        var car = s.targetVehicle;
        Assert.Contains(car, s.carSpawner.poolList);
        Assert.True(car.activeSelf && s.ObjectMarker.activeSelf && drop.enabled);
        Assert.NotNull(car.GetComponent<ObjectiveCar>());
        Assert.Contains(map.icons, i => i.target == car.transform);
        Assert.Equal("steal", text.text);

        // Once in the car, the drop-off shows with a map icon and the objective text changes.
        Enter(car);
        Assert.True(PlayerManager.instance.IsDriving() && s.DropOffPoint.activeInHierarchy);
        Assert.Contains(map.icons, i => i != null && i.target == s.DropOffPoint.transform);
        Assert.Equal("Bring this car to the waypoint.", text.text);

        // Driving in pays 200 to 300 and ends the drive. The player is out, the car is deactivated
        // and it can be destroyed again.
        Move(car, s.DropOffPoint.transform.position);
        Paid(200, drop.StealCarRewardPanel);
        Assert.False(PlayerManager.instance.IsDriving() || car.activeSelf || drop.enabled);
        Assert.False(car.GetComponent<TrafficCar>().CannotDestroy);
        NoScriptErrors();
    }

    [Fact]
    public void M5_StealVehicle_SkipsThePlayersCarRejectsAWrongCarAndAbortFreesTheTarget()
    {
        var s = Steal();
        var drop = s.DropOffPoint.GetComponent<DropPoint>();
        // The player takes pool car 0 first and drives it into the zone, so the enabler records it
        // as PlayerObject.
        var mine = s.carSpawner.poolList[0];
        mine.transform.position = new Vector3(-20, 0, 0);
        mine.SetActive(true);
        Enter(mine);
        Move(mine, s.missionEnabler.transform.position);
        Assert.Same(mine, s.missionEnabler.PlayerObject);
        s.ChooseCar();
        Run();
        var target = s.targetVehicle;
        // ChooseCar must skip the car the player is in and pick pool car 1.
        Assert.Same(s.carSpawner.poolList[1], target);

        Press("ButtonExitVehicle");
        Move(mine, Vector3.one * 500);
        // The player now sits in the target, but the car reaching the drop point is the former
        // car. The drop point reports the wrong car and the mission goes on.
        Enter(target);
        Move(mine, s.DropOffPoint.transform.position);
        Assert.Contains("wrong car", drop.TextObject.GetComponent<Text>().text);
        Assert.True(OnMission);

        // Abort pays nothing and removes ObjectiveCar. It lets the target be destroyed again,
        // disables the DropPoint and leaves the zone enabled.
        MissionManager.instance.Abort();
        Run();
        Assert.Equal(0, Money);
        Assert.Null(target.GetComponent<ObjectiveCar>());
        Assert.False(OnMission || target.GetComponent<TrafficCar>().CannotDestroy || drop.enabled || drop.MissionRewardPanel.activeSelf);
        Assert.True(s.missionEnabler.enabled);
        NoScriptErrors();
    }

    KillTarget Kill()
    {
        var k = World<KillTarget>(true);
        // Two start spots at z -50 and -60 get the tag the kill target looks for.
        At(0, -50).gameObject.tag = At(0, -60).gameObject.tag = "KillTargetStartSpots";
        k.IconPrefab = icon;
        k.Map = map.gameObject;
        k.MiniMapMap = mini;
        k.objectiveText = Off("ObjectiveText", typeof(Text)).GetComponent<Text>();
        k.missionRewardPanel = Off("RewardScreen");
        k.killTargetPanel = Panel("KillPanel");
        // CarSpawn also shows up as a PedestrianSpawn, so the loop tells the two spawners apart by
        // type.
        foreach (var p in Object.FindObjectsOfType<PedestrianSpawn>())
            if (p is CarSpawn c) k.carSpawner = c; else k.pedestrianSpawner = p;
        k.StartObject = k.missionEnabler.gameObject;
        Run();
        return k;
    }

    /// <summary>
    /// Deals a million damage through IDamageable, then allows half a second for the death to be
    /// handled.
    /// </summary>
    static void Shoot(GameObject target)
    {
        target.GetComponent<IDamageable>().Damage(1000000f, Vector3.zero, false, Vector3.zero);
        Run(0.5f);
    }

    // The seed makes ChooseObjective take a pedestrian or a car.
    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void M6_KillTarget_KillTheMarkedTargetForReward(int seed, bool car)
    {
        var k = Kill();
        Move(player, k.missionEnabler.transform.position);
        Assert.True(k.missionEnabler.MissionPanel.activeSelf);
        UnityEngine.Random.InitState(seed);
        k.ChooseObjective();
        Run();
        var t = k.killTarget;
        Assert.Equal(car, t.GetComponent<TrafficCar>() != null);
        // During the mission the target is active and carries a Target with a map icon. A car
        // target cannot be entered.
        Assert.True(t.activeInHierarchy && k.objectiveText.gameObject.activeSelf);
        Assert.Equal("Kill the target", k.objectiveText.text);
        Assert.Contains(map.icons, i => i.target == Object.FindObjectOfType<Target>().transform);
        if (car) Assert.False(t.GetComponent<TrafficCar>().CanEnter);

        // The kill pays 175 to 275 and ends the mission. It removes the Target and unmarks the
        // body; a car becomes enterable again.
        Shoot(t);
        Paid(175, k.killTargetPanel);
        Assert.False(k.objectiveText.gameObject.activeSelf || k.missionEnabler.MissionStarted);
        Assert.True(k.missionEnabler.gameObject.activeInHierarchy);
        Assert.Null(Object.FindObjectOfType<Target>());
        if (car) Assert.True(t.GetComponent<TrafficCar>().CanEnter);
        Assert.False(Marked(t));
        player.transform.position = new Vector3(0, 0, -5000); // the camera follows, and the city is out of its view
        // Once unmarked and out of view for ten seconds, the target is expected to be deactivated.
        Run(10);
        Assert.False(t.activeSelf);
        NoScriptErrors();
    }

    // A kill target is kept out of its pool while the mission runs.
    static bool Marked(GameObject t)
    {
        return t.GetComponent<TrafficCar>() ? t.GetComponent<TrafficCar>().CannotDestroy : t.GetComponent<Pedestrian>().CannotDestroy;
    }

    [Fact]
    public void M6_KillTarget_AbortPaysNothingEvenWhenTheTargetDiesLater()
    {
        var k = Kill();
        k.ChooseObjective();
        Run();
        // Aborting before the kill removes the Target and unmarks the target, so its later death
        // pays nothing and opens no panel.
        MissionManager.instance.Abort();
        Run();
        Assert.False(OnMission || k.objectiveText.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<Target>());
        Assert.True(k.missionEnabler.gameObject.activeInHierarchy);
        Assert.False(Marked(k.killTarget));
        Shoot(k.killTarget);
        Assert.Equal(0, Money);
        Assert.False(k.killTargetPanel.activeSelf);
        NoScriptErrors();
    }
    // M8: type 2 is the kill target, type 0 the steal-vehicle mission.
    [Theory]
    [InlineData(2, false, 270)]
    [InlineData(2, true, 1270)]
    [InlineData(0, false, 300)]
    [InlineData(0, true, 1300)]
    public void M8_DailyMissions_KillTargetAndStealVehiclePayTheDailyAndAllFiveRewards(int type, bool othersWon, int cash)
    {
        // Sets DailyWon0 to DailyWon4 to othersWon, which includes both played types. The expected
        // totals differ by exactly 1000 (270 against 1270, 300 against 1300) once every daily is
        // won.
        for (int i = 0; i < 5; i++)
            PlayerPrefsHelper.SetBool("DailyWon" + i, othersWon);
        GameObject panel;
        if (type == 2)
        {
            var k = Kill();
            k.missionEnabler.isDaily = true;
            // Seed 1 makes ChooseObjective take a pedestrian, as in M6.
            UnityEngine.Random.InitState(1);
            k.ChooseObjective();
            Run();
            Shoot(k.killTarget);
            panel = k.killTargetPanel;
        }
        else
        {
            var s = Steal();
            s.missionEnabler.isDaily = true;
            s.ChooseCar();
            Run();
            Enter(s.targetVehicle);
            Move(s.targetVehicle, s.DropOffPoint.transform.position);
            panel = s.DropOffPoint.GetComponent<DropPoint>().StealCarRewardPanel;
        }
        // Cash is exact here, not a range as in Paid: 270 for the kill target and 300 for the
        // stolen car, before the all-won extra.
        Assert.Equal(cash, Money);
        Assert.Equal("$" + cash, panel.transform.Find("Reward").GetComponent<Text>().text);
        // Daily EXP is 100, or 200 once every daily is won, against the 50 that Paid checks for
        // plain missions.
        Assert.Equal(othersWon ? 200 : 100, PlayerPrefs.GetInt(PlayerManager.EXPKey, 0));
        // The played type is marked won afterwards.
        Assert.True(PlayerPrefsHelper.GetBool("DailyWon" + type));
        NoScriptErrors();
    }
}
