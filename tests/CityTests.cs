/*
 * Builds small city scenes in code and checks traffic, pedestrians, cash pickups, hidden packages,
 * the AI car, the radio and the wanted level by running frames and asserting on what results. The
 * helpers stack up: City lays a two-node road under a top-down main camera with a spawner over it,
 * and Traffic and Crowd add the managers and a prefab, then run 2.1 s so the spawner has filled
 * its pool and put one object out. RunUntil steps frames until a condition holds, so each wait is
 * followed by an assert of that same condition. Every test ends with NoScriptErrors.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CityTests : TestBase
{
    /// <summary>
    /// A ten-second mono clip: 441000 samples at 44100 Hz.
    /// </summary>
    static AudioClip Clip() { return AudioClip.Create("c", 441000, 1, 44100, false); }

    static GameObject At(GameObject go, float x, float z)
    {
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>
    /// Spawners, despawn spheres, cash and packages are all made here, so each one's reach is the
    /// radius of this trigger sphere.
    /// </summary>
    static GameObject Trigger(string name, float radius, params Type[] t)
    {
        GameObject go = Make(name, t);
        SphereCollider s = go.AddComponent<SphereCollider>();
        s.isTrigger = true;
        s.radius = radius;
        return go;
    }

    static GameObject Player(params Type[] t)
    {
        // z -50 keeps the player behind node A at the origin and off the road between A and B
        // until a test moves it.
        GameObject p = At(Make("Player", t), 0, -50);
        p.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        p.tag = "Player";
        // Layer 10 is the layer Crowd gives pedestrians and the one in their ray mask (1 << 10),
        // so pedestrians' rays cover the player as well as each other.
        p.layer = 10;
        return p;
    }

    // A camera looking down on a road of two linked nodes 60 apart, and a spawner over it.
    static T City<T>(string nodeTag, params GameObject[] prefabs) where T : PedestrianSpawn
    {
        GameObject cam = Make("Camera", typeof(Camera));
        cam.tag = "MainCamera";
        // Pitch 90 looks straight down; at z 30 the camera sits over the middle of the road from A
        // (z 0) to B (z 60).
        cam.transform.position = new Vector3(0, 100, 30);
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        GameObject net = Make("Network", typeof(NodeNetwork));
        Node a = Child(net, "A", typeof(SphereCollider), typeof(Node)).GetComponent<Node>();
        // A stays where it was made and B goes to z 60, so the two are 60 apart.
        Node b = At(Child(net, "B", typeof(SphereCollider), typeof(Node)), 0, 60).GetComponent<Node>();
        // Traffic passes "Untagged" and Crowd passes "PedestrianSpawn", so the nodes carry
        // whichever tag the spawner kind needs.
        a.tag = b.tag = nodeTag;
        a.NodeConnections.Add(b);
        // The links go both ways, so a walker or car can head from either node to the other.
        b.NodeConnections.Add(a);
        T s = Trigger("Spawner", 100, typeof(T)).GetComponent<T>();
        s.ObjectPrefabs.AddRange(prefabs);
        s.poolParent = Make("Pool");
        s.mainCam = cam.GetComponent<Camera>();
        return s;
    }

    static void Driver(NPC npc, int layer)
    {
        // The curve rises linearly from 0 at time 0 to 1 at time 0.1.
        npc.brakeCurve = AnimationCurve.Linear(0, 0, 0.1f, 1);
        // A one-layer mask: layer 9 gives 1 << 9 = 512, layer 10 gives 1024.
        npc.RayCastLayers = 1 << layer;
    }

    static GameObject Car(bool tank = false, bool bike = false)
    {
        GameObject car = Make("Car", typeof(Rigidbody), typeof(AudioSource), typeof(RadioReciever), typeof(CarStats), typeof(TrafficCar));
        // The tagged collider sits on a child, not on the car's root.
        Child(car, "Body", typeof(BoxCollider)).tag = "Car";
        CarStats st = car.GetComponent<CarStats>();
        st.isTank = tank;
        st.isBike = bike;
        st.carObject = Child(car, "Object").transform;
        st.myTrafficCar = Child(st.carObject.gameObject, "Model", typeof(MeshRenderer));
        st.EnterSpawnHolder = Child(st.myTrafficCar, "Enter");
        st.MissionMarker = Child(car, "Marker");
        st.mesh = st.myTrafficCar.GetComponent<MeshRenderer>();
        st.Materials = new[] { new Material(Shader.Find("Standard")) };
        // Layer 9 is the layer the first traffic test puts its wall on, so the car's rays include
        // it.
        Driver(car.GetComponent<TrafficCar>(), 9);
        return Engine.MakePrefab(car);
    }

    static CarSpawn Traffic(int cars = 2)
    {
        // With MaxSpawned at 1, only one car from the pool is out after the warm-up.
        Make("Cars", typeof(CarManager)).GetComponent<CarManager>().MaxSpawned = 1;
        Make("Radio", typeof(RadioTransmitter)).GetComponent<RadioTransmitter>().AllStations = new[] { new RadioStation { RadioClip = Clip() } };
        // The prefabs are a normal car, a tank and a bike; the first traffic test expects a
        // two-car pool with neither a tank nor a bike in it.
        CarSpawn s = City<CarSpawn>("Untagged", Car(), Car(true), Car(false, true));
        if (cars > 1)
            s.ObjectPrefabs.Add(Car());
        Run(2.1f);
        return s;
    }

    static PedestrianSpawn Crowd(int max)
    {
        // Crowd(0) lets nothing spawn by itself, so a test can place pedestrians by hand with
        // SpawnPedestrian.
        Make("People", typeof(PedestrianManager)).GetComponent<PedestrianManager>().MaxSpawned = max;
        Player(typeof(Animator));
        GameObject p = Make("Ped", typeof(MeshRenderer), typeof(AudioSource), typeof(BoxCollider), typeof(Pedestrian));
        p.tag = "Pedestrian";
        p.layer = 10;
        p.GetComponent<BoxCollider>().size = new Vector3(1.2f, 2, 0.6f);
        Pedestrian ped = p.GetComponent<Pedestrian>();
        ped.Animator = Child(p, "Model", typeof(Animator)).GetComponent<Animator>();
        ped.myCollider = p.GetComponent<BoxCollider>();
        ped.RunAwaySounds = new[] { Clip() };
        // With a stop distance of 2, a player placed 4 ahead is a blocker the walker reaches and
        // stops for.
        ped.stopDistance = 2;
        Driver(ped, 10);
        PedestrianSpawn s = City<PedestrianSpawn>("PedestrianSpawn", Engine.MakePrefab(p));
        s.pooledAmount = 2;
        Run(2.1f);
        return s;
    }

    static void RunUntil(Func<bool> done)
    {
        // Stops after 5000 frames without failing, so a condition that never holds shows up only
        // in the assert that follows.
        for (int i = 0; i < 5000 && !done(); i++)
            Run();
    }

    [Fact]
    public void V4_Traffic_SpawnsDrivesStopsAndLeaves()
    {
        CarSpawn s = Traffic();
        Assert.Equal(2, s.poolList.Count);
        Assert.All(s.poolList, c => Assert.False(c.GetComponent<CarStats>().isTank || c.GetComponent<CarStats>().isBike));
        GameObject car = Assert.Single(s.poolList, c => c.activeSelf);
        Assert.Equal(1, CarManager.instance.spawnedCount);
        TrafficCar tc = car.GetComponent<TrafficCar>();
        Node next = tc.toPoint;
        Assert.NotNull(next);
        // Waits until the car has arrived at the node it was heading for, which then becomes its
        // from-point.
        RunUntil(() => tc.fromPoint == next);
        Assert.Same(next, tc.fromPoint);
        Run(2);
        GameObject wall = Make("Wall", typeof(BoxCollider));
        wall.layer = 9;
        // Five units ahead along the car's heading and one up, on layer 9, which the car's ray
        // mask covers.
        wall.transform.position = car.transform.position + car.transform.forward * 5 + Vector3.up;
        Run(1);
        Vector3 stopped = car.transform.position;
        Run(1);
        // One second to come to a halt, then a second second that must not move it at all.
        Assert.Equal(stopped, car.transform.position);
        // Unblocked, it speeds up along brakeCurve over 0.3 s rather than at once.
        wall.SetActive(false);
        Run(0.1f);
        // At full speed 0.1 s would cover MoveSpeed * 0.1; the bound allows only 40 % of that, yet
        // more than nothing, so the car is moving but has not yet reached full speed.
        Assert.InRange((car.transform.position - stopped).magnitude, 0.01f, tc.MoveSpeed * 0.04f);
        // With the main camera off nothing counts as seen, and the car is expected to be taken
        // back and the count to drop to 0.
        Camera.main.enabled = false;
        RunUntil(() => !car.activeSelf);
        Assert.False(car.activeSelf);
        Assert.Equal(0, CarManager.instance.spawnedCount);
        NoScriptErrors();
    }

    [Fact]
    public void V4_Traffic_RandomSpotPutsTheCarWhereItChecked()
    {
        CarSpawn s = Traffic();
        GameObject first = Assert.Single(s.poolList, c => c.activeSelf);
        // B's spot is now too short for the first pass; the random pass may use only the part of it
        // out of the camera's range (SpawnChance, squared), below z 10, and the car lands there.
        At(GameObject.Find("B"), 0, 50);
        s.SpawnChance = 10400;
        CarManager.instance.SpawnChange = 100;
        // Raising the cap from 1 to 2 lets exactly one more car out, which RunUntil waits for.
        CarManager.instance.MaxSpawned = 2;
        RunUntil(() => CarManager.instance.spawnedCount == 2);
        // The new car is the pool entry that is not the first one.
        Assert.InRange(s.poolList.Find(c => c != first).transform.position.z, 0, 10);
        NoScriptErrors();
    }

    [Fact]
    public void V4_Traffic_DrivenCarStaysThenReturnsInTrafficForm()
    {
        GameObject d = Make("Drivable", typeof(Rigidbody), typeof(AudioSource), typeof(RadioReciever), typeof(AxisCarController), typeof(ParticleSystem), typeof(CarHealth), typeof(CarHitDetection));
        CarHealth h = d.GetComponent<CarHealth>();
        // The health component is its own parent here.
        h.parent = h;
        h.smokeFX = d.GetComponent<ParticleSystem>();
        d.GetComponent<CarHitDetection>().myMesh = d.AddComponent<MeshRenderer>();
        // The drivable car becomes a prefab and the switcher's only traffic car.
        Make("Switcher", typeof(CarSwitcher)).GetComponent<CarSwitcher>().TrafficCars.Add(Engine.MakePrefab(d));
        CarStats car = Traffic(1).poolList[0].GetComponent<CarStats>();
        RadioTransmitter.instance.PlayerRadio = Player(typeof(AudioSource), typeof(RadioReciever)).GetComponent<RadioReciever>();
        // Swaps the traffic car for its drivable form; false is passed as the second argument.
        CarSwitcher.instance.GetUnityCar(car, false);
        Camera.main.enabled = false;
        Run(4);
        // After 4 s with the camera off, the driven car is still out, so being unseen does not
        // remove it while driven.
        Assert.True(car.SpawnedCar.activeInHierarchy);
        CarSwitcher.instance.GetOutOfCar(car);
        // After leaving the car, wait first for it to go back to the pool, then for it to come out
        // again.
        RunUntil(() => !car.gameObject.activeSelf);
        Assert.Equal(0, CarManager.instance.spawnedCount);
        RunUntil(() => car.gameObject.activeSelf);
        TrafficCar tc = car.GetComponent<TrafficCar>();
        // The respawned car is back in its traffic form: TrafficCar on and not using the driven
        // car, traffic model shown, drivable form hidden.
        Assert.True(tc.enabled && !tc.usingUnityCar && car.myTrafficCar.activeSelf && !car.SpawnedCar.activeSelf);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Vector3 p = car.transform.position;
        Run(0.5f);
        // A kinematic body that still changes position is being moved by the traffic script again.
        Assert.NotEqual(p, car.transform.position);
        // Once driven, every later respawn takes the restore branch again.
        RunUntil(() => !car.gameObject.activeSelf);
        RunUntil(() => car.gameObject.activeSelf);
        Run(1);
        // After a second respawn, one second on, the car sits at height 0 to three decimals.
        Assert.Equal(0, car.transform.position.y, 3);
        NoScriptErrors();
    }

    [Fact]
    public void V5_Pedestrians_SpawnWalkFleeAndLeave()
    {
        PedestrianSpawn s = Crowd(1);
        Assert.Equal(2, s.poolList.Count);
        GameObject go = Assert.Single(s.poolList, p => p.activeSelf);
        Assert.Equal(1, PedestrianManager.instance.spawnedCount);
        Pedestrian ped = go.GetComponent<Pedestrian>();
        Node next = ped.toPoint;
        Assert.NotNull(next);
        RunUntil(() => ped.fromPoint == next);
        Assert.Same(next, ped.fromPoint);
        Animator player = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        // Raising the player's Fire flag is the trigger for the flee: within 0.1 s the pedestrian
        // runs at 3 to 4 and plays one of its RunAwaySounds.
        player.SetBool("Fire", true);
        Run(0.1f);
        Assert.InRange(ped.MoveSpeed, 3, 4);
        Assert.Equal(1, go.GetComponent<AudioSource>().oneShotCount);
        Run(2);
        // Two seconds later the flag is down again.
        Assert.False(player.GetBool("Fire"));
        // The fear ends with the flag, so the pedestrian stops again for the player in its way.
        player.transform.position = go.transform.position + go.transform.forward * 4;
        Run(0.5f);
        // Half a second to reach the player and stop, then half a second more in which it must not
        // move.
        Vector3 stop = go.transform.position;
        Run(0.5f);
        Assert.Equal(stop, go.transform.position);
        Camera.main.enabled = false;
        RunUntil(() => !go.activeSelf);
        Assert.False(go.activeSelf);
        Assert.Equal(0, PedestrianManager.instance.spawnedCount);
        NoScriptErrors();
    }

    [Fact]
    public void V5_Pedestrians_QueueBehindOneStoppedByThePlayer()
    {
        PedestrianSpawn s = Crowd(0);
        Node a = GameObject.Find("A").GetComponent<Node>();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // At z 23 the player stands on the road ahead of both walkers, which start 3 and 4.5
        // behind it.
        At(player, 0, 23);
        s.SpawnPedestrian(a.gameObject, new Vector3(0, 0, 20));
        // Both start from node A, 1.5 apart, with the lead at z 20.
        s.SpawnPedestrian(a.gameObject, new Vector3(0, 0, 18.5f));
        Transform lead = s.poolList[0].transform, back = s.poolList[1].transform;
        Run(1);
        Vector3 l = lead.position, b = back.position;
        Run(1);
        Assert.Equal(l, lead.position);
        Assert.Equal(b, back.position);
        // Both hold still, the back one still behind the lead, so it stops for the lead, not for
        // the player.
        Assert.True(b.z < l.z);
        At(player, 0, -50);
        Run(10);
        // With the player gone, the lead gets more than 5 further in 10 s, and the back one also
        // moves on while staying behind it.
        Assert.True(lead.position.z > l.z + 5 && back.position.z > b.z && back.position.z < lead.position.z);
        NoScriptErrors();
    }

    [Theory, InlineData(false), InlineData(true)]
    public void V4_V5_DespawnSphereRemovesOnlyUnseen(bool people)
    {
        PedestrianSpawn s = people ? Crowd(1) : Traffic();
        // The spawner's spots are the nodes inside it now, each once.
        At(s.gameObject, 0, 1000);
        Run();
        // At z 1000 the radius-100 spawner holds neither node, so its spot list is empty.
        Assert.Empty(s.SpawnSpots);
        At(s.gameObject, 0, 0);
        // A radius-100 despawn sphere at z 30 reaches both nodes, 30 from its centre.
        GameObject sphere = At(Trigger("Despawn", 100, typeof(PedestrianDeSpawn)), 0, 30);
        Run();
        // Back at the origin the spawner finds A and B, two spots, with no node listed twice.
        Assert.Equal(2, s.SpawnSpots.Count);
        GameObject go = s.poolList.Find(c => c.activeSelf);
        Func<int> count = () => people ? PedestrianManager.instance.spawnedCount : CarManager.instance.spawnedCount;
        At(sphere, 0, 1000);
        Run(0.1f);
        // Moved out of the sphere but still in the camera's view, the object stays out and is only
        // marked destroyLater.
        Assert.True(go.activeSelf && go.GetComponent<NPC>().destroyLater);
        At(sphere, 0, 30);
        Camera.main.enabled = false;
        // From here on the camera is off, so nothing is seen.
        Run(0.1f);
        // A mission's pedestrian or car stays, unseen or not.
        void Keep(bool keep) { if (people) go.GetComponent<Pedestrian>().CannotDestroy = keep; else go.GetComponent<TrafficCar>().CannotDestroy = keep; }
        Keep(true);
        At(sphere, 0, 1000);
        Run(0.1f);
        Assert.True(go.activeSelf);
        // With CannotDestroy set, leaving the sphere while unseen leaves it out and the count at
        // 1.
        Assert.Equal(1, count());
        Keep(false);
        At(sphere, 0, 30);
        Run(0.1f);
        At(sphere, 0, 1000);
        Run(0.1f);
        Assert.False(go.activeSelf);
        // Unprotected again, leaving the sphere while unseen takes it back and brings the count to
        // 0.
        Assert.Equal(0, count());
        NoScriptErrors();
    }

    /// <summary>
    /// A cash trigger of radius 0.5 at (x, 0, 0).
    /// </summary>
    static GameObject Cash(float x) { return At(Trigger("Cash", 0.5f, typeof(CashPickup)), x, 0); }

    [Fact]
    public void V8_CashPickup_PaysThePlayerOnlyOrExpires()
    {
        AudioSource sound = Make("Sound", typeof(AudioSource), typeof(SoundManager)).GetComponent<AudioSource>();
        SoundManager.instance.cashPickupSound = Clip();
        GameObject player = Player(typeof(PlayerManager));
        GameObject a = Cash(0), b = Cash(50);
        // A plain collider on the second cash, so that cash must ignore anything that is not the
        // player.
        At(Make("Car", typeof(BoxCollider)), 50, 0);
        Run(1);
        At(player, 0, 0);
        Run(0.1f);
        // One pickup pays between 2 and 6 into the saved money.
        Assert.InRange(PlayerPrefs.GetInt(PlayerManager.MoneyKey), 2, 6);
        Assert.Equal(1, sound.oneShotCount);
        Assert.True(a == null);
        Run(18.8f);
        Assert.True(b != null);
        Run(0.2f);
        // The second cash was made 1 + 0.1 + 18.8 = 19.9 s before the first check and is still
        // there; 0.2 s later, at 20.1 s, it is gone.
        Assert.True(b == null);
        NoScriptErrors();
    }

    [Fact]
    public void V9_HiddenPackage_SavedCountedAndHiddenNextStart()
    {
        Engine.RegisterScene("City", () =>
        {
            Player(typeof(PlayerManager));
            At(Trigger("Package1", 1, typeof(HiddenPackage)), 0, 0);
            At(Trigger("Package2", 1, typeof(HiddenPackage)), 50, 0);
        });
        SceneManager.LoadScene("City");
        Run();
        Assert.Equal(2, PlayerManager.instance.hiddenPackages);
        Assert.Equal(0, PlayerManager.instance.collectedPackages);
        GameObject package = GameObject.Find("Package1");
        At(GameObject.FindGameObjectWithTag("Player"), 0, 0);
        Run(0.1f);
        Assert.False(package.activeSelf);
        // Each collected package is saved under its object's name.
        Assert.True(PlayerPrefs.HasKey("Package1"));
        Assert.Equal(1, PlayerManager.instance.collectedPackages);
        SceneManager.LoadScene("City");
        Run();
        Assert.Equal(2, PlayerManager.instance.hiddenPackages);
        Assert.Equal(1, PlayerManager.instance.collectedPackages);
        // On reload both packages still count as hidden and one as collected, and only the saved
        // one is left out of the scene.
        Assert.True(GameObject.Find("Package1") == null && GameObject.Find("Package2") != null);
        NoScriptErrors();
    }

    [Theory, InlineData(20), InlineData(-20)]
    public void V15_AICar_SteersToTargetAtFullThrottleUntilItLeavesDriveStraight(float x)
    {
        GameObject target = At(Make("Target"), x, 20);
        GameObject car = new GameObject("AICar");
        // Kept inactive while its components are added, so they start only once the target is set.
        car.SetActive(false);
        car.AddComponent<NavMeshAgent>();
        AxisCarController controller = car.AddComponent<AxisCarController>();
        UnityCarNavmeshAgent ai = car.AddComponent<UnityCarNavmeshAgent>();
        ai.target = target.transform;
        car.SetActive(true);
        Run(1);
        Assert.Equal(1, controller.throttle);
        Assert.Equal(Math.Sign(x), Math.Sign(controller.steering));
        // The target starts sqrt(20² + 20²) ≈ 28.3 away; under 26 after a second means the car has
        // driven toward it.
        Assert.True(Vector3.Distance(car.transform.position, target.transform.position) < 26);
        Assert.Equal(target.transform.position, car.GetComponent<NavMeshAgent>().destination);
        ai.state = UnityCarNavmeshAgent.State.StopCar;
        ai.target = null;
        // StopCar with no target must run half a second without script errors.
        Run(0.5f);
        NoScriptErrors();
    }

    static void RadioScene()
    {
        RadioTransmitter rt = Make("Radio", typeof(RadioTransmitter)).GetComponent<RadioTransmitter>();
        // The 0.8 is what the car's receiver reports after load, while the player's own radio
        // reports 0.
        rt.initialVolume = 0.8f;
        rt.AllStations = new[] { new RadioStation { RadioClip = Clip() }, new RadioStation { RadioClip = Clip() }, new RadioStation { RadioClip = Clip() } };
        rt.PlayerRadio = Player(typeof(AudioSource), typeof(RadioReciever)).GetComponent<RadioReciever>();
        Make("Car", typeof(AudioSource), typeof(CarStats), typeof(RadioReciever));
    }

    [Fact]
    public void V16_Radio_StepsWrapsAndRestoresThePlayersStation()
    {
        Engine.RegisterScene("City", RadioScene);
        SceneManager.LoadScene("City");
        Run();
        RadioTransmitter rt = RadioTransmitter.instance;
        RadioReciever radio = rt.PlayerRadio;
        Assert.Equal(0.8f, GameObject.Find("Car").GetComponent<RadioReciever>().GetVolume());
        Assert.Equal(0, radio.GetVolume());
        radio.SetRadio(0);
        radio.NextRadio(-1);
        // Stepping back from station 0 wraps to the last of the three, 2, whose clip is then
        // playing.
        Assert.Equal(2, radio.CurrStationId);
        Assert.Same(rt.AllStations[2].RadioClip, radio.SoundSource.clip);
        Assert.True(radio.SoundSource.isPlaying);
        radio.NextRadio(1);
        // Stepping forward from 2 wraps to 0.
        Assert.Equal(0, radio.CurrStationId);
        radio.NextRadio(1);
        SceneManager.LoadScene("City");
        Run();
        // Station 1, chosen before the reload, is the player's station in the new scene.
        Assert.Equal(1, RadioTransmitter.instance.PlayerRadio.CurrStationId);
        NoScriptErrors();
    }

    [Fact]
    public void V17_WantedLevel_CrimesRaiseStarsAndPoliceIconsFlashUntilHidden()
    {
        PlayerWantedLevel wanted = Make("Wanted", typeof(PlayerWantedLevel)).GetComponent<PlayerWantedLevel>();
        Make("Missions", typeof(MissionManager));
        MapIcon police = At(Make("Police", typeof(MapIcon)), 30, 30).GetComponent<MapIcon>();
        police.policeIcon = true;
        Map map = Make("Map", typeof(Map)).GetComponent<Map>();
        Child(map.gameObject, "Camera", typeof(Camera)).GetComponent<Camera>().orthographic = true;
        map.target = Player().transform;
        map.icons.Add(police);
        // One icon sprite entry, here null.
        map.mapIconSprites.Add(null);
        Minimap mini = Make("Minimap", typeof(Minimap)).GetComponent<Minimap>();
        mini.map = map;
        mini.iconParent = Make("Icons");
        mini.iconPolicePrefab = Engine.MakePrefab(Make("PoliceIcon", typeof(Image), typeof(MinimapIconPolice)));
        mini.minimapResolution = new Vector2(200, 200);
        Run(0.1f);
        Transform icon = mini.iconScriptsPolice[0].transform;
        Image image = icon.GetComponent<Image>();
        Assert.Equal(Color.red, image.color);
        Run(0.2f);
        float turn = icon.eulerAngles.z;
        Run(0.1f);
        Assert.Equal(Color.blue, image.color);
        // 0.3 s after the first frame the icon has turned from red to blue and rotated.
        Assert.NotEqual(turn, icon.eulerAngles.z);
        police.stopPolice = true;
        Run();
        turn = icon.eulerAngles.z;
        Run(0.3f);
        Assert.Equal(0, image.color.a);
        // Once stopPolice is set, the icon fades to alpha 0 and stops turning.
        Assert.Equal(turn, icon.eulerAngles.z);
        Assert.Equal(0, wanted.wantedLevel);
        wanted.ReportCrime(0);
        Assert.Equal(0, wanted.wantedLevel);
        wanted.ReportCrime(1);
        Assert.Equal(1, wanted.wantedLevel);
        wanted.ReportCrime(150);
        Assert.Equal(2, wanted.wantedLevel);
        wanted.ReportCrime(1e6f);
        // Crime points 0 give no star, 1 gives one, 150 gives two, and 1e6 gives five.
        Assert.Equal(5, wanted.wantedLevel);
        NoScriptErrors();
    }
}
