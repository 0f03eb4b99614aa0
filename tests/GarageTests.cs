/*
 * Tests for the garage vehicle panel, the weapon panel and the ammo refill button. Each builder
 * saves starting money and gold, creates named UI objects and fills the panel's arrays. The
 * builder keeps the panel's root inactive until the fields are set, then activates it and runs a
 * frame. The tests drive purchases through the panels' public methods. They check the money, gold
 * and ownership keys in PlayerPrefs, the rewarded-video count and the visible buttons. Where they
 * reload the scene and rebuild the panel, they check that the saved choices come back.
 */
using System.Collections.Generic;
using System.Linq;
using AdNetworks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests : TestBase
{
    /// <summary>
    /// UI objects are keyed by their exact names. Each has a child "Text" that Price reads.
    /// </summary>
    readonly Dictionary<string, GameObject> ui = new Dictionary<string, GameObject>();
    GarageVehiclePanel g;
    Material[][] paints, rimMats;

    static int Money { get { return PlayerPrefs.GetInt(PlayerManager.MoneyKey); } }
    static int Gold { get { return PlayerPrefs.GetInt(PlayerManager.GoldKey); } }
    string Price(string button) { return ui[button].transform.GetChild(0).GetComponent<Text>().text; }
    /// <summary>
    /// Goes from the car to its "WheelFL" child, then to the rim instance placed under that wheel.
    /// </summary>
    Transform Rim(int car) { return g.vehicles[car].transform.GetChild(0).GetChild(0); }

    void Ui(params string[] names)
    {
        foreach (string n in names) { ui[n] = Make(n, typeof(Text)); Child(ui[n], "Text", typeof(Text)); }
    }

    /// <summary>
    /// Children are created in the order given, so GetChild(1) returns the second name listed, for
    /// example "LockedWeapon".
    /// </summary>
    static GameObject[] Items(int count, params string[] children)
    {
        return Enumerable.Range(0, count).Select(i => { GameObject b = Make("Item" + i); foreach (string c in children) Child(b, c); return b; }).ToArray();
    }

    static T[] Comps<T>(int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Make("C" + i, typeof(T)).GetComponent<T>()).ToArray();
    }

    /// <summary>
    /// Every material is a new instance, so Assert.Same can tell which slot a renderer is using.
    /// </summary>
    static Material[][] Mats(int sets, int count)
    {
        return Enumerable.Range(0, sets).Select(s => Enumerable.Range(0, count).Select(i => new Material(Shader.Find("Car"))).ToArray()).ToArray();
    }

    /// <summary>
    /// The balances are saved before the managers are created.
    /// </summary>
    static void Managers(int money, int gold)
    {
        PlayerPrefs.SetInt(PlayerManager.MoneyKey, money);
        PlayerPrefs.SetInt(PlayerManager.GoldKey, gold);
        Make("Managers", typeof(GarageManager), typeof(AudioSource), typeof(SoundManager), typeof(AnalyticsHandler), typeof(AdsMaster));
    }

    void Garage(int money, int gold)
    {
        Managers(money, gold);
        Ui("CarNameText", "ButtonPurchaseCar", "ButtonPurchaseCarGold", "ButtonPurchaseUpgrades", "ButtonPurchaseUpgradesGold");
        foreach (string s in new[] { "Paint", "Rims", "RimPaint" })
            Ui("ButtonPurchase" + s, "ButtonPurchase" + s + "Gold", "ButtonPurchase" + s + "Free");
        GameObject root = Make("Garage");
        root.SetActive(false);
        g = Add<GarageVehiclePanel>(root);
        g.carParent = Make("Cars");
        // The four canvases, in order, are vehicle, paint, rims and rim paint. SetCanvas(0) to
        // SetCanvas(3) select them.
        GameObject[] canvases = Items(4);
        g.vehicleCanvas = canvases[0]; g.paintCanvas = canvases[1]; g.rimCanvas = canvases[2]; g.rimPaintCanvas = canvases[3];
        g.vehicles = Comps<MeshRenderer>(2).Select(r => r.gameObject).ToArray();
        foreach (GameObject car in g.vehicles) { car.transform.SetParent(g.carParent.transform); Child(car, "WheelFL"); }
        g.vehicleButtons = Items(2, "SelectedCar", "PurchasedCar");
        g.vehicleNames = new[] { "Sedan", "Truck" };
        g.vehicleStats = new[] { new Vector4(.5f, .5f, .5f, .5f), new Vector4(.3f, .2f, .4f, .6f) };
        g.vehicleStatBar = Comps<Image>(4);
        g.vehicleStatIncreaseBar = Comps<Image>(4);
        g.ownedCars = new bool[2];
        // Two cars by four paints. The first test shows car 0 starting on paint 3.
        paints = Mats(2, 4);
        g.vehicleMaterials = paints.Select(m => new MaterialArray2D { materialArray = m }).ToArray();
        g.paintButtons = Items(4, "SelectedItem", "PurchasedItem");
        g.vehiclePaint = new int[2];
        g.rimButtons = Items(2, "SelectedItem", "PurchasedItem");
        g.vehicleRims = new int[2];
        g.rims = Comps<MeshRenderer>(2).Select(r => Engine.MakePrefab(r.gameObject)).ToArray();
        // The second car's wheels are scaled to 0.5, which the rim test reads from the rim's local
        // scale.
        g.wheelScale = new[] { 1f, .5f };
        rimMats = Mats(2, 2);
        g.rimMaterials = rimMats.Select(m => new CarCustomization.MaterialArray2D { materialArray = m }).ToArray();
        g.rimPaintButtons = Items(2, "SelectedItem", "PurchasedItem");
        g.vehicleRimPaint = new int[2];
        ScrollRect[] scrolls = Comps<ScrollRect>(4);
        g.vehicleScrollSelect = scrolls[0]; g.paintScrollSelect = scrolls[1]; g.rimScrollSelect = scrolls[2]; g.rimPaintScrollSelect = scrolls[3];
        g.vehiclePanelButtons = Comps<Image>(4).Select(i => i.gameObject).ToArray();
        // Each price is (cash, gold). Car 0 is free, and car 1 costs 500 cash or 5 gold, as the
        // price buttons show.
        g.vehiclePrices = new[] { Vector2.zero, new Vector2(500, 5) };
        g.paintPrices = Enumerable.Repeat(new Vector2(150, 2), 4).ToArray();
        g.rimPrices = Enumerable.Repeat(new Vector2(200, 3), 2).ToArray();
        g.rimPaintPrices = Enumerable.Repeat(new Vector2(50, 1), 2).ToArray();
        // Each upgrade step costs 50 cash or 1 gold, so two steps show "100".
        g.upgradePrices = Enumerable.Repeat(new Vector2(50, 1), 4).ToArray();
        root.SetActive(true);
        Run();
    }

    [Fact]
    public void U3_GarageVehicles_BuyPaintRimsUpgradeAndReload()
    {
        // Cash runs 1000, then 500 after the truck, then 350 after the paint. It stays 350 after
        // the free rims and falls to 250 after the upgrades. Gold falls from 10 to 9 for the rim
        // paint.
        Garage(1000, 10);
        Assert.True(g.vehicles[0].activeSelf);
        Assert.Same(paints[0][3], g.vehicles[0].GetComponent<Renderer>().sharedMaterial);
        g.OnSelect(1);
        Assert.Equal("Truck", ui["CarNameText"].GetComponent<Text>().text);
        Assert.Equal(new[] { "500", "5" }, new[] { Price("ButtonPurchaseCar"), Price("ButtonPurchaseCarGold") });
        g.SetPurchasedVehicles(true);
        Assert.Equal(500, Money);
        Assert.True(PlayerPrefsHelper.GetBool("ownedCars1"));
        Assert.Equal(1, PlayerPrefs.GetInt("currentVehicle"));
        g.SetCanvas(1);
        Assert.True(g.paintCanvas.activeSelf);
        g.OnSelectPaint(2);
        Assert.Same(paints[1][2], g.vehicles[1].GetComponent<Renderer>().sharedMaterial);
        Assert.Equal("150", Price("ButtonPurchasePaint"));
        g.PurchasePaint();
        Assert.Equal(350, Money);
        Assert.True(PlayerPrefsHelper.GetBool("vehiclePaint1-2"));
        g.SetCanvas(2);
        g.OnSelectRim(1);
        Assert.True(ui["ButtonPurchaseRimsFree"].activeSelf);
        g.UnlockRimsFree();
        // The free rims cost one rewarded video and no cash.
        Assert.Equal(new[] { 1, 1, 350 }, new[] { AdNetwork.RewardedVideosShown, PlayerPrefs.GetInt("vehicleRims1"), Money });
        g.SetCanvas(3);
        g.OnSelectRimPaint(1);
        g.PurchaseRimPaint(true);
        Run();
        Assert.Equal(9, Gold);
        Assert.Equal("C1(Clone)", Rim(1).name);
        Assert.Equal(.5f, Rim(1).localScale.x, 3);
        Assert.Same(rimMats[1][1], Rim(1).GetComponent<Renderer>().sharedMaterial);
        g.SetCanvas(0);
        g.IncreaseStat(0);
        g.IncreaseStat(0);
        Assert.Equal("100", Price("ButtonPurchaseUpgrades"));
        g.ApplyUpgrades();
        Assert.Equal(250, Money);
        // Two steps take the truck's first stat from 0.3 to 0.5.
        Assert.Equal(.5f, PlayerPrefs.GetFloat("vehicleStatsX1"), 3);
        g.SetScrollVelocity(1000);
        // A velocity of 1000 nudges the normalized position to -0.01 and keeps the velocity at
        // 1000.
        Assert.Equal(-.01f, g.vehicleScrollSelect.horizontalNormalizedPosition, 4);
        Assert.Equal(1000, g.vehicleScrollSelect.velocity.x);

        // The panel is deactivated before the reload. Rebuilding with the balances left over
        // checks that the saved car, paint, rims and stats are restored.
        g.gameObject.SetActive(false);
        SceneManager.LoadScene("Chicago");
        Garage(250, 9);
        Assert.True(g.vehicles[1].activeSelf && !g.vehicles[0].activeSelf);
        Assert.Same(paints[1][2], g.vehicles[1].GetComponent<Renderer>().sharedMaterial);
        Assert.Same(rimMats[1][1], Rim(1).GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(.5f, g.vehicleStatBar[0].fillAmount, 3);
        NoScriptErrors();
    }

    [Fact]
    public void U3_GarageVehicles_NoMoneyUnownedCarAndSpentFreeVideoBuyNothing()
    {
        // Neither 100 cash nor 1 gold covers the truck's 500 or 5.
        Garage(100, 1);
        g.OnSelect(1);
        g.SetPurchasedVehicles(true);
        g.SetPurchasedVehiclesGold();
        g.IncreaseStat(0);
        Assert.False(PlayerPrefs.HasKey("ownedCars1"));
        Assert.Equal(0, PlayerPrefs.GetInt("currentVehicle"));
        Assert.False(ui["ButtonPurchaseUpgrades"].activeSelf);
        // While an unowned car is selected, every other tab is refused and the vehicle canvas
        // stays active.
        for (int tab = 1; tab < 4; tab++) { g.SetCanvas(tab); Assert.True(g.vehicleCanvas.activeSelf); }

        g.OnSelect(0);
        g.IncreaseStat(1);
        g.IncreaseStat(1);
        // The paid upgrade is refused, so no stat key is saved.
        g.ApplyUpgrades(true);
        Assert.False(PlayerPrefs.HasKey("vehicleStatsX0"));
        g.SetCanvas(1);
        g.OnSelectPaint(1);
        // Paint costs 150 cash or 2 gold, so neither the cash buy nor the gold buy goes through.
        g.PurchasePaint();
        g.PurchasePaint(true);
        Assert.False(PlayerPrefsHelper.GetBool("vehiclePaint0-1"));
        // The free unlock saves paint 1 as car 0's current paint.
        g.UnlockPaintFree();
        Assert.Equal(1, PlayerPrefs.GetInt("vehiclePaint0"));
        g.OnSelectPaint(2);
        g.PurchasePaint();
        Assert.False(PlayerPrefsHelper.GetBool("vehiclePaint0-2"));
        // After all these refusals the balances are unchanged.
        Assert.Equal(new[] { 100, 1 }, new[] { Money, Gold });
        NoScriptErrors();
    }

    GarageWeaponPanel Weapons(int money, int gold)
    {
        Managers(money, gold);
        Ui("WeaponNameText", "ButtonPurchaseWeapon", "ButtonPurchaseWeaponGold", "TextWeaponLocked");
        GameObject root = Make("Weapons");
        root.SetActive(false);
        GarageWeaponPanel w = Add<GarageWeaponPanel>(root);
        w.weaponParent = Make("Guns");
        w.weaponCanvas = Make("Canvas");
        w.weapons = Items(3);
        w.weaponLocked = new[] { false, true, true };
        // Buttons hold, in order, the purchased, locked and selected markers, so GetChild(1) is
        // the locked marker.
        w.weaponButtons = Items(3, "PurchasedWeapon", "LockedWeapon", "SelectedWeapon");
        w.weaponNames = new[] { "Pistol", "Uzi", "Rifle" };
        w.weaponStats = new Vector3[3];
        w.weaponStatBar = Comps<Image>(3);
        w.ownedWeapons = new bool[3];
        // Each weapon costs 300 cash or 4 gold.
        w.weaponPrices = Enumerable.Repeat(new Vector2(300, 4), 3).ToArray();
        w.weaponScrollSelect = Comps<ScrollRect>(1)[0];
        root.SetActive(true);
        Run();
        return w;
    }

    [Fact]
    public void U4_GarageWeapons_BuyUnlocksNextAndScrollStaysInBounds()
    {
        GarageWeaponPanel w = Weapons(1000, 10);
        // The first weapon is owned and saved on load without a purchase.
        Assert.True(w.ownedWeapons[0] && PlayerPrefsHelper.GetBool("ownedWeapons0"));
        w.OnSelect(1);
        Assert.Equal("Uzi", ui["WeaponNameText"].GetComponent<Text>().text);
        Assert.Equal("300", Price("ButtonPurchaseWeapon"));
        w.SetPurchasedWeapons(true);
        Assert.Equal(700, Money);
        Assert.True(PlayerPrefsHelper.GetBool("ownedWeapons1"));
        Assert.False(ui["ButtonPurchaseWeapon"].activeSelf || ui["ButtonPurchaseWeaponGold"].activeSelf);
        // Buying the second weapon clears the third weapon's locked marker.
        Assert.False(w.weaponButtons[2].transform.GetChild(1).gameObject.activeSelf);
        w.OnSelect(2);
        Assert.Equal("4", Price("ButtonPurchaseWeaponGold"));
        w.SetPurchasedWeaponsGold();
        Assert.Equal(6, Gold);
        Assert.True(PlayerPrefsHelper.GetBool("ownedWeapons2"));
        Assert.False(ui["ButtonPurchaseWeapon"].activeSelf || ui["ButtonPurchaseWeaponGold"].activeSelf);

        WeaponSelectScroll scroll = Add<WeaponSelectScroll>(Make("Scroll"));
        scroll.scrollPanel = (RectTransform)Make("Panel", typeof(RectTransform)).transform;
        // Scrolling left from the start stays at 0. Five presses to the right end at -1000.
        scroll.ScrollLeft();
        Assert.Equal(0, scroll.scrollPanel.anchoredPosition.x);
        for (int i = 0; i < 5; i++) scroll.ScrollRight();
        Assert.Equal(-1000, scroll.scrollPanel.anchoredPosition.x);
        NoScriptErrors();
    }

    [Fact]
    public void U4_GarageWeapons_LockedOrUnaffordableBuysNothingAndSavedOwnershipUnlocksOnLoad()
    {
        GarageWeaponPanel w = Weapons(100, 1);
        w.OnSelect(2);
        // A locked weapon shows the locked text and no buy buttons.
        Assert.True(ui["TextWeaponLocked"].activeSelf);
        Assert.False(ui["ButtonPurchaseWeapon"].activeSelf || ui["ButtonPurchaseWeaponGold"].activeSelf);
        w.OnSelect(1);
        w.SetPurchasedWeapons(true);
        w.SetPurchasedWeaponsGold();
        Assert.False(PlayerPrefs.HasKey("ownedWeapons1"));
        // A failed purchase leaves the next weapon locked.
        Assert.True(w.weaponLocked[2]);
        Assert.Equal(new[] { 100, 1 }, new[] { Money, Gold });

        SceneManager.LoadScene("Chicago");
        // The ownership key is saved before the rebuild, so loading it alone unlocks the rifle.
        PlayerPrefsHelper.SetBool("ownedWeapons1", true);
        w = Weapons(100, 1);
        Assert.False(w.weaponLocked[2] || w.weaponButtons[2].transform.GetChild(1).gameObject.activeSelf);
        NoScriptErrors();
    }

    AmmoRewardVideo Ammo(int money)
    {
        Managers(money, 0);
        // The button, the tween and the refill script share one object.
        AmmoRewardVideo a = Make("Refill", typeof(Button), typeof(DOTweenAnimation), typeof(AmmoRewardVideo)).GetComponent<AmmoRewardVideo>();
        a.rewardPanel = Make("Panel");
        Run();
        return a;
    }

    [Fact]
    public void U5_AmmoRefill_CashRefillsSlotsAndArmourVideoRefillsAmmo()
    {
        // Slot 0 holds 5 of 30, and slot 1 has a maximum of 60 but no current ammo key.
        PlayerPrefs.SetInt("playerAmmo0", 5);
        PlayerPrefs.SetInt("playerAmmoMax0", 30);
        PlayerPrefs.SetInt("playerAmmoMax1", 60);
        PlayerPrefs.SetInt("playerArmourUpgrade", 2);
        AmmoRewardVideo a = Ammo(200);
        Assert.True(a.GetComponent<Button>().interactable);
        a.ShowBulletPurchasePanel();
        // The cash refill costs 150, taking 200 down to 50. It fills slot 0 to its maximum, leaves
        // slot 1's key absent and saves armour of 400 with upgrade level 2.
        a.RefillAmmoCash();
        Assert.Equal(50, Money);
        Assert.Equal(30, PlayerPrefs.GetInt("playerAmmo0"));
        Assert.False(PlayerPrefs.HasKey("playerAmmo1"));
        Assert.Equal(400f, PlayerPrefs.GetFloat("playerArmour"));
        // Once full, the button is disabled, the panel closes and the tween stops.
        Assert.False(a.GetComponent<Button>().interactable || a.rewardPanel.activeSelf || a.GetComponent<DOTweenAnimation>().isPlaying);

        PlayerPrefs.SetInt("playerAmmo0", 1);
        // The video refill fills the slot again for one rewarded video and no cash.
        a.RefillAmmoVideo();
        Assert.Equal(30, PlayerPrefs.GetInt("playerAmmo0"));
        Assert.Equal(1, AdNetwork.RewardedVideosShown);
        NoScriptErrors();
    }

    [Fact]
    public void U5_AmmoRefill_FullAmmoDisablesButtonAndShortCashRefillsNothing()
    {
        PlayerPrefs.SetInt("playerAmmo0", 30);
        PlayerPrefs.SetInt("playerAmmoMax0", 30);
        // 149 is one short of the 150 the cash refill cost above, and full ammo disables the
        // button from the start.
        AmmoRewardVideo a = Ammo(149);
        Assert.False(a.GetComponent<Button>().interactable || a.GetComponent<DOTweenAnimation>().isPlaying);
        PlayerPrefs.SetInt("playerAmmo0", 3);
        // With ammo at 3 and only 149 cash, the refill changes neither the ammo, the cash nor the
        // armour.
        a.RefillAmmoCash();
        Assert.Equal(3, PlayerPrefs.GetInt("playerAmmo0"));
        Assert.Equal(149, Money);
        Assert.False(PlayerPrefs.HasKey("playerArmour"));
        NoScriptErrors();
    }
}
