/*
 * Drives the helicopter and bike components through objects built in code and checks what input,
 * collisions, damage and trigger zones should produce. Load registers Scene as the builder for the
 * "Chicago" scene and then loads it, so a reload reruns Scene. The fields heli, body, health and
 * message therefore always point at the objects of the latest load. Tests feed buttons and axes
 * through CrossPlatformInputManager, run the simulation for a span, then assert on velocity,
 * transforms, health and UI state. The bike tests build their own small objects and never load the
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;
using Xunit;

public class HelicopterBikeTests : TestBase
{
    /// <summary>
    /// Scene reassigns these on every load. The active state of message shows whether the
    /// out-of-bounds warning is up.
    /// </summary>
    GameObject heli, message;
    Rigidbody body;
    HelicopterHealth health;

    // Chicago: main camera (fog, chase camera), player, sounds, a helicopter at y 20 and the out-of-bounds warning.
    void Scene()
    {
        Make("Player", typeof(PlayerManager));
        Make("Sounds", typeof(AudioSource), typeof(SoundManager));
        GameObject cam = Make("Camera", typeof(Camera), typeof(CarCameras), typeof(HeliCamera));
        cam.tag = "MainCamera";
        cam.GetComponent<HeliCamera>().cam = cam.GetComponent<Camera>();
        heli = Make("Heli", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(ParticleSystem),
            typeof(Apache), typeof(ApacheUserController), typeof(HelicopterHealth), typeof(OutOfBoundsCheck));
        heli.transform.position = new Vector3(0, 20, 0);
        body = heli.GetComponent<Rigidbody>();
        ApacheData d = heli.GetComponent<Apache>().apacheData;
        d.rigidBody = body;
        d.rotorSound = heli.GetComponent<AudioSource>();
        // Body is the visual child the flight test expects to tilt forward while turning.
        d.body = Child(heli, "Body");
        d.heliCam = cam.GetComponent<HeliCamera>();
        health = heli.GetComponent<HelicopterHealth>();
        health.parent = heli;
        health.smokeFX = heli.GetComponent<ParticleSystem>();
        // The wreck starts hidden. The damage test expects a spawned copy named Wreck(Clone) to
        // become active and unparented when health runs out.
        health.burnedBody = Child(heli, "Wreck", typeof(Rigidbody));
        health.burnedBody.SetActive(false);
        health.ExplosionSoundPrefab = Engine.MakePrefab(Make("Boom", typeof(AudioSource)));
        // This mask has only bit 9 set, matching the layer-9 trigger boxes the play-area tests
        // place. The layer-8 box in the overlapping test must not count.
        heli.GetComponent<OutOfBoundsCheck>().OoBLayer = 1 << 9;
        OutOfBoundsWarning w = Make("Warning", typeof(AudioSource), typeof(Image), typeof(OutOfBoundsWarning)).GetComponent<OutOfBoundsWarning>();
        w.warningMessage = message = Make("Message");
        w.warningCountdown = Add<Text>(Make("Count"));
        w.warningBarMask = Add<Image>(Make("Bar"));
    }

    /// <summary>
    /// LoadScene comes after registering, so a later reload of the same name rebuilds through
    /// Scene, such as the reload after the helicopter explodes.
    /// </summary>
    void Load()
    {
        Engine.RegisterScene("Chicago", Scene);
        SceneManager.LoadScene("Chicago");
        Run();
    }

    /// <summary>
    /// Places a cube collider with edge length size at pos. With trigger set it is a zone;
    /// otherwise it is solid. For example, Box("Ground", (0, -50, 0), 100) has its top face at y 0.
    /// </summary>
    static GameObject Box(string name, Vector3 pos, float size, int layer = 0, bool trigger = false)
    {
        GameObject go = Make(name, typeof(BoxCollider));
        go.transform.position = pos;
        go.transform.localScale = Vector3.one * size;
        go.layer = layer;
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    [Fact]
    public void V10_HelicopterFlight_StickAndButtonsFlyItWithinMaxHeight()
    {
        Load();
        ApacheUserController c = heli.GetComponent<ApacheUserController>();
        // Nobody has entered yet, so the helicopter is expected to drop from its start height of
        // 20 instead of hovering.
        Run(1f);
        Assert.True(body.velocity.y < -1f && heli.transform.position.y < 20f);
        // A ceiling of 0 lies below the helicopter. Holding HeliUp with full VerticalHeli must
        // therefore not raise upward speed by 0.2 or more over the next second.
        c.maxHeight = 0;
        c.EnterHelicopter();
        CrossPlatformInputManager.SetButtonDown("HeliUp");
        CrossPlatformInputManager.SetAxis("VerticalHeli", 1);
        float vy = body.velocity.y;
        Run(1f);
        Assert.True(body.velocity.y < vy + 0.2f);
        // With the ceiling raised to 100, the same held input should make it climb and move
        // forward along z.
        c.maxHeight = 100;
        Run(2f);
        Assert.True(body.velocity.y > 0.5f && body.velocity.z > 2f);
        // HeliUp stays held. Holding HeliRight for one second should yaw it to 55–65 degrees and
        // tilt Body forward past one degree.
        CrossPlatformInputManager.SetButtonDown("HeliRight");
        Run(1f);
        Assert.InRange(heli.transform.eulerAngles.y, 55f, 65f);
        Assert.True(heli.GetComponent<Apache>().apacheData.body.transform.localEulerAngles.x > 1f);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(-20f, false)]
    [InlineData(-5f, true)]
    public void V10_HelicopterFlight_OnlyAFastCrashDestroysIt(float speed, bool survives)
    {
        Load();
        GameObject near = Child(heli, "EnterVehicle", typeof(BoxCollider));
        near.transform.localScale = Vector3.one * 4;
        near.GetComponent<BoxCollider>().isTrigger = true;
        // The ground's top is at y 0 and the helicopter starts 4 units above it. At -20 it should
        // be destroyed, so heli compares equal to null; at -5 it should land and survive.
        Box("Ground", new Vector3(0, -50, 0), 100);
        heli.transform.position = new Vector3(0, 4, 0);
        body.velocity = new Vector3(0, speed, 0);
        Run(1.5f);
        Assert.Equal(survives, heli != null);
        NoScriptErrors();
    }

    [Fact]
    public void V11_HelicopterRockets_FireAlternatesPadsAtFireRateAndHitsDamage()
    {
        Load();
        // The rocket is kinematic and has no gravity. Each pad also keeps a parented copy in
        // rocketSpawn, which must stay under its pad with its collider disabled.
        GameObject rocket = Engine.MakePrefab(Make("Rocket", typeof(Rigidbody), typeof(BoxCollider), typeof(Projectile)));
        rocket.GetComponent<Rigidbody>().isKinematic = true;
        rocket.GetComponent<Rigidbody>().useGravity = false;
        HeliWeapons w = Add<HeliWeapons>(heli);
        w.rocketPrefab = rocket;
        w.tankFire = heli.GetComponent<AudioSource>();
        w.spawnPos = new Transform[2]; w.fireDirection = new Transform[2];
        w.rocketSpawn = new GameObject[2]; w.rocketFlash = new ParticleSystem[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject pad = Child(heli, "Pad", typeof(ParticleSystem));
            // The two pads sit at local x -2 and 2 (4*i-2 for i = 0, 1). Each has an Aim child 10
            // units ahead, which serves as its fire direction.
            pad.transform.localPosition = new Vector3(4 * i - 2, -1, 0);
            Child(pad, "Aim").transform.localPosition = Vector3.forward * 10;
            w.spawnPos[i] = pad.transform;
            w.fireDirection[i] = pad.transform.GetChild(0);
            w.rocketFlash[i] = pad.GetComponent<ParticleSystem>();
            w.rocketSpawn[i] = Object.Instantiate(rocket, pad.transform.position, pad.transform.rotation);
            w.rocketSpawn[i].transform.SetParent(pad.transform);
        }
        // A 10-unit box straight ahead at z 40. It has its own HelicopterHealth, so rocket hits
        // can be read back through GetHealth.
        GameObject target = Box("Target", new Vector3(0, 19, 40), 10);
        Add<ParticleSystem>(target);
        HelicopterHealth hit = Add<HelicopterHealth>(target);
        hit.smokeFX = target.GetComponent<ParticleSystem>();
        CrossPlatformInputManager.SetButtonDown("HeliFire");
        Run(0.1f);
        // After 0.1 seconds of held fire only pad 0 has flashed. Pad 1 must fire within the next
        // 0.5 seconds, so shots alternate between the two pads.
        Assert.True(w.rocketFlash[0].isPlaying && !w.rocketFlash[1].isPlaying);
        Run(0.5f);
        Assert.True(w.rocketFlash[1].isPlaying);
        CrossPlatformInputManager.SetButtonUp("HeliFire");
        Run(0.5f);
        // Three hits of 250 from 2000 leave 1250. This ties the hit count to the fire rate over
        // 0.6 seconds of held fire plus 0.5 after release.
        Assert.Equal(2000f - 3 * 250f, hit.GetHealth());
        for (int i = 0; i < 2; i++)
        {
            Assert.Same(w.spawnPos[i], w.rocketSpawn[i].transform.parent);
            Assert.False(w.rocketSpawn[i].GetComponent<BoxCollider>().enabled);
        }
        NoScriptErrors();
    }

    [Fact]
    public void V12_HelicopterDamage_SmokesThenExplodesIntoAWreckAndTheSceneReloads()
    {
        Load();
        GameObject old = heli;
        // 1750 is short of the 2000 that kills it (1750 + 250), so the helicopter should still be
        // alive but smoking.
        health.Damage(1750f, Vector3.zero, false, Vector3.zero);
        Assert.True(health.smokeFX.isPlaying && health.IsAlive());
        health.Damage(250f, Vector3.zero, false, Vector3.zero);
        GameObject wreck = GameObject.Find("Wreck(Clone)");
        Assert.True(!health.IsAlive() && wreck.activeSelf && wreck.transform.parent == null);
        // The explosion is expected to switch the car camera script off at once.
        Assert.False(Object.FindObjectOfType<CarCameras>().enabled);
        Run();
        // One frame later the old helicopter is destroyed. About three seconds after that the
        // scene reloads, and Scene puts a fresh helicopter in heli.
        Assert.True(old == null);
        Run(3.2f);
        Assert.True(heli != null && heli != old);
        NoScriptErrors();
    }

    [Fact]
    public void V12_PlayArea_LeavingWarnsComingBackStopsTenSecondsDestroys()
    {
        Load();
        // The pilot is in for this test. The overlapping-zones test leaves the helicopter empty.
        heli.GetComponent<ApacheUserController>().EnterHelicopter();
        Box("Out", new Vector3(500, 20, 0), 200, 9, true);
        heli.transform.position = new Vector3(500, 20, 0);
        // One second inside the 200-unit layer-9 box at x 500 raises the warning.
        Run(1f);
        Assert.True(message.activeSelf);
        heli.transform.position = new Vector3(0, 20, 0);
        Run();
        Assert.False(message.activeSelf);
        heli.transform.position = new Vector3(500, 20, 0);
        // If the countdown had kept the first second outside, 9.5 more seconds would total 10.5
        // and the helicopter would be gone. It must be alive here, so returning resets the
        // countdown. Dying after 10.5 seconds puts the limit near ten.
        Run(9.5f);
        Assert.True(health.IsAlive());
        Run(1f);
        Assert.False(health.IsAlive());
        NoScriptErrors();
    }

    [Theory]
    [InlineData(100f)]
    [InlineData(170f)]
    public void V12_PlayArea_OverlappingZonesKeepWarningUntilAllAreLeft(float via)
    {
        Load();
        // OutA spans x 50 to 150 and OutB spans 140 to 180, so they overlap between 140 and 150.
        // OtherLayer is on layer 8, outside the check's mask.
        Box("OutA", new Vector3(100, 20, 0), 100, 9, true);
        Box("OutB", new Vector3(160, 20, 0), 40, 9, true);
        Box("OtherLayer", new Vector3(-100, 20, 0), 100, 8, true);
        // At -100 only the layer-8 box is touched, so there is no warning. At 100 the helicopter
        // is in OutA, and at 145 it is in both. The last stop leaves one zone: 100 leaves OutB,
        // 170 leaves OutA. The warning must stay while any zone is still entered.
        foreach (float x in new[] { -100f, 100f, 145f, via })
        {
            heli.transform.position = new Vector3(x, 20, 0);
            Run();
            Assert.Equal(x > 0, message.activeSelf);
        }
        // At -300 no zone is touched, so the warning clears.
        heli.transform.position = new Vector3(-300, 20, 0);
        Run();
        Assert.False(message.activeSelf);
    }

    [Fact]
    public void V13_Bike_RiderShowsWithInputLeansAboveThresholdWheelFollows()
    {
        // The rider is expected to stay hidden, with its animator off, until the controller
        // accepts input.
        GameObject bike = Make("Bike", typeof(AxisCarController));
        GameObject rider = Child(bike, "Rider", typeof(Animator), typeof(SkinnedMeshRenderer), typeof(BikeAnimations));
        BikeAnimations a = rider.GetComponent<BikeAnimations>();
        AxisCarController car = bike.GetComponent<AxisCarController>();
        Animator anim = rider.GetComponent<Animator>();
        a.controller = car;
        a.playerMesh = rider.GetComponent<SkinnedMeshRenderer>();
        a.targetTransform = Child(bike, "Lean").transform;
        a.leftHandPos = Child(bike, "LeftGrip").transform;
        a.rightHandPos = Child(bike, "RightGrip").transform;
        // The right grip is off centre so the IK check compares a distinct position.
        a.rightHandPos.localPosition = new Vector3(0.3f, 1, 0.5f);
        WheelFollow wheel = Add<WheelFollow>(Child(bike, "Wheel"));
        // The wheel has its own 20-degree yaw. With followY off it should keep that yaw while
        // copying the Lean target's roll.
        wheel.transform.localEulerAngles = new Vector3(0, 20, 0);
        wheel.target = a.targetTransform;
        wheel.followY = false;
        Run();
        Assert.False(a.playerMesh.enabled || anim.enabled);
        car.inputEnabled = true;
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        // After 0.4 seconds of full throttle and right steer, the rider shows and IK puts its
        // right hand on the grip at full weight. The "right" float is still 0.
        Run(0.4f);
        Assert.True(a.playerMesh.enabled && anim.enabled);
        Assert.Equal(1f, anim.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.Equal(a.rightHandPos.position, anim.GetIKPosition(AvatarIKGoal.RightHand));
        Assert.Equal(0f, anim.GetFloat("right"));
        Run(1.5f);
        // After 1.5 more seconds, "right" reaches 1 and Lean rolls to 330 degrees, which is -30.
        // The wheel ends at (0, 20, 330) within 0.1.
        Assert.Equal(1f, anim.GetFloat("right"));
        Assert.Equal(330f, a.targetTransform.localEulerAngles.z, 1);
        Assert.True((wheel.transform.localEulerAngles - new Vector3(0, 20, 330)).magnitude < 0.1f);
        // Turning input off hides the rider and switches the animator off again.
        car.inputEnabled = false;
        Run();
        Assert.False(a.playerMesh.enabled || anim.enabled);
        NoScriptErrors();
    }

    /// <summary>
    /// Each case tips one axis and gives the range that angle must reach after two seconds. A tip
    /// of 100 on z returns to 40–45, and 70 on x also returns to 40–45. A tip of 260 rises to
    /// 315–320, which is 40–45 from upright on the other side, so each turns by the shorter way. A
    /// tip of 30 must stay at 30. The 0.01 margin absorbs float error.
    /// </summary>
    [Theory]
    [InlineData(0f, 100f, 40f, 45f)]
    [InlineData(0f, 260f, 315f, 320f)]
    [InlineData(70f, 0f, 40f, 45f)]
    [InlineData(0f, 30f, 30f, 30f)]
    public void V13_Bike_TippedBikeRightsItselfTheShortWay(float x, float z, float min, float max)
    {
        Transform bike = Add<BikeSelfRighting>(Make("Bike")).transform;
        bike.eulerAngles = new Vector3(x, 0, z);
        Run(2f);
        Assert.InRange(x > 0 ? bike.eulerAngles.x : bike.eulerAngles.z, min - 0.01f, max + 0.01f);
    }
}
