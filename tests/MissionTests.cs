/*
 * Checks mission zones, the mission manager, the race mission and the rating prompt. Build
 * assembles the world from inactive UI objects, trigger boxes and a driven car. It creates zones
 * in the order B, A, C, so zones[0] is B and zones[1] is A. It also fills the race, car, player,
 * map and minimap fields that Active, Move, Pass and RewardText rely on. Moving the player or car
 * into a trigger and running a frame simulates arriving. Results are read from PlayerPrefs, panel
 * texts, the audio source's last one-shot and the rating handler singleton.
 */
using System.Collections.Generic;
using System.Linq;
using AdNetworks;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Common;
using WelbeVel.Rateme;
using Xunit;

public class MissionTests : TestBase
{
    MissionManager manager;
    Map map;
    Minimap minimap;
    AudioSource audio;
    AudioClip[] sounds;
    List<MissionEnabler> zones;
    RaceMission race;
    GameObject player, car;
    /// <summary>
    /// Away lies far from every zone (x -200 to 300 on z 0) and from the start spots at z 100 and
    /// 200, so moving there leaves every trigger.
    /// </summary>
    static readonly Vector3 Away = new Vector3(0, 0, -300);

    /// <summary>
    /// The object starts inactive, so it shows only when the code under test activates it.
    /// </summary>
    static GameObject Ui(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The race tells its checkpoint icon (type 0) from its finish icon (type 1) by iconType. M3
    /// expects type 1 on the last checkpoint.
    /// </summary>
    static GameObject IconPrefab(int type)
    {
        GameObject p = Engine.NewPrefab("Icon" + type);
        p.AddComponent<MapIcon>().iconType = type;
        return p;
    }

    static T Trigger<T>(GameObject go, float size) where T : Component
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * size;
        return go.AddComponent<T>();
    }

    // Zone B (a race), Zone A (a plain mission), Zone C (no icon); a player, a driven car and the map.
    void Build(int checkPoints, int toPass, int seconds)
    {
        // checkPoints is how many RaceCheckPoint objects exist, toPass is how many passes win, and
        // seconds is the time limit. With (3, 5, 61), three checkpoints serve five passes and the
        // timer reads 1:01.
        zones = new List<MissionEnabler>();
        Make("Managers", typeof(AnalyticsHandler), typeof(PlayerManager), typeof(AdsMaster), typeof(VideoAdHandler));
        Make("AdsAgent", typeof(AdsAgent));
        SoundManager sound = Make("Sound", typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        // The three clips are distinct, so tests can tell which sound played by identity:
        // sounds[1] for the race zone and sounds[0] for the plain zone.
        sounds = new[] { "m0", "m1", "m2" }.Select(n => AudioClip.Create(n, 100, 1, 100, false)).ToArray();
        sound.missionSounds = sounds;
        audio = sound.source;
        player = Make("Player", typeof(CapsuleCollider));
        player.tag = "Player";
        player.transform.position = Away;
        map = Make("Map", typeof(Map)).GetComponent<Map>();
        Child(map.gameObject, "Camera", typeof(Camera));
        map.target = player.transform;
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        map.mapIconSprites = new List<Sprite> { sprite, sprite };
        minimap = Make("Minimap", typeof(Minimap)).GetComponent<Minimap>();
        minimap.map = map;
        minimap.iconParent = Make("Icons");
        minimap.iconPrefab = Engine.NewPrefab("UiIcon");
        minimap.iconPrefab.AddComponent<Image>();
        minimap.iconPrefab.AddComponent<MinimapIcon>();
        minimap.minimapResolution = new Vector2(200, 200);
        manager = Make("MissionManager", typeof(MissionManager)).GetComponent<MissionManager>();
        manager.theMap = map;
        manager.miniMap = minimap;

        race = Ui("Race").AddComponent<RaceMission>();
        race.RewardPanel = Ui("RewardPanel");
        race.RaceRewardPanel = Ui("RaceReward");
        Child(race.RaceRewardPanel, "Reward", typeof(Text));
        Child(Child(race.RaceRewardPanel, "Box"), "RewardXP", typeof(Text));
        race.FailedPanel = Ui("Failed");
        race.missiontext = Ui("MissionText").AddComponent<Text>();
        race.ObjectivePanel = Ui("Objective");
        race.ObjectiveText = Make("ObjectiveText", typeof(Text)).GetComponent<Text>();
        race.CheckPointIcon = IconPrefab(0);
        race.FinishIcon = IconPrefab(1);
        race.theMap = map.gameObject;
        race.MiniMapMap = minimap;
        race.timer = Make("Timer", typeof(Text), typeof(Timer)).GetComponent<Timer>();
        for (int i = 0; i < 2; i++)
        {
            race.StartSpots.Add(Make("Spot" + i));
            // Start spots sit at z 100 and 200. After the first frame, Zone B is expected to sit
            // on one of them.
            race.StartSpots[i].transform.position = new Vector3(0, 0, 100 * (i + 1));
        }
        for (int i = 0; i < checkPoints; i++)
        {
            GameObject c = Ui("CheckPoint" + i);
            // Checkpoints lie along x at 100, 200 and 300 and start inactive; the race shows one
            // at a time.
            c.transform.position = new Vector3(100 * (i + 1), 0, 0);
            RaceCheckPoint cp = Trigger<RaceCheckPoint>(c, 6);
            cp.raceMission = race;
            race.CheckPoints.Add(cp);
        }
        race.NumberOfCheckPoints = toPass;
        race.TimeInSeconds = seconds;

        // Creation order B, A, C fixes the indices in zones. The manager is expected to order its
        // list by name instead.
        Zone("Zone B", race.gameObject, false, Vector3.zero);
        Zone("Zone A", Ui("Plain"), false, new Vector3(-100, 0, 0));
        Zone("Zone C", Ui("Hidden"), true, new Vector3(-200, 0, 0));

        // A pass counts only while usingUnityCar is true and the Body child is tagged Car.
        // M3_Race_OnlyPlayerDrivenCarsCount breaks one condition at a time and expects the pass to
        // be ignored.
        car = new GameObject("Car");
        car.transform.position = Away;
        TrafficCar traffic = car.AddComponent<TrafficCar>();
        traffic.enabled = false;
        traffic.usingUnityCar = true;
        Child(car, "EnterVehicleTrigger", typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
        Child(car, "Body", typeof(BoxCollider)).tag = "Car";
    }

    void Zone(string name, GameObject sort, bool invisible, Vector3 at)
    {
        if (sort.GetComponent<Mission>() == null)
            sort.AddComponent<Mission>();
        GameObject z = Ui(name);
        z.transform.position = at;
        MissionEnabler e = Trigger<MissionEnabler>(z, 4);
        e.MissionPanel = Ui(name + " panel");
        e.MissionSort = sort;
        e.minimapIcon = IconPrefab(0);
        e.invisibleIcon = invisible;
        sort.GetComponent<Mission>().missionEnabler = e;
        // The zone is activated only after its panel, sort and icon are set, so the enabler starts
        // with them in place.
        z.SetActive(true);
        zones.Add(e);
    }

    /// <summary>
    /// Single throws unless exactly one checkpoint is active, so every use also checks that the
    /// race shows one checkpoint at a time.
    /// </summary>
    RaceCheckPoint Active { get { return race.CheckPoints.Single(c => c.gameObject.activeSelf); } }

    void Move(GameObject go, Vector3 at)
    {
        go.transform.position = at;
        Run();
    }

    /// <summary>
    /// Leaving for Away after each entry makes the next visit a new trigger entry. This matters
    /// when one checkpoint is passed twice, as in M9.
    /// </summary>
    void Pass()
    {
        Move(car, Active.transform.position);
        Move(car, Away);
    }

    string RewardText(string name)
    {
        // Inactive children are included, so the reward texts can be read whether or not their
        // objects are shown.
        return race.RaceRewardPanel.GetComponentsInChildren<Text>(true).Single(t => t.name == name).text;
    }

    [Fact]
    public void M1_MissionOffers_ZonesRegisteredAndOpenedOnArrival()
    {
        Build(3, 5, 61);
        Run();
        MissionEnabler b = zones[0], a = zones[1];
        // The manager lists zones sorted by name as A, B, C. Each zone's missionIndex is its place
        // in that order: B 1, A 0, C 2.
        Assert.Equal(new[] { "Zone A", "Zone B", "Zone C" }, manager.missionStarters.Select(z => z.name));
        Assert.Equal(new[] { 1, 0, 2 }, zones.Select(z => z.missionIndex));
        // Zone B is expected to have been moved onto one of the race start spots.
        Assert.Contains(b.transform.position, race.StartSpots.Select(s => s.transform.position));
        // Zone C has invisibleIcon set, so only A and B get map icons and the minimap holds two.
        Assert.Equal(new[] { a.transform, b.transform }, map.icons.Select(i => i.target));
        Assert.Equal(2, minimap.mapIcons.Count);

        Move(player, b.transform.position);
        Assert.True(b.MissionPanel.activeSelf && b.MissionSort.activeSelf);
        Assert.Same(sounds[1], audio.lastOneShot);
        Move(player, Away);
        Assert.False(b.MissionPanel.activeSelf || b.MissionSort.activeSelf);

        // The car, not the player, enters the plain zone, and the enabler records the car as
        // PlayerObject.
        Move(car, a.transform.position);
        Assert.True(a.MissionPanel.activeSelf);
        Assert.Same(car, a.PlayerObject);
        Assert.Same(sounds[0], audio.lastOneShot);
        Move(car, Away);
        Assert.False(a.MissionPanel.activeSelf);

        // While a mission runs, arriving at a zone opens nothing.
        manager.IsCurrentlyOnAMission = true;
        Move(player, b.transform.position);
        Assert.False(b.MissionPanel.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void M2_MissionMenu_TrackerAbortAndPause()
    {
        Build(3, 5, 61);
        Run();
        MissionChecker checker = Make("Checker", typeof(MissionChecker)).GetComponent<MissionChecker>();
        checker.missionPanel = Ui("Missions");
        checker.AbortPanel = Ui("Abort");
        // Not yet on a mission, the tracker opens the menu and shows the race with its sound.
        checker.MissionTracker(race.gameObject);
        Assert.True(checker.missionPanel.activeSelf && race.gameObject.activeSelf);
        Assert.False(checker.AbortPanel.activeSelf);
        Assert.Same(sounds[1], audio.lastOneShot);

        race.StartMission();
        // Once the race has started, the same call hides the race and offers the abort panel
        // instead.
        checker.MissionTracker(race.gameObject);
        Assert.False(race.gameObject.activeSelf);
        Assert.True(checker.AbortPanel.activeSelf);
        checker.AbortMission();
        Assert.False(manager.IsCurrentlyOnAMission);
        Assert.Null(manager.currentMission);
        Assert.All(zones, z => Assert.True(z.gameObject.activeSelf));

        // Stopping after zones were disabled must bring back every zone and both minimap icons.
        manager.IsCurrentlyOnAMission = true;
        manager.DisableOrEnableMissions(false);
        manager.StopMission();
        Assert.All(zones, z => Assert.True(z.gameObject.activeSelf));
        Assert.Equal(2, minimap.mapIcons.Count);

        MissionMenuUI menu = Make("MenuUI", typeof(MissionMenuUI)).GetComponent<MissionMenuUI>();
        menu.missionMenu = Ui("Menu");
        AdsMaster.instance.ShowBanner();
        // Opening the menu pauses time and hides the banner; closing it undoes both.
        menu.OnOpen();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(AdNetwork.BannerVisible);
        Assert.True(menu.missionMenu.activeSelf);
        menu.OnClose();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(AdNetwork.BannerVisible);
        Assert.False(menu.missionMenu.activeSelf);
        // With the menu already closed, a second OnClose must leave a time scale set elsewhere at
        // 0.
        Time.timeScale = 0f;
        menu.OnClose();
        Assert.Equal(0f, Time.timeScale);
        NoScriptErrors();
    }

    [Fact]
    public void M3_Race_CheckpointsWinWithReward()
    {
        Build(3, 5, 61);
        Run();
        UnityEngine.Random.InitState(7); // with this seed the first checkpoint used to be picked again
        race.StartMission();
        // The objective shows passes left out of toPass, starting at 5/5. The 61-second limit
        // reads 1:01.
        Assert.Equal("5/5", race.ObjectiveText.text);
        Assert.Same(Active.transform, race.prefIcon.target);
        Assert.Contains(race.prefIcon, map.icons);
        Assert.Equal("1:01", race.timer.timeText.text);
        Run(0.2f);
        // Once the race runs, the zone icons leave the minimap and only the checkpoint icon stays.
        Assert.Single(minimap.mapIcons);
        // Four passes count down from 4/5 to 1/5. Each pass must move the race to a different
        // checkpoint from the one just passed.
        for (int left = 4; left >= 1; left--)
        {
            RaceCheckPoint was = Active;
            Pass();
            Assert.Equal(left + "/5", race.ObjectiveText.text);
            Assert.NotSame(was, Active);
        }
        // With one pass left, the marker uses the finish icon, type 1.
        Assert.Equal(1, race.prefIcon.iconType);
        Pass();

        // The fifth pass wins. Money lands between 300 and 400, is stored as lastCashReward and
        // shown with a dollar sign, and 75 EXP is stored and shown.
        int money = PlayerPrefs.GetInt(PlayerManager.MoneyKey);
        Assert.InRange(money, 300, 400);
        Assert.Equal(money, PlayerPrefs.GetInt("lastCashReward"));
        Assert.Equal(75, PlayerPrefs.GetInt(PlayerManager.EXPKey));
        Assert.Equal("$" + money, RewardText("Reward"));
        Assert.Equal("75", RewardText("RewardXP"));
        Assert.True(race.RewardPanel.activeSelf && race.RaceRewardPanel.activeSelf);
        Assert.False(manager.IsCurrentlyOnAMission);
        // After the win, NumberOfCheckPoints is back to toPass, mission icons are gone from the
        // map, both zone icons return and the timer stops.
        Assert.Equal(5, race.NumberOfCheckPoints);
        Assert.DoesNotContain(map.icons, i => i.missionIcon);
        Assert.Equal(2, minimap.mapIcons.Count);
        Assert.False(race.timer.running);
        NoScriptErrors();
    }

    [Fact]
    public void M3_Race_TimeOutExtendByVideoAndAbort()
    {
        // A two-second limit so the race fails quickly.
        Build(3, 5, 2);
        Run();
        race.StartMission();
        Pass();
        // Starting again while the race runs keeps the pass already made, so the objective stays
        // at 4/5.
        race.StartMission();
        Assert.Equal("4/5", race.ObjectiveText.text);
        Run(2f);
        Assert.True(race.FailedPanel.activeSelf);
        race.ObjectivePanel.SetActive(false);
        // Extending shows one rewarded video, sets the timer to 30 seconds (0:30) and reopens the
        // objective panel. The race stays the current mission.
        Make("Checker", typeof(MissionChecker)).GetComponent<MissionChecker>().ExtendTime();
        Assert.Equal(1, AdNetwork.RewardedVideosShown);
        Assert.Equal("0:30", race.timer.timeText.text);
        Assert.True(race.ObjectivePanel.activeSelf);
        Assert.Same(race, manager.currentMission);

        race.FailedPanel.SetActive(false);
        // The checkpoint that was active at abort is kept, to show it no longer counts afterwards.
        RaceCheckPoint left = Active;
        manager.Abort();
        Assert.False(manager.IsCurrentlyOnAMission);
        Assert.Equal(5, race.NumberOfCheckPoints);
        // 31 seconds outlasts the extended 30, yet no failure may show. Entering the old
        // checkpoint pays nothing and leaves the pass count at 5.
        Run(31f);
        Move(car, left.transform.position);
        Assert.False(race.FailedPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerManager.MoneyKey));
        Assert.Equal(5, race.NumberOfCheckPoints);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(false, "Car")]
    [InlineData(true, "Untagged")]
    public void M3_Race_OnlyPlayerDrivenCarsCount(bool driven, string tag)
    {
        Build(3, 5, 61);
        Run();
        car.GetComponent<TrafficCar>().usingUnityCar = driven;
        car.transform.Find("Body").gameObject.tag = tag;
        race.StartMission();
        Pass();
        // 5/5 means the pass was ignored.
        Assert.Equal("5/5", race.ObjectiveText.text);
        NoScriptErrors();
    }

    [Fact]
    public void M9_RatingPrompt_EveryThirdWinAsksOnce()
    {
        // Build is the scene builder, so reloading Chicago rebuilds the world and reassigns every
        // field. One checkpoint with two passes means the same checkpoint is passed twice per
        // race.
        Engine.RegisterScene("Chicago", () => Build(1, 2, 61));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Chicago");
        Run();
        for (int win = 1; win <= 6; win++)
        {
            // The third race runs in a freshly reloaded scene. The expected counts carry over from
            // the first two wins.
            if (win == 3)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Chicago");
                Run();
            }
            race.StartMission();
            Pass();
            Assert.Equal("1/2", race.ObjectiveText.text);
            Pass();
            Assert.False(manager.IsCurrentlyOnAMission);
            RatemeHandler rate = Singleton<RatemeHandler>.Instance;
            // Requests come on every third win, wins 3 and 6, so the request count goes 0, then 1
            // for wins 3 to 5, then 2. The prompt is shown only once, at win 3.
            Assert.Equal(win < 3 ? 0 : win < 6 ? 1 : 2, rate.requestCount);
            Assert.Equal(win < 3 ? 0 : 1, rate.shownCount);
        }
        NoScriptErrors();
    }
}
