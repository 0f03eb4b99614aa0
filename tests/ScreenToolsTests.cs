/*
 * Checks the map and minimap, map zoom and the side window, camera letterboxing, the clothing and
 * alpha-split sprite materials, culture-aware numbers, the level-building tools and small scene
 * utilities. Each test builds objects with TestBase and the At helper, runs simulated frames and
 * asserts positions, components or counters. Several setups create a GameObject inactive,
 * configure its component, and only then activate it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenToolsTests : TestBase
{
    /// <summary>
    /// Creates an object with the given components at a world position and returns the component of
    /// type T.
    /// </summary>
    static T At<T>(string name, Vector3 pos, params Type[] components)
    {
        GameObject go = Make(name, components);
        go.transform.position = pos;
        return go.GetComponent<T>();
    }

    [Fact]
    public void U1_MapAndMinimap_FollowWidenPinAndMissionIcons()
    {
        Make("Missions", typeof(MissionManager));
        Transform car = Make("Car").transform;
        Map map = Add<Map>(Make("Map"));
        Camera cam = Child(map.gameObject, "Camera", typeof(Camera)).GetComponent<Camera>();
        cam.orthographic = true;
        cam.transform.localEulerAngles = new Vector3(90, 0, 0);
        map.target = car;
        map.mapIconSprites.Add(Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero));
        MapIcon shop = At<MapIcon>("Shop", new Vector3(0, 0, 22), typeof(MapIcon)), far = At<MapIcon>("Far", new Vector3(1e5f, 0, 5), typeof(MapIcon));
        shop.tag = "PersistentIcon";
        shop.color = Color.red;
        map.icons.AddRange(new[] { shop, far });
        Minimap mini = Add<Minimap>(Make("Minimap"));
        mini.map = map;
        mini.iconParent = Make("Icons");
        mini.iconPrefab = Engine.MakePrefab(Make("Icon", typeof(Image), typeof(MinimapIcon)));
        mini.minimapResolution = new Vector2(200, 200);
        Run(0.1f);
        // These values fit a scale of 100/110 (half the 200px resolution over the orthographic
        // size): the shop at z 22 gives 22*100/110 = 20. The far icon, at x 1e5, is expected to be
        // held at the edge, 100.
        Assert.Equal(110, cam.orthographicSize, 3);
        Assert.Equal(20, mini.iconScripts[0].transform.localPosition.y, 3);
        Assert.Equal(Color.red, mini.iconScripts[0].GetComponent<Image>().color);
        Assert.Equal(100, mini.iconScripts[1].transform.localPosition.x, 3);
        // After 20 one-unit steps the camera keeps the car's x exactly and widens past size 150.
        for (int i = 0; i < 20; i++) { car.position += Vector3.right; Run(); }
        Assert.Equal(car.position.x, cam.transform.position.x);
        Assert.True(cam.orthographicSize > 150);

        MissionManager.instance.IsCurrentlyOnAMission = true;
        MapIcon goal = At<MapIcon>("Goal", Vector3.zero, typeof(MapIcon));
        goal.missionIcon = true;
        map.icons.Add(goal);
        mini.CreateIcons(false);
        // During a mission only the PersistentIcon-tagged shop (0) and the mission goal (2) keep
        // icons; the untagged far icon (1) is left out.
        Assert.Equal(new[] { 0, 2 }, mini.mapIconsIndex);
        // The mission icon starts hidden and is expected to show after 0.12s.
        Assert.False(mini.mapIcons[1].activeSelf);
        Run(0.12f);
        Assert.True(mini.mapIcons[1].activeSelf);
        mini.CreateIcons(false);
        MissionManager.instance.IsCurrentlyOnAMission = false;
        // Once the mission is over, the goal is removed from map.icons and both original icons
        // come back.
        mini.CreateIcons();
        Assert.Equal(new[] { shop, far }, map.icons);
        Assert.Equal(new[] { 0, 1 }, mini.mapIconsIndex);
        NoScriptErrors();
    }

    [Fact]
    public void U2_MapZoomAndSideWindow_ScaleDragAndAutoOpenClose()
    {
        MapZoom zoom = Add<MapZoom>(Make("MapImage", typeof(RectTransform)));
        zoom.MyRect = (RectTransform)zoom.transform;
        zoom.MyRect.localScale = new Vector3(0.5f, 0.5f, 1);
        zoom.Zoom(0);
        // One Zoom(0) step from 0.5 gives 0.51. Repeated steps are expected to stop at 0.25 when
        // zooming out and at 1 when zooming in.
        Assert.Equal(0.51f, zoom.MyRect.localScale.x, 4);
        zoom.Zoom(1);
        Assert.True(zoom.MyRect.localScale.x < 0.51f);
        for (int i = 0; i < 300; i++) zoom.Zoom(1);
        Assert.Equal(0.25f, zoom.MyRect.localScale.x, 3);
        for (int i = 0; i < 300; i++) zoom.Zoom(0);
        Assert.Equal(1f, zoom.MyRect.localScale.x, 3);

        MapSideWindow side = Add<MapSideWindow>(Make("Side"));
        side.myParent = (RectTransform)Make("Panel", typeof(RectTransform)).transform;
        side.min = -300; side.max = 0; side.moveSpeed = 1000;
        side.startDrag();
        // A touch with a -50 delta moves the panel by exactly -50.
        Input.SetTouches(new Touch { position = new Vector2(500, 0), deltaPosition = new Vector2(-50, 0) });
        side.Dragging();
        Assert.Equal(-50, side.myParent.anchoredPosition.x);
        side.endDrag();
        // After this leftward drag, release is expected to settle at min (-300).
        Assert.Equal(-300, side.myParent.anchoredPosition.x);
        side.AutoOpen();
        // At moveSpeed 1000 the 300-unit move takes 0.3s, so 0.4s is enough to reach 0.
        Run(0.4f);
        Assert.Equal(0, side.myParent.anchoredPosition.x);
        side.AutoClose();
        Run(0.4f);
        Assert.Equal(-300, side.myParent.anchoredPosition.x);
        side.AutoOpen();
        Run(0.1f);
        // Closing after a partial 0.1s open must still end at the closed position.
        side.AutoClose();
        Run(0.4f);
        Assert.Equal(-300, side.myParent.anchoredPosition.x);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(1024, 768, 0, 0.125f, 1, 0.75f)]
    [InlineData(2000, 1000, 0.0556f, 0, 0.8889f, 1)]
    public void U10_CameraSetup_BarsAndQuarterSizeBackgroundTexture(int w, int h, float x, float y, float width, float height)
    {
        Screen.SetResolution(w, h, true);
        Camera cam = Add<CameraAspect>(Make("Cam", typeof(Camera))).GetComponent<Camera>();
        cam.GetComponent<CameraAspect>().aspectRatio = new Vector2(16, 9);
        Run();
        Rect r = cam.rect;
        Assert.Equal(new[] { x, y, width, height }, new[] { r.x, r.y, r.width, r.height }, (a, b) => Mathf.Abs(a - b) < 1e-3f);

        GameObject bg = Make("Background", typeof(Camera));
        // The camera stays inactive until RenderTexCanvasImage is set. Activating it is expected
        // to create a render texture at a quarter of the screen size, such as 256x192 for
        // 1024x768, that the camera and the RawImage share.
        bg.SetActive(false);
        RawImage raw = Make("Canvas", typeof(RawImage)).GetComponent<RawImage>();
        Add<CreateBackgroundRenderTexture>(bg).RenderTexCanvasImage = raw;
        bg.SetActive(true);
        Assert.Same(raw.texture, bg.GetComponent<Camera>().targetTexture);
        Assert.Equal(new[] { w / 4, h / 4 }, new[] { raw.texture.width, raw.texture.height });
        NoScriptErrors();
    }

    [Fact]
    public void U11_LooksAndNumbers_ClothesAlphaSpriteAndCulture()
    {
        // Index 1 should select clothes[1] as the body's main texture.
        PlayerPrefs.SetInt("currentClothes", 1);
        Texture[] clothes = { new Texture2D(4, 4), new Texture2D(4, 4) };
        MeshRenderer body = Make("Body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        body.sharedMaterial = new Material(Shader.Find("Standard"));
        PlayerClothes wear = Add<PlayerClothes>(Make("Player"));
        wear.clothes = clothes;
        wear.playerRenderer = body;

        Image img = Make("Logo", typeof(Image)).GetComponent<Image>();
        Texture2D alpha = new Texture2D(4, 4);
        img.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        img.sprite.associatedAlphaSplitTexture = alpha;
        img.material = new Material(Shader.Find("UI/AlphaSplit")) { color = Color.black };
        Add<AlphaSpriteUI>(img.gameObject);
        Run();
        Assert.Same(clothes[1], body.material.GetTexture("_MainTex"));
        Assert.Same(img.sprite.texture, img.material.GetTexture("_MainTex"));
        Assert.Same(alpha, img.material.GetTexture("_AlphaTex"));
        // AlphaSpriteUI is expected to bind the sprite and alpha textures and reset the black tint
        // to white.
        Assert.Equal(Color.white, img.material.color);

        CultureInfo old = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Add<NumberFormatting>(Make("Numbers"));
            // de-DE groups thousands with "." and separates decimals with ",", so 1420 starts with
            // "1.420,". The culture is restored in finally so other tests are unaffected.
            Assert.StartsWith("1.420,", NumberFormatting.Instance.GetLocalFormattedNumber(1420));
        }
        finally { CultureInfo.CurrentCulture = old; }
        NoScriptErrors();
    }

    /// <summary>
    /// Builds master/road/EndNodes/name, reusing the road and EndNodes children if they already
    /// exist, so two nodes on one road share one parent.
    /// </summary>
    static Node EndNode(Transform master, string road, string name, Vector3 pos)
    {
        Transform r = master.Find(road) ?? Child(master.gameObject, road).transform;
        Transform ends = r.Find("EndNodes") ?? Child(r.gameObject, "EndNodes").transform;
        Node n = Child(ends.gameObject, name, typeof(Node)).GetComponent<Node>();
        n.transform.position = pos;
        return n;
    }

    [Fact]
    public void U12_LevelTools_GenerateConnectRoadsCollidersAndCombine()
    {
        GameObject genGo = new GameObject("Generator");
        genGo.SetActive(false);
        ObjectGenerator gen = Add<ObjectGenerator>(genGo);
        GameObject tree = Engine.MakePrefab(Make("Tree"));
        gen.tagPrefabs.Add(new ObjectGenerator.TagPrefab { tag = "TreeSpot", isPrimaryObject = true, prefabs = { tree } });
        gen.tagPrefabs.Add(new ObjectGenerator.TagPrefab { tag = "LampSpot", prefabs = { tree } });
        MeshRenderer[] spots = new MeshRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            spots[i] = At<MeshRenderer>("Spot", new Vector3(i * 5, 0, 0), typeof(MeshRenderer));
            spots[i].gameObject.tag = i < 2 ? "TreeSpot" : "LampSpot";
        }
        gen.Generate(true);
        // A second Generate must not duplicate objects. Only the two primary TreeSpot spots get
        // trees and have their renderers disabled; the LampSpot at x 10 gets nothing and stays
        // enabled.
        gen.Generate(true);
        Vector3[] made = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Tree(Clone)").Select(t => t.position).ToArray();
        Assert.Equal(new[] { Vector3.zero, new Vector3(5, 0, 0) }, made.OrderBy(p => p.x));
        Assert.False(spots[0].enabled || spots[1].enabled);
        Assert.True(spots[2].enabled);

        Transform master = Make("TrafficNodeMaster").transform;
        Node a1 = EndNode(master, "Road1", "A1", Vector3.zero), a2 = EndNode(master, "Road1", "A2", new Vector3(100, 0, 0));
        Node b1 = EndNode(master, "Road2", "B1", new Vector3(0, 0, 10)), b2 = EndNode(master, "Road2", "B2", new Vector3(100, 0, 12));
        gen.ConnectRoads();
        // Each end node is linked only to the nearest end node of the other road: A1 (0,0,0) to B1
        // (0,0,10), A2 (100,0,0) to B2 (100,0,12), and back.
        Assert.Equal(new[] { b1, b2, a1, a2 }, new[] { a1, a2, b1, b2 }.Select(n => n.NodeConnections.Single()));

        GameObject building = new GameObject("Building");
        building.SetActive(false);
        GarreroAddColliders adder = Add<GarreroAddColliders>(building);
        foreach (string n in new[] { "Collider_Box", "Collider_Mesh", "Collider_Cap", "Window" })
            Child(building, n, typeof(MeshFilter), typeof(MeshRenderer));
        adder.GenerateColliders();
        building.SetActive(true);
        Run();
        // Unity's overloaded bool is used: the building survives while the adder component has
        // been destroyed after generating.
        Assert.True(building && !adder);
        // The collider type follows the child name's suffix, and Window gets none; every child
        // loses its MeshRenderer.
        Type[] kinds = { typeof(BoxCollider), typeof(MeshCollider), typeof(CapsuleCollider), null };
        for (int i = 0; i < 4; i++)
        {
            Transform c = building.transform.GetChild(i);
            Assert.Equal(kinds[i], c.GetComponent<Collider>()?.GetType());
            Assert.Null(c.GetComponent<MeshRenderer>());
        }

        GameObject block = Make("Block");
        block.transform.position = new Vector3(10, 0, 0);
        Material m1 = new Material(Shader.Find("A")), m2 = new Material(Shader.Find("B"));
        Mesh tri = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
        Vector3[] at = { Vector3.right, new Vector3(0, 0, 2), Vector3.zero };
        for (int i = 0; i < 3; i++)
        {
            GameObject part = Child(block, "Part", typeof(MeshFilter), typeof(MeshRenderer));
            part.transform.localPosition = at[i];
            part.GetComponent<MeshFilter>().sharedMesh = tri;
            part.GetComponent<MeshRenderer>().sharedMaterial = i < 2 ? m1 : m2;
        }
        Add<CombineMeshes>(block);
        Run();
        MeshRenderer[] combined = block.GetComponentsInChildren<MeshRenderer>();
        // Three parts with two shared materials are expected to merge into one renderer per
        // material, in order m1, m2.
        Assert.Equal(new[] { m1, m2 }, combined.Select(r => r.sharedMaterial));
        Vector3[] v = combined[0].GetComponent<MeshFilter>().sharedMesh.vertices;
        // The m1 mesh holds two triangles (6 vertices), offset by the parts' local positions
        // (1,0,0) and (0,0,2). They stay relative to the block, not to its world x of 10.
        Assert.Equal(6, v.Length);
        Assert.Contains(new Vector3(1, 0, 0), v);
        Assert.Contains(new Vector3(0, 0, 2), v);
        NoScriptErrors();
    }

    [Fact]
    public void U13_SceneUtilities_MoveKeepDistanceSpawnTriggerAndLog()
    {
        Add<MoveAfterSeconds>(Make("Door")).Seconds = 0.5f;
        Transform parent = Make("Parent").transform;
        MaintainDistance keep = At<MaintainDistance>("Follower", new Vector3(10, 0, 0), typeof(MaintainDistance));
        keep.parentTransform = parent;
        keep.distanceThreshold = 4;
        ParticleSpawner spawner = At<ParticleSpawner>("Hydrant", new Vector3(3, 0, 0), typeof(ParticleSpawner));
        spawner.Particles = Engine.MakePrefab(Make("Water", typeof(ParticleSystem)));
        spawner.Spawn();
        spawner.Spawn();
        GenericTriggerEvent gate = At<GenericTriggerEvent>("Gate", new Vector3(0, 0, 50), typeof(BoxCollider), typeof(GenericTriggerEvent));
        gate.GetComponent<BoxCollider>().isTrigger = true;
        int fired = 0;
        gate.OnTrigger.AddListener(() => fired++);
        BoxCollider walker = At<BoxCollider>("Walker", new Vector3(0, 0, 50), typeof(BoxCollider));
        walker.gameObject.tag = "Player";
        Make("Ground", typeof(BoxCollider)).transform.localScale = new Vector3(10, 1, 10);
        At<Rigidbody>("Ball", new Vector3(0, 1.2f, 0), typeof(SphereCollider), typeof(Rigidbody), typeof(debugcollision));

        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured to check debugcollision's message, and the original writer is
        // restored in finally.
        Console.SetOut(log);
        try { Run(0.44f); }
        finally { Console.SetOut(console); }
        Assert.Contains("Ground", log.ToString());
        // A Player-tagged collider already inside the gate does not fire the event.
        Assert.Equal(0, fired);
        // Re-entering as "Car" after moving out fires it exactly once.
        walker.gameObject.tag = "Car";
        walker.transform.position = new Vector3(0, 0, 60);
        Run();
        walker.transform.position = new Vector3(0, 0, 50);
        Run();
        Assert.Equal(1, fired);

        // The follower, which starts 10 units from the parent with threshold 4, is expected to end
        // at x 2.5.
        Assert.Equal(2.5f, keep.transform.position.x, 4);
        Transform door = GameObject.Find("Door").transform;
        Assert.Equal(0, door.position.y);
        // 0.44s plus 0.06s reaches the 0.5s delay, when the door drops to -500 and then stays
        // there.
        Run(0.06f);
        Assert.Equal(-500, door.position.y);
        Run(1);
        Assert.Equal(-500, door.position.y);
        ParticleSystem[] water = UnityEngine.Object.FindObjectsOfType<ParticleSystem>();
        // Two Spawn calls leave a single water particle system at the hydrant's position.
        Assert.Equal(new Vector3(3, 0, 0), water.Single().transform.position);
        NoScriptErrors();
    }
}
