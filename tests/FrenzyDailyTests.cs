/*
 * Tests for the kill-frenzy mission and the daily missions, run against scenes built from code.
 * Scene builds a complete setup: the player, the managers, the map and minimap, pooled pedestrians
 * and cars, an enemy prefab and a KillFrenzy mission with its enabler. Daily adds five daily spots
 * on top of that setup, so Scene must run first. The tests start the mission and kill its targets
 * through KillAllTargets, which reads the counter texts in "left/total" form. They then check the
 * panels and the money and experience saved in PlayerPrefs. The daily tests also reload the scene
 * and age the saved date to check that missions are dealt again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrenzyDailyTests : TestBase
{
    /// <summary>
    /// The frenzy under test. Scene builds it, and Daily and KillAllTargets read its fields.
    /// </summary>
    KillFrenzy kf;
    /// <summary>
    /// Both spawners sit on one "Spawner" object, which also serves as the frenzy's SpawnCollider.
    /// </summary>
    PedestrianSpawn peds;
    CarSpawn cars;
    GameObject player;
    Node node;
    /// <summary>
    /// Filled by Daily. Entry i of buttons belongs to daily type i, which is why buttons[3] is
    /// checked once the frenzy is won.
    /// </summary>
    List<DailyMissionStarter> spots;
    List<GameObject> buttons;

    /// <summary>
    /// Panels start inactive, so a later activeSelf of true shows that the code under test switched
    /// them on.
    /// </summary>
    static GameObject Off(string name) { GameObject g = Make(name); g.SetActive(false); return g; }
    static T Ui<T>(string name) where T : Component { return Make(name, typeof(T)).GetComponent<T>(); }
    static MissionChecker Checker()
    {
        MissionChecker mc = Ui<MissionChecker>("Checker");
        mc.missionPanel = Off("Missions");
        mc.AbortPanel = Off("Abort");
        return mc;
    }
    /// <summary>
    /// Money and experience are read back from the saved prefs, so the assertions check what was
    /// persisted and not an in-memory total.
    /// </summary>
    static int Money() { return PlayerPrefs.GetInt(PlayerManager.MoneyKey); }
    static int Exp() { return PlayerPrefs.GetInt(PlayerManager.EXPKey); }
    /// <summary>
    /// Counter texts hold "left/total". For "2/3", Left gives 2 and Total gives 3. Any other text
    /// makes int.Parse throw.
    /// </summary>
    static int Left(Text t) { return int.Parse(t.text.Split('/')[0]); }
    static int Total(Text t) { return int.Parse(t.text.Split('/')[1]); }

    static void Kill(IDamageable d)
    {
        // Deals one 1000-point hit, then advances 0.1 s so the kill is processed before the caller
        // asserts.
        d.Damage(1000, Vector3.zero, false, Vector3.zero);
        Run(0.1f);
    }

    // A wreckable car body: CarHealth with its smoke, explosion sound and burned body.
    static GameObject CarBody(string name, params Type[] t)
    {
        // LINQ Append returns a new sequence, so CarHealth is added after the caller's components
        // without changing the caller's array.
        GameObject c = Make(name, t.Append(typeof(CarHealth)).ToArray());
        CarHealth h = c.GetComponent<CarHealth>();
        h.parent = h;
        h.smokeFX = Child(c, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        h.ExplosionSoundPrefab = Engine.NewPrefab("Boom");
        h.burnedBody = Child(c, "Burned", typeof(Rigidbody));
        // The burned body starts hidden.
        h.burnedBody.SetActive(false);
        return c;
    }

    /// <summary>
    /// The default time limit is 60 s. The timeout test passes 1 s so the limit runs out within a
    /// short Run.
    /// </summary>
    void Scene(float time = 60)
    {
        player = Make("Player", typeof(PlayerManager), typeof(Animator), typeof(CapsuleCollider));
        player.tag = "Player";
        player.transform.position = new Vector3(0, 0, -100); // out of reach of the targets' explosions
        Make("AdsAgent", typeof(AdsAgent));
        Make("Managers", typeof(MissionManager), typeof(AnalyticsHandler), typeof(SoundManager), typeof(PedestrianManager),
            typeof(CarManager), typeof(SpatialGrid), typeof(NodeNetwork));
        node = Ui<Node>("Node");
        node.transform.position = new Vector3(5, 0, 5);
        // This single node is the only pedestrian node. It is also reused as the frenzy location
        // and as the race and package spots.
        PedestrianManager.instance.AllPedestrianNodes = new List<Node> { node };

        Map map = Ui<Map>("Map");
        Child(map.gameObject, "Camera", typeof(Camera));
        map.target = player.transform;
        map.icons = new List<MapIcon>();
        // The sprite list holds one null entry, so index 0 exists.
        map.mapIconSprites = new List<Sprite> { null };
        Minimap mini = Ui<Minimap>("Minimap");
        mini.map = map;
        mini.iconParent = mini.gameObject;
        mini.iconPrefab = Engine.MakePrefab(Make("UIIcon", typeof(Image), typeof(MinimapIcon)));
        mini.mapIcons = new List<GameObject>();
        mini.mapIconsIndex = new List<int>();
        MissionManager.instance.theMap = map;
        MissionManager.instance.miniMap = mini;

        // The pedestrian prefab has an empty ragdoll array and a single hit sound.
        GameObject ped = Make("Ped", typeof(Pedestrian), typeof(Animator), typeof(MeshRenderer), typeof(AudioSource), typeof(BoxCollider));
        ped.tag = "Pedestrian";
        Pedestrian p = ped.GetComponent<Pedestrian>();
        p.myRagdoll = new Rigidbody[0];
        p.myCollider = ped.GetComponent<BoxCollider>();
        p.Animator = ped.GetComponent<Animator>();
        p.cashDropPrefab = Engine.NewPrefab("Cash");
        p.HitSounds = new[] { AudioClip.Create("hit", 100, 1, 1000, false) };
        // The traffic car carries a child "Drivable" body, left inactive. The driven-car test
        // switches it on and marks the car as driven.
        GameObject car = CarBody("Car", typeof(TrafficCar), typeof(CarStats));
        car.tag = "Car";
        CarBody("Drivable", typeof(AxisCarController)).transform.SetParent(car.transform);
        car.transform.Find("Drivable").gameObject.SetActive(false);
        // The enemy's child is tagged ObjectMarker and starts hidden.
        GameObject enemy = Make("Enemy", typeof(AIController));
        enemy.tag = "AI_Enemy";
        Child(enemy, "Marker").tag = "ObjectMarker";
        enemy.transform.GetChild(0).gameObject.SetActive(false);

        GameObject sp = Make("Spawner");
        peds = Add<PedestrianSpawn>(sp);
        cars = Add<CarSpawn>(sp);
        peds.ObjectPrefabs = new List<GameObject> { Engine.MakePrefab(ped) };
        // KillAllTargets indexes poolList from 0 up to each text's total. Neither quota may exceed
        // the four pooled pedestrians or the four car prefabs. With three targets in all, that
        // always holds.
        peds.pooledAmount = 4;
        cars.ObjectPrefabs = Enumerable.Repeat(Engine.MakePrefab(car), 4).ToList();
        peds.poolParent = cars.poolParent = sp;

        // The frenzy object starts inactive. The M7 tests call StartMission on it directly, and
        // the daily test checks that entering a spot activates it.
        GameObject sort = Off("KillFrenzy");
        kf = Add<KillFrenzy>(sort);
        kf.ObjectivePanel = Off("Objective");
        kf.FailedPanel = Off("Failed");
        kf.RewardPanel = Off("Reward");
        kf.missionRewardPanel = Off("FrenzyReward");
        kf.minimapmap = mini;
        kf.map = map;
        kf.carText = Ui<Text>("Cars");
        kf.AIText = Ui<Text>("AI");
        kf.pedestrianText = Ui<Text>("Peds");
        kf.missionText = Ui<Text>("MissionText");
        kf.AIPrefab = new List<GameObject> { Engine.MakePrefab(enemy) };
        kf.MissionLocations = new List<Transform> { node.transform };
        // The three targets are split among enemies, pedestrians and cars. The first test checks
        // that the three totals add up to 3.
        kf.NumberOfTargets = 3;
        kf.missionTimeInSeconds = time;
        kf.SpawnCollider = sp;
        kf.mapIcon = Engine.MakePrefab(Make("Icon", typeof(MapIcon)));
        kf.timer = Ui<Timer>("Timer");
        // Enabler needs the mission's name and GameObject, so it runs last.
        Enabler(kf);
    }

    /// <summary>
    /// Builds a mission's enabler on an inactive zone and sets its fields before activating it.
    /// Unity does not run Awake on an inactive object, so the enabler first starts with its fields
    /// already filled. The zone is named after the mission, for example "KillFrenzyZone".
    /// </summary>
    static void Enabler(Mission m)
    {
        GameObject en = Off(m.name + "Zone");
        MissionEnabler me = Add<MissionEnabler>(en);
        me.MissionSort = m.gameObject;
        me.MissionPanel = Off("MissionPanel");
        me.invisibleIcon = true;
        en.SetActive(true);
        m.missionEnabler = me;
    }

    // Five daily spots (types dealt by the DailyTimer) and one button per type; only type 3, the frenzy, is built.
    void Daily()
    {
        // The root stays inactive until the SpawnLocations, buttons and Missions are assigned, so
        // the DailyTimer only starts once they are in place.
        GameObject root = Off("Daily");
        DailyTimer dt = Add<DailyTimer>(root);
        spots = new List<DailyMissionStarter>();
        buttons = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            DailyMissionStarter s = Child(root, "Spot" + i, typeof(DailyMissionStarter), typeof(SphereCollider)).GetComponent<DailyMissionStarter>();
            s.GetComponent<SphereCollider>().isTrigger = true;
            // Spots stand 20 units apart along x at z = -20. For example, spot 3 stands at (60, 0,
            // -20), away from the player's start at z = -100.
            s.transform.position = new Vector3(20 * i, 0, -20);
            s.minimapIcon = kf.mapIcon;
            s._Map = kf.map;
            s._MiniMap = kf.minimapmap;
            spots.Add(s);
            buttons.Add(Make("DailyButton" + i));
        }
        dt.SpawnLocations = spots;
        dt.DailyMissionsButton = buttons;
        // The list is indexed by daily type, and only index 3 holds a mission.
        dt.Missions = new List<Mission> { null, null, null, kf, null };
        root.SetActive(true);
    }

    // Kills every target of the running frenzy; each kill but the last counts down its own text.
    void KillAllTargets()
    {
        // Each target is paired with the counter text that its kill should lower.
        var kills = new List<(IDamageable, Text)>();
        foreach (GameObject g in kf.targetAI.Where(g => g.activeSelf)) // an earlier frenzy's enemies stay in the list, put away
            kills.Add((g.GetComponent<AIController>(), kf.AIText));
        // The loop bound is read from the text each time round. Each spawned pedestrian is taken
        // from poolList at the same index.
        for (int i = 0; i < Total(kf.pedestrianText); i++)
        {
            peds.SpawnPedestrian(node.gameObject, new Vector3(30, 0, 30));
            kills.Add((peds.poolList[i].GetComponent<Pedestrian>(), kf.pedestrianText));
        }
        for (int i = 0; i < Total(kf.carText); i++)
        {
            // Cars are switched on straight from the pool rather than through a spawn call.
            cars.poolList[i].SetActive(true);
            kills.Add((cars.poolList[i].GetComponent<CarHealth>(), kf.carText));
        }
        // One short run lets the newly active targets settle before the first kill.
        Run(0.1f);
        for (int i = 0; i < kills.Count; i++)
        {
            int before = Left(kills[i].Item2);
            Kill(kills[i].Item1);
            // The mission stays on until the last kill ends it. With three targets, it is still on
            // after kills 0 and 1 and off after kill 2.
            Assert.Equal(i < kills.Count - 1, MissionManager.instance.IsCurrentlyOnAMission);
            // The text is only compared for kills before the last one.
            if (i < kills.Count - 1)
                Assert.Equal(before - 1, Left(kills[i].Item2));
        }
    }

    [Fact]
    public void M7_KillFrenzy_EachKillCountsDownAndTheLastPays()
    {
        Scene();
        Run(0.1f);
        UnityEngine.Random.InitState(9); // splits the three targets one each
        kf.StartMission();
        // Seed 9 gives one target of each kind, so each total is 1 and they add up to 3.
        Assert.Equal(3, Total(kf.AIText) + Total(kf.pedestrianText) + Total(kf.carText));
        Assert.Equal(Total(kf.AIText), kf.targetAI.Count);
        Assert.True(kf.ObjectivePanel.activeSelf);
        KillAllTargets();
        // The plain win pays between 450 and 550, and the exact sum is also saved under
        // "lastCashReward".
        Assert.InRange(Money(), 450, 550);
        Assert.Equal(Money(), PlayerPrefs.GetInt("lastCashReward"));
        Assert.Equal(100, Exp());
        Assert.True(kf.RewardPanel.activeSelf && kf.missionRewardPanel.activeSelf);
        Assert.False(kf.ObjectivePanel.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void M7_KillFrenzy_TimeOutFailsAndAbortRemovesTheEnemies()
    {
        Scene(1);
        Run(0.1f);
        UnityEngine.Random.InitState(9);
        kf.StartMission();
        // A second StartMission while the frenzy runs must keep the same enemy list.
        List<GameObject> enemies = kf.targetAI.ToList();
        kf.StartMission();
        Assert.Equal(enemies, kf.targetAI);
        // 1.1 s passes the one-second limit.
        Run(1.1f);
        // A failed mission still counts as current until it is aborted.
        Assert.True(kf.FailedPanel.activeSelf && !kf.ObjectivePanel.activeSelf && MissionManager.instance.IsCurrentlyOnAMission);
        MissionManager.instance.Abort();
        Run(0.1f);
        Assert.NotEmpty(enemies);
        // The Unity null check on e covers destroyed enemies. No enemy may remain active, whether
        // it was destroyed or only hidden.
        Assert.DoesNotContain(enemies, e => e && e.activeInHierarchy);
        Assert.Empty(kf.map.icons);
        Assert.False(MissionManager.instance.IsCurrentlyOnAMission);
        // Neither the failure nor the abort pays anything.
        Assert.Equal(0, Money());
        NoScriptErrors();
    }

    [Fact]
    public void M7_KillFrenzy_CarKillsCountWhenDrivenButNotBeyondTheQuota()
    {
        Scene();
        Run(0.1f);
        UnityEngine.Random.InitState(9);
        kf.StartMission();
        GameObject car = cars.poolList[0], drivable = car.transform.Find("Drivable").gameObject;
        car.SetActive(true);
        drivable.SetActive(true);
        car.GetComponent<TrafficCar>().usingUnityCar = true; // handed over as CarSwitcher does
        Run(0.1f);
        // Killing the driven body counts toward the car quota. Seed 9 gives a quota of one, so the
        // text reads "0/1".
        Kill(drivable.GetComponent<CarHealth>());
        Assert.Equal("0/1", kf.carText.text);
        cars.poolList[1].SetActive(true);
        Run(0.1f);
        // A second car kill past the quota leaves the text at "0/1". The mission stays on because
        // the enemy and pedestrian are still alive.
        Kill(cars.poolList[1].GetComponent<CarHealth>());
        Assert.Equal("0/1", kf.carText.text);
        Assert.True(MissionManager.instance.IsCurrentlyOnAMission);
        NoScriptErrors();
    }

    [Fact]
    public void M8_DailyMissions_DealWinHideAndDealAgainNextDay()
    {
        // The builder runs on every load of "Chicago", so after each LoadScene the fields point at
        // new objects.
        Engine.RegisterScene("Chicago", () => { Scene(); Daily(); });
        SceneManager.LoadScene("Chicago");
        Run(0.1f);
        // Each of the five types 0 to 4 is dealt to exactly one spot.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, spots.Select(s => s.DailyMissionType).OrderBy(t => t));
        Assert.Equal(DateTime.Today.Day, PlayerPrefs.GetInt("LastDailyDay"));
        DailyMissionStarter spot = spots.First(s => s.DailyMissionType == 3);
        player.transform.position = spot.transform.position;
        Run(0.1f);
        // Standing on the frenzy's spot marks the mission as a daily, opens the panel and
        // activates the frenzy.
        Assert.True(kf.missionEnabler.isDaily && kf.missionEnabler.MissionPanel.activeSelf && kf.gameObject.activeSelf);
        UnityEngine.Random.InitState(9);
        kf.StartMission();
        KillAllTargets();
        // Won as a daily, the same seeded frenzy pays 600 cash and 200 experience, against 450 to
        // 550 and 100 in the plain run.
        Assert.Equal(600, Money());
        Assert.Equal(200, Exp());
        Assert.True(PlayerPrefsHelper.GetBool("DailyWon3"));
        // Only the won type's spot and button are hidden, and the other buttons stay.
        Assert.False(spot.gameObject.activeSelf || buttons[3].activeSelf);
        Assert.True(buttons[0].activeSelf);

        // A saved year in the past makes the next load treat the dailies as stale. As the asserts
        // show, they are dealt again, the won flags are cleared and today's year is saved.
        PlayerPrefs.SetInt("LastDailyYear", 2000);
        SceneManager.LoadScene("Chicago");
        Run(0.1f);
        Assert.False(PlayerPrefsHelper.GetBool("DailyWon3"));
        Assert.True(spots.All(s => s.gameObject.activeSelf) && buttons[3].activeSelf);
        Assert.Equal(DateTime.Today.Year, PlayerPrefs.GetInt("LastDailyYear"));

        // The spot of type 0 was won earlier today when the scene loads; the frenzy is won as a daily,
        // then the next day comes during play: the frenzy pays as a daily again, and when it ends the
        // open spots show on the map and the won one does not.
        PlayerPrefsHelper.SetBool("DailyWon0", true);
        // The type-0 flag is set before loading, so the scene starts with one daily already won
        // today.
        SceneManager.LoadScene("Chicago");
        Run(0.1f);
        // The spot is looked up again because the reload rebuilt the spots and may have dealt
        // types differently.
        spot = spots.First(s => s.DailyMissionType == 3);
        player.transform.position = spot.transform.position;
        Run(0.1f);
        kf.StartMission();
        KillAllTargets();
        // The total is 600 from the earlier win plus 600 from this daily.
        Assert.Equal(1200, Money());
        // The date is aged while the scene runs. The 60 s run lets the day change take effect
        // during play, which clears the frenzy's won flag.
        PlayerPrefs.SetInt("LastDailyYear", 2000);
        Run(60);
        Assert.False(PlayerPrefsHelper.GetBool("DailyWon3"));
        MissionChecker mc = Checker();
        // The tracker call marks the frenzy as a daily again.
        mc.DailyMissionTracker(kf.gameObject);
        UnityEngine.Random.InitState(2); // three new enemies, none of the pooled targets killed before
        kf.StartMission();
        KillAllTargets();
        // The total is 1200 plus another 600. Experience is 600, which is three daily wins at 200
        // each.
        Assert.Equal(1800, Money());
        Assert.Equal(600, Exp());
        Assert.True(spots.All(s => s.gameObject.activeSelf == (s != spot)));
        // On the map, the frenzy's spot icon has alpha 0 and every open spot's icon has alpha 1.
        Assert.All(kf.map.icons.Where(i => spots.Contains(i.target.GetComponent<DailyMissionStarter>())), i => Assert.Equal(i.target == spot.transform ? 0 : 1, i.color.a));
        // After the reloads there must be exactly five spot icons, with no duplicates.
        Assert.Equal(5, kf.map.icons.Count(i => i.target.GetComponent<DailyMissionStarter>()));
        NoScriptErrors();
    }

    [Fact]
    public void M8_DailyMissions_ASpotWithNoSavedTypeStaysHidden()
    {
        Engine.RegisterScene("Chicago", () => { Scene(); Daily(); });
        SceneManager.LoadScene("Chicago");
        Run(0.1f);
        // Deleting the saved type of spot 4 leaves that spot without a type on the next load.
        PlayerPrefs.DeleteKey("DailyMissionType4");
        SceneManager.LoadScene("Chicago");
        Run(0.1f);
        Assert.False(spots[4].gameObject.activeSelf);
        // Aborting a mission reshows the open spots, but the untyped spot must stay hidden.
        kf.StartMission();
        MissionManager.instance.Abort();
        Run(0.1f);
        Assert.Equal(4, spots.Count(s => s.gameObject.activeSelf));
        Assert.False(spots[4].gameObject.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void M8_DailyMissions_FifthDailyWinPaysTheAllFiveBonus()
    {
        // The other four dailies are already won before the scene is built.
        foreach (int i in new[] { 0, 1, 2, 4 })
            PlayerPrefsHelper.SetBool("DailyWon" + i, true);
        Scene();
        MissionChecker mc = Checker();
        Run(0.1f);
        mc.DailyMissionTracker(kf.gameObject);
        Assert.True(kf.missionEnabler.isDaily && kf.gameObject.activeSelf);
        UnityEngine.Random.InitState(9);
        kf.StartMission();
        KillAllTargets();
        // Against the single daily's 600 and 200, the fifth win pays 1600 and 400. This matches
        // the theory rows, where the bonus adds 1000 cash and doubles the experience.
        Assert.Equal(1600, Money());
        Assert.Equal(400, Exp());
        Assert.True(PlayerPrefsHelper.GetBool("DailyWon3"));
        // After the fifth win the frenzy no longer counts as a daily.
        Assert.False(kf.missionEnabler.isDaily);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(4, false, 420, 150)]
    [InlineData(4, true, 1420, 300)]
    [InlineData(1, false, 265, 100)]
    [InlineData(1, true, 1265, 200)]
    public void M8_DailyMissions_RaceAndPackagePayTheDailyAndAllFiveRewards(int type, bool othersWon, int cash, int exp)
    {
        // All five flags are set, including the tested type's own flag.
        for (int i = 0; i < 5; i++)
            PlayerPrefsHelper.SetBool("DailyWon" + i, othersWon);
        Scene();
        Mission m;
        Action win;
        if (type == 4)
        {
            RaceMission r = Add<RaceMission>(Off("Race"));
            // A single inactive object serves as every race panel.
            r.RewardPanel = r.RaceRewardPanel = r.FailedPanel = r.ObjectivePanel = Off("RacePanel");
            r.missiontext = r.ObjectiveText = Ui<Text>("RaceText");
            r.CheckPointIcon = r.FinishIcon = kf.mapIcon;
            r.theMap = kf.map.gameObject;
            r.MiniMapMap = kf.minimapmap;
            r.StartSpots = new List<GameObject> { node.gameObject };
            r.CheckPoints = new List<RaceCheckPoint> { Add<RaceCheckPoint>(Off("CheckPoint")) };
            r.NumberOfCheckPoints = 1;
            r.timer = kf.timer;
            // With one checkpoint, starting the race and passing that checkpoint wins it.
            win = () => { r.StartMission(); r.CheckPoint(); };
            m = r;
        }
        else
        {
            DeliverPackageStarter d = Add<DeliverPackageStarter>(Off("Package"));
            d.MiniMapMap = kf.minimapmap;
            // One list serves as both the spawn points and the drop points.
            d.SpawnPoints = d.DropPoints = new List<Transform> { node.transform };
            d.MissionStartObject = Off("Truck");
            PackageDropOffPoint p = Ui<PackageDropOffPoint>("DropOff");
            p.PackageHandler = d;
            p.missionText = Ui<Text>("PackageText");
            p.RewardScreen = p.RewardScreenPackage = Off("PackagePanel");
            // The package win is a direct EndMission(false) call on the drop-off point.
            win = () => p.EndMission(false);
            m = d;
        }
        Enabler(m);
        // One frame lets the enabler start before it is forced into daily mode.
        Run(0.1f);
        m.missionEnabler.isDaily = true;
        win();
        Assert.Equal(cash, Money());
        Assert.Equal(exp, Exp());
        Assert.True(PlayerPrefsHelper.GetBool("DailyWon" + type));
        NoScriptErrors();
    }
}
