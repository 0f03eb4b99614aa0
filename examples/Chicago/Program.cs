/*
 * Builds a small city scene in code and runs it for a number of game seconds, then prints how many
 * cars and pedestrians were spawned and which missions were registered. BuildCity is registered
 * under the scene name, and the scene with that name is loaded before Run starts the frame loop.
 * Inside BuildCity, every object is created under an inactive root, so no component wakes until
 * all fields are set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the city scene's objects in plain form, as Unity would load them, and runs the
/// engine stand-in's frame loop for a number of seconds (the first argument, 5 by default).
/// No art: meshes, sprites, sounds and clips are blank placeholders.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The invariant culture makes "2.5" read as two and a half seconds on any locale; text
        // that is not a number throws here.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Engine.RegisterScene("Chicago", BuildCity);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Chicago");
        Engine.Run(seconds);

        Console.WriteLine("Ran " + seconds.ToString(CultureInfo.InvariantCulture) + " s of game time.");
        Console.WriteLine("Cars spawned: " + CarManager.instance.spawnedCount);
        Console.WriteLine("Pedestrians spawned: " + PedestrianManager.instance.spawnedCount);
        foreach (MissionEnabler m in MissionManager.instance.missionStarters)
            Console.WriteLine("Mission registered: " + m.name + " (index " + m.missionIndex + ", " + m.myMission.GetType().Name + ")");
    }

    /// <summary>An asset kept out of the scene, whose components and children never wake.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Engine.NewPrefab(name);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // The object is parented before its components are added, so under an inactive parent
        // those components do not wake yet. Without a parent they wake at once.
        if (parent != null)
            go.transform.SetParent(parent, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>Makes a scene, whose objects are built inactive and woken together, as a loaded scene is.</summary>
    static void BuildCity()
    {
        GameObject root = Make("Scene");
        // Deactivated before anything is added under it. Every child built below stays inactive in
        // the hierarchy until the root is switched on at the end.
        root.SetActive(false);
        Transform scene = root.transform;
        // One second of a single channel at 44100 samples per second, not streamed.
        AudioClip blankClip = AudioClip.Create("blank", 44100, 1, 44100, false);
        // The whole 4 by 4 texture, with the pivot in its centre.
        Sprite blankSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        AnimationCurve brake = AnimationCurve.Linear(0, 0, 1, 1);

        // Managers reached through instance.
        GameObject managers = Make("Managers", scene, typeof(CarManager), typeof(PedestrianManager), typeof(SoundManager),
            typeof(PlayerWantedLevel), typeof(AnalyticsHandler), typeof(AdsMaster), typeof(VideoAdHandler), typeof(CoroutineManager),
            typeof(AudioSource));
        managers.GetComponent<CarManager>().MaxSpawned = 4;
        managers.GetComponent<CarManager>().SpawnChange = 100;
        managers.GetComponent<PedestrianManager>().MaxSpawned = 6;
        managers.GetComponent<PedestrianManager>().SpawnChange = 100;
        SoundManager sound = managers.GetComponent<SoundManager>();
        sound.source = managers.GetComponent<AudioSource>();
        // A single clip, so PlayMissionSound plays only for mission index 0.
        sound.missionSounds = new[] { blankClip };
        RadioTransmitter radio = Make("RadioTransmitter", scene, typeof(RadioTransmitter)).GetComponent<RadioTransmitter>();
        // Two stations, so ids 0 and 1 are the valid arguments to FindStation. With a one second
        // clip, GetTime at 130.4 s gives 0.4.
        radio.AllStations = new[] { new RadioStation { RadioClip = blankClip }, new RadioStation { RadioClip = blankClip } };

        // The player and the main camera.
        GameObject player = Make("Player", scene, typeof(PlayerManager), typeof(Animator), typeof(CapsuleCollider), typeof(Rigidbody));
        player.tag = "Player";
        // Kinematic, so gravity and collisions do not move the player.
        player.GetComponent<Rigidbody>().isKinematic = true;
        GameObject mainCam = Make("Main Camera", scene, typeof(Camera));
        mainCam.tag = "MainCamera";
        // Placed above and behind the origin, the centre of the road square, and aimed at it.
        mainCam.transform.position = new Vector3(0, 40, -80);
        mainCam.transform.LookAt(Vector3.zero);
        mainCam.GetComponent<Camera>().farClipPlane = 1000;

        // The map with its camera and the minimap.
        GameObject mapObject = Make("Map", scene, typeof(Map));
        mapObject.tag = "Map";
        Map map = mapObject.GetComponent<Map>();
        GameObject mapCam = Make("Camera", mapObject.transform, typeof(Camera));
        mapCam.GetComponent<Camera>().orthographic = true;
        // Pitched 90 degrees so the orthographic map camera looks straight down.
        mapCam.transform.eulerAngles = new Vector3(90, 0, 0);
        map.target = player.transform;
        map.icons = new List<MapIcon>();
        map.mapIconSprites = new List<Sprite> { blankSprite };
        GameObject iconPrefab = Prefab("MinimapIcon", typeof(Image), typeof(MinimapIcon));
        GameObject mapIconPrefab = Prefab("MapIcon", typeof(MapIcon));
        Minimap minimap = Make("Minimap", scene, typeof(Minimap)).GetComponent<Minimap>();
        minimap.map = map;
        minimap.minimapResolution = new Vector2(200, 200);
        minimap.iconParent = Make("Icons", minimap.transform);
        minimap.iconPrefab = iconPrefab;
        minimap.iconPolicePrefab = Prefab("PoliceIcon", typeof(Image), typeof(MinimapIconPolice));
        MissionManager missions = Make("MissionManager", scene, typeof(MissionManager)).GetComponent<MissionManager>();
        missions.theMap = map;
        missions.miniMap = minimap;

        // A small node network: a square of roads 100 units a side, with pedestrian nodes beside it.
        GameObject network = Make("NodeNetwork");
        network.SetActive(false);
        // Added after deactivation rather than through Make, so NodeNetwork does not wake while it
        // is still empty.
        network.AddComponent<NodeNetwork>();
        NodeNetwork nodes = network.GetComponent<NodeNetwork>();
        // Corners of a 100 by 100 square centred on the origin. The walk nodes are scaled by 1.2,
        // giving a 120 square around it, e.g. (-60, 0, -60).
        Vector3[] corners = { new Vector3(-50, 0, -50), new Vector3(-50, 0, 50), new Vector3(50, 0, 50), new Vector3(50, 0, -50) };
        Node[] road = new Node[4], walk = new Node[4];
        for (int i = 0; i < 4; i++)
        {
            road[i] = Make("RoadNode" + i, network.transform, typeof(SphereCollider), typeof(Node)).GetComponent<Node>();
            road[i].transform.position = corners[i];
            walk[i] = Make("WalkNode" + i, network.transform, typeof(SphereCollider), typeof(Node)).GetComponent<Node>();
            walk[i].transform.position = corners[i] * 1.2f;
            walk[i].tag = "PedestrianSpawn";
            // Only the road nodes go into the NodeNetwork; the walk nodes are handed only to the
            // pedestrian manager.
            nodes.Nodes.Add(road[i]);
        }
        for (int i = 0; i < 4; i++)
        {
            // The modulo closes each ring, so node 3 links back to node 0. Links run one way only.
            road[i].NodeConnections.Add(road[(i + 1) % 4]);
            walk[i].NodeConnections.Add(walk[(i + 1) % 4]);
        }
        // Copies of the arrays, so the managers' lists can change without touching road or walk.
        managers.GetComponent<CarManager>().AllTrafficNodes = new List<Node>(road);
        managers.GetComponent<PedestrianManager>().AllPedestrianNodes = new List<Node>(walk);

        // The traffic car and the pedestrian, kept as prefabs for the spawners' pools.
        GameObject car = Prefab("TrafficCar", typeof(CarStats), typeof(Rigidbody), typeof(TrafficCar), typeof(AudioSource), typeof(RadioReciever));
        car.tag = "Car";
        // A child of the prefab, so it stays out of the scene with it.
        GameObject body = Make("Body", car.transform, typeof(MeshRenderer), typeof(BoxCollider));
        body.tag = "Car";
        CarStats stats = car.GetComponent<CarStats>();
        stats.mesh = body.GetComponent<MeshRenderer>();
        stats.Materials = new[] { new Material(Shader.Find("Standard")) };
        car.GetComponent<TrafficCar>().brakeCurve = brake;
        GameObject walker = Prefab("Pedestrian", typeof(Pedestrian), typeof(MeshRenderer), typeof(AudioSource), typeof(Animator), typeof(BoxCollider));
        walker.tag = "Pedestrian";
        Pedestrian pedestrian = walker.GetComponent<Pedestrian>();
        pedestrian.myCollider = walker.GetComponent<BoxCollider>();
        // An empty ragdoll, since the pedestrian has no bone bodies here.
        pedestrian.myRagdoll = new Rigidbody[0];
        pedestrian.Animator = walker.GetComponent<Animator>();
        pedestrian.brakeCurve = brake;

        // The spawners: trigger spheres that take in the nodes they cover.
        CarSpawn carSpawn = Make("CarSpawn", scene, typeof(SphereCollider), typeof(CarSpawn)).GetComponent<CarSpawn>();
        carSpawn.GetComponent<SphereCollider>().isTrigger = true;
        // Both spawners sit at the origin. A radius of 150 reaches every node, as the farthest
        // walk node lies about 84.9 units away.
        carSpawn.GetComponent<SphereCollider>().radius = 150;
        carSpawn.mainCam = mainCam.GetComponent<Camera>();
        carSpawn.ObjectPrefabs = new List<GameObject> { car };
        carSpawn.poolParent = Make("CarPool", scene);
        carSpawn.willGrow = true;
        PedestrianSpawn pedSpawn = Make("PedestrianSpawn", scene, typeof(SphereCollider), typeof(PedestrianSpawn)).GetComponent<PedestrianSpawn>();
        pedSpawn.GetComponent<SphereCollider>().isTrigger = true;
        pedSpawn.GetComponent<SphereCollider>().radius = 150;
        pedSpawn.mainCam = mainCam.GetComponent<Camera>();
        pedSpawn.ObjectPrefabs = new List<GameObject> { walker };
        pedSpawn.poolParent = Make("PedestrianPool", scene);
        // Six pooled pedestrians, the same number as PedestrianManager.MaxSpawned above.
        pedSpawn.pooledAmount = 6;

        // A mission zone with its race, and the daily timer with one daily spot.
        GameObject zone = Make("MissionRace", scene, typeof(BoxCollider));
        // A unit-sized trigger box at the origin, where the mission starts.
        zone.GetComponent<BoxCollider>().isTrigger = true;
        GameObject race = Make("RaceMission", zone.transform, typeof(RaceMission), typeof(Timer));
        RaceMission raceMission = race.GetComponent<RaceMission>();
        raceMission.timer = race.GetComponent<Timer>();
        raceMission.StartSpots = new List<GameObject> { Make("RaceStart", scene) };
        raceMission.StartSpots[0].transform.position = new Vector3(20, 0, 0);
        MissionEnabler enabler = zone.AddComponent<MissionEnabler>();
        enabler.MissionPanel = Make("MissionPanel", scene);
        // The enabler points at the race object, which lies under the zone.
        enabler.MissionSort = race;
        enabler.minimapIcon = mapIconPrefab;
        raceMission.missionEnabler = enabler;
        // Switched off before the root wakes. Their own active flag stays false, so the panel,
        // RaceMission and its Timer do not wake or update when the root goes on.
        enabler.MissionPanel.SetActive(false);
        race.SetActive(false);

        DailyTimer daily = Make("DailyTimer", scene, typeof(DailyTimer)).GetComponent<DailyTimer>();
        DailyMissionStarter spot = Make("DailySpot", daily.transform, typeof(BoxCollider), typeof(DailyMissionStarter)).GetComponent<DailyMissionStarter>();
        spot.minimapIcon = mapIconPrefab;
        spot._Map = map;
        spot._MiniMap = minimap;
        // The daily timer's only spawn spot, placed at its parent's position.
        daily.SpawnLocations.Add(spot);

        // Every object under the root wakes together here. The node network follows on the next
        // line.
        root.SetActive(true);
        network.SetActive(true);
    }
}
