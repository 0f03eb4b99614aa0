/*
 * Runs a garage screen where the player browses vehicles, buys them, customizes paint, rims and
 * rim paint, and buys stat upgrades, saving all choices in PlayerPrefs under keys built from
 * vehicle and item indexes. Start finds the purchase buttons by name, loads saved state over the
 * inspector defaults, then previews the saved vehicle. UI buttons call the OnSelect methods, which
 * preview an item and equip it at once if it is already owned. If it is not owned, they reveal
 * price buttons, and the Purchase methods buy whatever the matching selected index holds.
 * currentVehicle and the selected indexes are shared by all methods, so a purchase acts on the
 * last previewed item. The free variants route through a rewarded-ad callback that sets a flag,
 * which the purchase reads and then clears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.Common;
using WelbeVel.Rateme;

/// <summary>
/// Per-vehicle arrays are indexed by the same vehicle number in shared loops: OnSelect and
/// SetPurchasedVehicles walk vehicles.Length and index vehicleButtons and ownedCars with it, so
/// those need at least as many entries as vehicles.
/// </summary>
public class GarageVehiclePanel : MonoBehaviour {

	/// <summary>
	/// Shown while the panel is enabled and hidden again when it is disabled.
	/// </summary>
	public GameObject carParent;
	public GameObject vehicleCanvas, paintCanvas, rimCanvas, rimPaintCanvas;
	// Vehicle
	public GameObject[] vehicles, vehicleButtons;
	/// <summary>
	/// Looked up by object name in Start rather than assigned in the inspector.
	/// </summary>
	Text vehicleNameText;
	/// <summary>
	/// Shown in the name label by OnSelect and included in the vehicle purchase analytics text.
	/// </summary>
	public string[] vehicleNames;
	// Four stats, 0,1,2,3 ranging from 0 to 1
	public Vector4[] vehicleStats;
	/// <summary>
	/// vehicleStatBar shows the saved stat and vehicleStatIncreaseBar the pending upgrade preview;
	/// the difference between their fill amounts is what ApplyUpgrades charges for.
	/// </summary>
	public Image[] vehicleStatBar, vehicleStatIncreaseBar;
	/// <summary>
	/// Inspector values are overwritten in Start from the ownedCarsN keys, which default to false
	/// when they are missing.
	/// </summary>
	public bool[] ownedCars;
	// Paint
	public string shaderName1Color, shaderName2Color;
	/// <summary>
	/// Indexed as vehicleMaterials[vehicle].materialArray[paint]; the paint index is the same one
	/// used for paintButtons and paintPrices.
	/// </summary>
	public MaterialArray2D[] vehicleMaterials;
	public GameObject[] paintButtons;
	/// <summary>
	/// The equipped paint per vehicle, saved under vehiclePaintN; it is the value SetPurchasedPaint
	/// restores after any preview.
	/// </summary>
	public int[] vehiclePaint;
	/// <summary>
	/// The paint last previewed or equipped; PurchasePaint buys this index, so it must be set by
	/// OnSelectPaint first.
	/// </summary>
	int selectedPaint;
	/// <summary>
	/// Rows are vehicles and columns are paints; rebuilt in Start with size vehicles.Length by
	/// paintButtons.Length.
	/// </summary>
	public bool[,] ownedPaint;
	// Paint purchase
	GameObject paintPurchaseButton, paintPurchaseButtonGold, paintPurchaseButtonFree;
	/// <summary>
	/// Set only by the ad reward callback and cleared at the end of every PurchasePaint call,
	/// whether or not the purchase went through.
	/// </summary>
	bool freePaint;
	// Rim
	public GameObject[] rimButtons;
	public int[] vehicleRims;
	/// <summary>
	/// Also picks the rimMaterials row in ApplyRimPaint, so it has to match the rims currently on
	/// the wheels before rim paint is applied.
	/// </summary>
	int selectedRim;
	public bool[,] ownedRims;
	// Rim purchase
	GameObject rimPurchaseButton, rimPurchaseButtonGold, rimPurchaseButtonFree;
	/// <summary>
	/// Works like freePaint, but for PurchaseRims.
	/// </summary>
	bool freeRims;
	/// <summary>
	/// Prefabs instantiated under every transform whose name starts with "Wheel"; wheelScale holds
	/// one multiplier per vehicle for the clone's scale.
	/// </summary>
	public GameObject[] rims;
	public float[] wheelScale;
	// Rim paint
	public CarCustomization.MaterialArray2D[] rimMaterials;
	public GameObject[] rimPaintButtons;
	/// <summary>
	/// The equipped rim paint per vehicle, saved under vehicleRimPaintN.
	/// </summary>
	public int[] vehicleRimPaint;
	int selectedRimPaint;
	public bool[,] ownedRimPaint;
	// Rim paint purchase
	GameObject rimPaintPurchaseButton, rimPaintPurchaseButtonGold, rimPaintPurchaseButtonFree;
	/// <summary>
	/// Works like freePaint, but for PurchaseRimPaint.
	/// </summary>
	bool freeRimPaint;
	// ScrollRects
	public ScrollRect vehicleScrollSelect, paintScrollSelect, rimScrollSelect, rimPaintScrollSelect;
	// Vehicle purchase
	int currentVehicle;
	GameObject vehiclePurchaseButton, vehiclePurchaseButtonGold;
	// Car upgrades
	GameObject vehicleUpgradeButton, vehicleUpgradeButtonGold;
	// Panel buttons
	public Color buttonSelectedColor;
	/// <summary>
	/// Alpha given to the white tint of the tab buttons that are not selected in SetCanvas.
	/// </summary>
	public float buttonAlpha = 0.588f;
	/// <summary>
	/// The four tab buttons, matched to canvas indexes 0 to 3: vehicle, paint, rims, rim paint.
	/// </summary>
	public GameObject[] vehiclePanelButtons;
	/// <summary>
	/// In every price array x is the cash price and y the gold price, indexed by the vehicle,
	/// paint, rim or rim paint number.
	/// </summary>
	public Vector2[] vehiclePrices;
	public Vector2[] paintPrices;
	public Vector2[] rimPrices;
	public Vector2[] rimPaintPrices;
	/// <summary>
	/// Indexed by stat. Because the fill difference is multiplied by 10, each entry is the price of
	/// one 0.1 step of that stat's bar.
	/// </summary>
	public Vector2[] upgradePrices;
	// DailyRate
	public GameObject ratePanel;

	/// <summary>
	/// GameObject.Find only returns active objects, so every named button must be active in the
	/// scene when Start runs, before any of them is hidden here.
	/// </summary>
	void Start () {
		vehicleNameText = GameObject.Find("CarNameText").GetComponent<Text>();
		vehiclePurchaseButton = GameObject.Find("ButtonPurchaseCar");
		vehiclePurchaseButtonGold = GameObject.Find("ButtonPurchaseCarGold");
		vehicleUpgradeButton = GameObject.Find("ButtonPurchaseUpgrades");
		vehicleUpgradeButtonGold = GameObject.Find("ButtonPurchaseUpgradesGold");
		vehicleUpgradeButton.SetActive(false);

		paintPurchaseButton = GameObject.Find("ButtonPurchasePaint");
		paintPurchaseButtonGold = GameObject.Find("ButtonPurchasePaintGold");
		paintPurchaseButtonFree = GameObject.Find("ButtonPurchasePaintFree");

		rimPurchaseButton = GameObject.Find("ButtonPurchaseRims");
		rimPurchaseButtonGold = GameObject.Find("ButtonPurchaseRimsGold");
		rimPurchaseButtonFree = GameObject.Find("ButtonPurchaseRimsFree");

		rimPaintPurchaseButton = GameObject.Find("ButtonPurchaseRimPaint");
		rimPaintPurchaseButtonGold = GameObject.Find("ButtonPurchaseRimPaintGold");
		rimPaintPurchaseButtonFree = GameObject.Find("ButtonPurchaseRimPaintFree");

		// Start on the vehicle tab with the three customization canvases hidden.
		vehicleCanvas.SetActive(true);
		paintCanvas.SetActive(false);
		rimCanvas.SetActive(false);
		rimPaintCanvas.SetActive(false);

		#region Load PlayerPrefs
		// A missing currentVehicle key marks a first run. That run grants vehicle 0 and gives it
		// paint 3, both equipped and owned.
		if (!PlayerPrefs.HasKey("currentVehicle")) {
			// Set defaults if player just started
			PlayerPrefsHelper.SetBool("ownedCars0", true);
			PlayerPrefs.SetInt("currentVehicle", 0);
			PlayerPrefs.SetInt("vehiclePaint0", 3);
			PlayerPrefsHelper.SetBool("vehiclePaint0-3", true);
		}

		// Load owned cars
		for (int i = 0; i < ownedCars.Length; i++) {
			// Missing keys read as not owned, which replaces whatever the inspector array held.
			ownedCars[i] = PlayerPrefsHelper.GetBool("ownedCars" + i, false);
		}
		// Load currently selected car
		currentVehicle = PlayerPrefsHelper.GetInt("currentVehicle", 0);

		// Init ownedPaint array
		ownedPaint = new bool[vehicles.Length, paintButtons.Length];
		// Paint 0 is written as owned for every vehicle before the reads, so column 0 of
		// ownedPaint always ends up true.
		for (int i = 0; i < ownedPaint.GetLength(0); i++) {
			PlayerPrefsHelper.SetBool("vehiclePaint" + i.ToString() + "-" + 0.ToString(), true);

			for (int j = 0; j < ownedPaint.GetLength(1); j++) {
				ownedPaint[i, j] = PlayerPrefsHelper.GetBool("vehiclePaint" + i.ToString() + "-" + j.ToString(), false);
			}
		}
		// Load paints (after ownedPaint init)
		for (int i = 0; i < vehiclePaint.Length; i++) {
			// Only vehicles with a saved key are overridden; the others keep their inspector
			// default paint.
			if (PlayerPrefs.HasKey("vehiclePaint" + i)) {
				vehiclePaint[i] = PlayerPrefsHelper.GetInt("vehiclePaint" + i);
			}
		}

		// Load rims
		for (int i = 0; i < vehicleRims.Length; i++) {
			// Rims are loaded before ownedRims is built because the next loop marks each vehicle's
			// equipped rim, from the save or the inspector, as owned.
			if (PlayerPrefs.HasKey("vehicleRims" + i)) {
				vehicleRims[i] = PlayerPrefsHelper.GetInt("vehicleRims" + i);
			}
		}

		// Init ownedRims array
		ownedRims = new bool[vehicles.Length, rimButtons.Length];
		for (int i = 0; i < ownedRims.GetLength(0); i++) {
			// Marks the equipped rim as owned on every start, so the rim a vehicle ships with
			// never has to be bought.
			PlayerPrefsHelper.SetBool("vehicleRims" + i.ToString() + "-" + vehicleRims[i].ToString(), true);
			
			for (int j = 0; j < ownedRims.GetLength(1); j++) {
				ownedRims[i, j] = PlayerPrefsHelper.GetBool("vehicleRims" + i.ToString() + "-" + j.ToString(), false);
			}
		}

		// Init rim paint
		ownedRimPaint = new bool[vehicles.Length, rimPaintButtons.Length];
		for (int i = 0; i < ownedRimPaint.GetLength(0); i++) {
			// Rim paint 0 is written as owned for every vehicle before the reads, in the same way
			// as paint 0.
			PlayerPrefsHelper.SetBool("vehicleRimPaint" + i.ToString() + "-" + 0.ToString(), true);

			for (int j = 0; j < ownedRimPaint.GetLength(1); j++) {
				ownedRimPaint[i, j] = PlayerPrefsHelper.GetBool("vehicleRimPaint" + i.ToString() + "-" + j.ToString(), false);
			}

		}
		// Load rim paints (after ownedRimPaint init)
		for (int i = 0; i < vehicleRimPaint.Length; i++) {
			if (PlayerPrefs.HasKey("vehicleRimPaint" + i)) {
				vehicleRimPaint[i] = PlayerPrefsHelper.GetInt("vehicleRimPaint" + i);
			}
		}
		
		// Load vehicle stat values
		for (int i = 0; i < vehicleStats.Length; i++) {
			// The four components are saved together by ApplyUpgrades, so the X key alone decides
			// whether all four are read.
			if (PlayerPrefs.HasKey("vehicleStatsX" + i)) {
				vehicleStats[i].x = PlayerPrefsHelper.GetFloat("vehicleStatsX" + i);
				vehicleStats[i].y = PlayerPrefsHelper.GetFloat("vehicleStatsY" + i);
				vehicleStats[i].z = PlayerPrefsHelper.GetFloat("vehicleStatsZ" + i);
				vehicleStats[i].w = PlayerPrefsHelper.GetFloat("vehicleStatsW" + i);
			}
		}
		#endregion
		
		// OnSelect already reapplies the equipped paint, rims and rim paint for the saved vehicle.
		// SetPurchasedVehicles with its default false argument only refreshes the PurchasedCar
		// markers and buys nothing.
		OnSelect(currentVehicle);
		SetPurchasedVehicles();
		SetPurchasedPaint();
		SetPurchasedRims();
		SetPurchasedRimPaint();
	}

	void OnEnable() {
		// Pairs with OnDisable, which hides carParent again.
		carParent.SetActive(true);
	}

	void OnDisable() {
		// Re-selecting the current vehicle discards any previewed paint or rims by reapplying the
		// equipped ones. The panel also returns to the vehicle tab with the list scrolled to its
		// start for the next opening.
		OnSelect(currentVehicle);
		SetCanvas(0);
		vehicleScrollSelect.horizontalNormalizedPosition = 0;
		carParent.SetActive(false);
	}

	/// <summary>
	/// Previews one vehicle. Both bar sets are filled with the saved stats, so no upgrade is
	/// pending; every vehicle and SelectedCar marker is hidden before the chosen one is shown. Ends
	/// by reapplying that vehicle's equipped customizations.
	/// </summary>
	public void OnSelect(int vehicle) {
		vehicleUpgradeButton.SetActive(false);
		vehicleUpgradeButtonGold.SetActive(false);

		// The switch maps bar index 0 to 3 onto the x, y, z and w components of the saved stats.
		for (int i = 0; i < 4; i++) {
			switch (i) {
			case 0:
				vehicleStatBar[i].fillAmount = vehicleStats[vehicle].x;
				vehicleStatIncreaseBar[i].fillAmount = vehicleStats[vehicle].x;
				break;
			case 1:
				vehicleStatBar[i].fillAmount = vehicleStats[vehicle].y;
				vehicleStatIncreaseBar[i].fillAmount = vehicleStats[vehicle].y;
				break;
			case 2:
				vehicleStatBar[i].fillAmount = vehicleStats[vehicle].z;
				vehicleStatIncreaseBar[i].fillAmount = vehicleStats[vehicle].z;
				break;
			case 3:
				vehicleStatBar[i].fillAmount = vehicleStats[vehicle].w;
				vehicleStatIncreaseBar[i].fillAmount = vehicleStats[vehicle].w;
				break;
			}
		}
		
		for (int i = 0; i < vehicles.Length; i++) {
			// Hide all vehicles
			if (vehicles[i] != null) {
				vehicles[i].SetActive(false);
			}

			foreach (Transform child in vehicleButtons[i].transform) {
				if (child.name == "SelectedCar") {
					child.gameObject.SetActive(false);
				}
			}
			
			// Set only selected vehicle active
			if (i == vehicle) {
				currentVehicle = i;
				// Only owned vehicles are saved as current, so a later start opens on the last
				// owned vehicle that was selected, not on one that was only previewed.
				if (ownedCars[i]) {
					PlayerPrefsHelper.SetInt("currentVehicle", currentVehicle);
				}
				if (vehicles[i] != null) {
					vehicles[i].SetActive(true);
				}
				if (vehicles[i] != null) {
					// Clears any rotation so each selected vehicle appears at its default
					// orientation.
					vehicles[i].transform.localEulerAngles = Vector3.zero;
				}
				vehicleNameText.text = vehicleNames[vehicle];

				#region Check what vehicles you own
				if (ownedCars[i]) {
					vehiclePurchaseButton.SetActive(false);
					vehiclePurchaseButtonGold.SetActive(false);
				}
				else {
					vehiclePurchaseButton.SetActive(true);
					vehiclePurchaseButtonGold.SetActive(true);

					// Every child with a Text component gets the price, cash from x here and gold
					// from y below.
					foreach (Transform child in vehiclePurchaseButton.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = vehiclePrices[i].x.ToString();
						}
					}
					foreach (Transform child in vehiclePurchaseButtonGold.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = vehiclePrices[i].y.ToString();
						}
					}
				}
				#endregion

				foreach (Transform child in vehicleButtons[i].transform) {
					if (child.name == "SelectedCar") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}

		// currentVehicle may have just changed, so the new vehicle's equipped paint, rims and rim
		// paint are applied and its item badges refreshed.
		SetPurchasedPaint();
		SetPurchasedRims();
		SetPurchasedRimPaint();
	}

	/// <summary>
	/// Previews a paint on the current vehicle. An owned or equipped paint is equipped and saved at
	/// once; otherwise the price buttons appear and the preview stays until SetPurchasedPaint
	/// restores the equipped paint. Example: vehiclePaint[2] = 0 and ownedPaint[2,4] = false, so
	/// OnSelectPaint(4) shows material 4 and paintPrices[4] on the buttons.
	/// </summary>
	public void OnSelectPaint(int paint) {
		for (int i = 0; i < paintButtons.Length; i++) {
			foreach (Transform child in paintButtons[i].transform) {
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}
			
			// Set only selected paint active
			if (i == paint) {
				selectedPaint = i;
				// Change vehicle material
				Renderer rend = vehicles[currentVehicle].GetComponent<Renderer>();
				// The paint index must exist in this vehicle's materialArray as well as in
				// paintButtons.
				rend.material = vehicleMaterials[currentVehicle].materialArray[paint];

				#region Check what vehicles you own (paint)
				// If paint is equipped or already purchased
				if (vehiclePaint[currentVehicle] == paint || ownedPaint[currentVehicle, selectedPaint]) {
					paintPurchaseButton.SetActive(false);
					paintPurchaseButtonGold.SetActive(false);
					paintPurchaseButtonFree.SetActive(false);
					// Set paint always (for multiple vehicles)
					vehiclePaint[currentVehicle] = selectedPaint;
					PlayerPrefsHelper.SetInt("vehiclePaint" + currentVehicle, selectedPaint);
				}
				else {
					paintPurchaseButton.SetActive(true);
					paintPurchaseButtonGold.SetActive(true);
					paintPurchaseButtonFree.SetActive(true);

					foreach (Transform child in paintPurchaseButton.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = paintPrices[i].x.ToString();
						}
					}
					foreach (Transform child in paintPurchaseButtonGold.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = paintPrices[i].y.ToString();
						}
					}
				}
				#endregion
			
				foreach (Transform child in paintButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Previews a rim type on every wheel of the current vehicle, then equips and saves it if it is
	/// owned or already equipped. Otherwise the price buttons for rimPrices[rim] are shown.
	/// </summary>
	public void OnSelectRim(int rim) {
		for (int i = 0; i < rimButtons.Length; i++) {
			foreach (Transform child in rimButtons[i].transform) {
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}

			// Set only selected rim active
			if (i == rim) {
				selectedRim = i;
				// Replace wheels
				Transform[] children = vehicles[currentVehicle].transform.GetComponentsInChildren<Transform>();
				foreach(Transform j in children) {
					if (j.name.StartsWith("Wheel")) {
						// Destroy old rim
						foreach(Transform k in j) {
							// Destroy removes objects at the end of the frame, so the old rims
							// stay present this frame alongside the new clone.
							Destroy(k.gameObject);
						}
						// Instantiate rims child
						GameObject clone = Instantiate(rims[selectedRim]);
						clone.transform.parent = j;
						clone.transform.localPosition = Vector3.zero;
						clone.transform.localEulerAngles = Vector3.zero;
						// Setting parent keeps the world transform, so position and rotation are
						// zeroed to sit on the wheel pivot; the scale that the reparent left is
						// then multiplied by the vehicle's factor.
						clone.transform.localScale *= wheelScale[currentVehicle];
					}
				}

				// Apply rim paint as well
				ApplyRimPaint(vehicleRimPaint[currentVehicle]);

				#region Check what vehicles you own (rim)
				// If rim is equipped or already purchased
				if (vehicleRims[currentVehicle] == rim || ownedRims[currentVehicle, rim]) {
					rimPurchaseButton.SetActive(false);
					rimPurchaseButtonGold.SetActive(false);
					rimPurchaseButtonFree.SetActive(false);
					// Set rim always (for multiple vehicles)
					vehicleRims[currentVehicle] = rim;
					PlayerPrefsHelper.SetInt("vehicleRims" + currentVehicle, rim);
				}
				else {
					rimPurchaseButton.SetActive(true);
					rimPurchaseButtonGold.SetActive(true);
					rimPurchaseButtonFree.SetActive(true);
					
					foreach (Transform child in rimPurchaseButton.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = rimPrices[i].x.ToString();
						}
					}
					foreach (Transform child in rimPurchaseButtonGold.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = rimPrices[i].y.ToString();
						}
					}
				}
				#endregion

				foreach (Transform child in rimButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Previews a rim paint through ApplyRimPaint, then either equips and saves it or shows
	/// rimPaintPrices for it, in the same way as OnSelectPaint.
	/// </summary>
	public void OnSelectRimPaint(int paint) {
		for (int i = 0; i < rimPaintButtons.Length; i++) {
			foreach (Transform child in rimPaintButtons[i].transform) {
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}

			// Set only selected rim active
			if (i == paint) {
				selectedRimPaint = i;
				// Change rim materials
				ApplyRimPaint(selectedRimPaint);

				#region Check what vehicles you own (rim)
				// If rim is equipped or already purchased
				if (vehicleRimPaint[currentVehicle] == paint || ownedRimPaint[currentVehicle, selectedRimPaint]) {
					rimPaintPurchaseButton.SetActive(false);
					rimPaintPurchaseButtonGold.SetActive(false);
					rimPaintPurchaseButtonFree.SetActive(false);
					// Set rim always (for multiple vehicles)
					vehicleRimPaint[currentVehicle] = paint;
					PlayerPrefsHelper.SetInt("vehicleRimPaint" + currentVehicle, paint);
				}
				else {
					rimPaintPurchaseButton.SetActive(true);
					rimPaintPurchaseButtonGold.SetActive(true);
					rimPaintPurchaseButtonFree.SetActive(true);
					
					foreach (Transform child in rimPaintPurchaseButton.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = rimPaintPrices[i].x.ToString();
						}
					}
					foreach (Transform child in rimPaintPurchaseButtonGold.transform) {
						if (child.GetComponent<Text>()) {
							child.GetComponent<Text>().text = rimPaintPrices[i].y.ToString();
						}
					}
				}
				#endregion

				foreach (Transform child in rimPaintButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Gives every child of every "Wheel" transform the material at
	/// rimMaterials[selectedRim].materialArray[paint]; each of those children needs a Renderer.
	/// </summary>
	void ApplyRimPaint(int paint) {
		// Replace rim material
		Transform[] children = vehicles[currentVehicle].transform.GetComponentsInChildren<Transform>();
		foreach(Transform j in children) {
			if (j.name.StartsWith("Wheel")) {
				foreach (Transform rim in j) {
					Renderer rend = rim.GetComponent<Renderer>();
					rend.material = rimMaterials[selectedRim].materialArray[paint];
				}
			}
		}
	}

	/// <summary>
	/// The conditions short-circuit. A free flag skips spending; otherwise exactly one of
	/// SpendMoney or SpendGold runs, chosen by useGold. A false result leaves everything unchanged.
	/// </summary>
	public void PurchaseRimPaint(bool useGold = false) {
		if (freeRimPaint 
		    || (!freeRimPaint && !useGold && GarageManager.instance.SpendMoney((int) rimPaintPrices[selectedRimPaint].x))
		    || (!freeRimPaint && useGold && GarageManager.instance.SpendGold((int) rimPaintPrices[selectedRimPaint].y))) {
			SoundManager.instance.PlayBoughtSound();
			// The item becomes both equipped and owned, in memory and in PlayerPrefs.
			vehicleRimPaint[currentVehicle] = selectedRimPaint;
			PlayerPrefsHelper.SetInt("vehicleRimPaint" + currentVehicle, selectedRimPaint);
			ownedRimPaint[currentVehicle, selectedRimPaint] = true;
			PlayerPrefsHelper.SetBool("vehicleRimPaint" + currentVehicle + "-" + selectedRimPaint, true);

			// Reapplies the newly equipped rim paint and redraws the badges so the item now shows
			// as purchased.
			SetPurchasedRimPaint();
			
			rimPaintPurchaseButton.SetActive(false);
			rimPaintPurchaseButtonGold.SetActive(false);
			rimPaintPurchaseButtonFree.SetActive(false);
			
			if (!useGold) {
				AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Vehicle: Rim Paint, $" + ((int) rimPaintPrices[selectedRimPaint].x).ToString());
			} else {
				AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Vehicle: Rim Paint, " + ((int) rimPaintPrices[selectedRimPaint].y).ToString() + " Gold");
			}
		}
		// Cleared whatever the outcome, so one ad reward covers at most one purchase attempt.
		freeRimPaint = false;
	}

	public void UnlockPaintFree() {
		// FreePaintCallback is handed over as the reward action; the paint is bought only when it
		// runs.
		AdsMaster.instance.RewardVideo (AdsMaster.RewardType.CustomCallback, FreePaintCallback);
	}

	void FreePaintCallback() {
		// The flag is set before the purchase call so the cost check is skipped. The purchase
		// applies to whatever vehicle and paint are selected when the callback runs.
		freePaint = true;
		PurchasePaint();
	}

	public void UnlockRimsFree() {
		AdsMaster.instance.RewardVideo (AdsMaster.RewardType.CustomCallback, FreeRimsCallback);
	}
	
	void FreeRimsCallback() {
		freeRims = true;
		// Same pattern as FreePaintCallback, but for PurchaseRims.
		PurchaseRims ();
	}

	public void UnlockRimPaintFree() {
		AdsMaster.instance.RewardVideo (AdsMaster.RewardType.CustomCallback, FreeRimPaintCallback);
	}
	
	void FreeRimPaintCallback() {
		freeRimPaint = true;
		// Same pattern as FreePaintCallback, but for PurchaseRimPaint.
		PurchaseRimPaint();
	}

	/// <summary>
	/// Buys selectedPaint for currentVehicle, using the same short-circuit payment rule as
	/// PurchaseRimPaint, then equips it and saves both the choice and the ownership.
	/// </summary>
	public void PurchasePaint(bool useGold = false) {
		if (freePaint 
	    || (!freePaint && !useGold && GarageManager.instance.SpendMoney((int) paintPrices[selectedPaint].x)) 
	    || (!freePaint && useGold && GarageManager.instance.SpendGold((int) paintPrices[selectedPaint].y))) {
			SoundManager.instance.PlayBoughtSound();
			vehiclePaint[currentVehicle] = selectedPaint;
			PlayerPrefsHelper.SetInt("vehiclePaint" + currentVehicle, selectedPaint);
			ownedPaint[currentVehicle, selectedPaint] = true;
			PlayerPrefsHelper.SetBool("vehiclePaint" + currentVehicle + "-" + selectedPaint, true);

			SetPurchasedPaint();

			paintPurchaseButton.SetActive(false);
			paintPurchaseButtonGold.SetActive(false);
			paintPurchaseButtonFree.SetActive(false);

			if (!useGold) {
				AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Vehicle: Paint, $" + ((int) paintPrices[selectedPaint].x).ToString());
			} else {
				AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Vehicle: Paint, " + ((int) paintPrices[selectedPaint].y).ToString() + " Gold");
			}
		}
		freePaint = false;
	}

	/// <summary>
	/// Buys selectedRim for currentVehicle, using the same payment rule as the other purchases.
	/// </summary>
	public void PurchaseRims(bool useGold = false) {
		if (freeRims 
		    || (!freeRims && !useGold && GarageManager.instance.SpendMoney((int) rimPrices[selectedRim].x)) 
		    || (!freeRims && useGold && GarageManager.instance.SpendGold((int) rimPrices[selectedRim].y))) {
			SoundManager.instance.PlayBoughtSound();
			vehicleRims[currentVehicle] = selectedRim;
			PlayerPrefsHelper.SetInt("vehicleRims" + currentVehicle, selectedRim);
			ownedRims[currentVehicle, selectedRim] = true;
			PlayerPrefsHelper.SetBool("vehicleRims" + currentVehicle + "-" + selectedRim, true);

			// Rebuilds the wheels from the vehicleRims entry just updated and redraws the rim
			// badges.
			SetPurchasedRims();

			rimPurchaseButton.SetActive(false);
			rimPurchaseButtonGold.SetActive(false);
			rimPurchaseButtonFree.SetActive(false);

			if (!useGold) {
				AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Vehicle: Rims, $" + ((int) rimPrices[selectedRim].x).ToString());
			} else {
				AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Vehicle: Rims, " + ((int) rimPrices[selectedRim].y).ToString() + " Gold");
			}
		}
		freeRims = false;
	}

	/// <summary>
	/// Reverts any paint preview to the equipped paint and resyncs selectedPaint. PurchasedItem
	/// badges follow ownedPaint, and only the equipped button gets SelectedItem.
	/// </summary>
	void SetPurchasedPaint() {
		// Replace material
		Renderer rend = vehicles[currentVehicle].GetComponent<Renderer>();
		rend.material = vehicleMaterials[currentVehicle].materialArray[vehiclePaint[currentVehicle]];
		selectedPaint = vehiclePaint[currentVehicle];

		// Set purchased paint
		for (int i = 0; i < paintButtons.Length; i++) {
			// First set all unpurchased
			foreach (Transform child in paintButtons[i].transform) {
				// Ownership sets the PurchasedItem badge, and every SelectedItem marker is cleared
				// in this first pass.
				if (ownedPaint[currentVehicle, i]) {
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				} else if (child.name == "PurchasedItem") {
					child.gameObject.SetActive(false);
				}
				
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}

			// Afterwards set selected item active (overrides the unpurchased item above)
			if (i == selectedPaint) {
				// The equipped paint always shows as purchased, even when its ownedPaint entry is
				// false, as with a vehicle's inspector default paint.
				foreach (Transform child in paintButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}

		// Hide the buttons
		paintPurchaseButton.SetActive(false);
		paintPurchaseButtonGold.SetActive(false);
		paintPurchaseButtonFree.SetActive(false);
	}

	/// <summary>
	/// Same restore and badge pass as SetPurchasedPaint, for rim paint. ApplyRimPaint reads
	/// selectedRim, so callers run SetPurchasedRims first, as OnSelect and SetCanvas do.
	/// </summary>
	void SetPurchasedRimPaint() {
		// Replace material
		ApplyRimPaint (vehicleRimPaint [currentVehicle]);
		selectedRimPaint = vehicleRimPaint[currentVehicle];
		
		// Set purchased paint
		for (int i = 0; i < rimPaintButtons.Length; i++) {
			// First set all unpurchased
			foreach (Transform child in rimPaintButtons[i].transform) {
				if (ownedRimPaint[currentVehicle, i]) {
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				} else if (child.name == "PurchasedItem") {
					child.gameObject.SetActive(false);
				}
				
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}
			
			// Afterwards set selected item active (overrides the unpurchased item above)
			if (i == selectedRimPaint) {
				foreach (Transform child in rimPaintButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}
		
		// Hide the buttons
		rimPaintPurchaseButton.SetActive(false);
		rimPaintPurchaseButtonGold.SetActive(false);
		rimPaintPurchaseButtonFree.SetActive(false);
	}

	/// <summary>
	/// With purchaseCar true, tries to buy currentVehicle with cash. In every case, it then
	/// refreshes the PurchasedCar markers from ownedCars.
	/// </summary>
	public void SetPurchasedVehicles(bool purchaseCar = false) {
		if (purchaseCar
			&& GarageManager.instance.SpendMoney((int) vehiclePrices[currentVehicle].x)) {
			SoundManager.instance.PlayBoughtSound();
			ownedCars[currentVehicle] = true;
			PlayerPrefsHelper.SetBool("ownedCars" + currentVehicle, true);
			PlayerPrefsHelper.SetInt("currentVehicle", currentVehicle);

			// Set initial values for rim and rim paint
			PlayerPrefsHelper.SetInt("vehicleRims" + currentVehicle, vehicleRims[currentVehicle]);
			PlayerPrefsHelper.SetInt("vehicleRimPaint" + currentVehicle, vehicleRimPaint[currentVehicle]);

			vehiclePurchaseButton.SetActive(false);
			vehiclePurchaseButtonGold.SetActive(false);

			AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Vehicle: " + vehicleNames[currentVehicle] + ", $" + ((int) vehiclePrices[currentVehicle].x).ToString());
			// A successful car purchase also triggers the rating prompt.
			Singleton<RatemeHandler>.Instance.SecureShowNow();
		}
		
		for (int i = 0; i < vehicles.Length; i++) {
			foreach (Transform child in vehicleButtons[i].transform) {
				if (child.name == "PurchasedCar") {
					if (ownedCars[i]) {
						child.gameObject.SetActive(true);
					} else {
						child.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Gold counterpart of SetPurchasedVehicles; here the markers are refreshed only after a
	/// successful purchase.
	/// </summary>
	public void SetPurchasedVehiclesGold() {
		if (GarageManager.instance.SpendGold((int) vehiclePrices[currentVehicle].y)) {
			SoundManager.instance.PlayBoughtSound();
			ownedCars[currentVehicle] = true;
			PlayerPrefsHelper.SetBool("ownedCars" + currentVehicle, true);
			PlayerPrefsHelper.SetInt("currentVehicle", currentVehicle);
			
			// Set initial values for rim and rim paint
			PlayerPrefsHelper.SetInt("vehicleRims" + currentVehicle, vehicleRims[currentVehicle]);
			PlayerPrefsHelper.SetInt("vehicleRimPaint" + currentVehicle, vehicleRimPaint[currentVehicle]);
			
			vehiclePurchaseButton.SetActive(false);
			vehiclePurchaseButtonGold.SetActive(false);
			
			AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Vehicle: " + vehicleNames[currentVehicle] + ", " + ((int) vehiclePrices[currentVehicle].y).ToString() + " Gold");
			Singleton<RatemeHandler>.Instance.SecureShowNow();
			
			for (int i = 0; i < vehicles.Length; i++) {
				foreach (Transform child in vehicleButtons[i].transform) {
					if (child.name == "PurchasedCar") {
						if (ownedCars[i]) {
							child.gameObject.SetActive(true);
						} else {
							child.gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises only the preview bar, by 0.1 and capped at 1, and only for owned vehicles; nothing is
	/// spent until ApplyUpgrades. The upgrade buttons show while any preview bar exceeds its saved
	/// bar.
	/// </summary>
	public void IncreaseStat(int stat) {
		if (ownedCars[currentVehicle]) {
			SoundManager.instance.PlayButtonSwitchSound();
			float temp = vehicleStatIncreaseBar[stat].fillAmount + 0.1f;
			if (temp <= 1) {
				vehicleStatIncreaseBar[stat].fillAmount = temp;
			} else {
				vehicleStatIncreaseBar[stat].fillAmount = 1;
			}
			
			#region Set upgrade button interactable
			if (vehicleStatIncreaseBar[0].fillAmount > vehicleStatBar[0].fillAmount
			    || vehicleStatIncreaseBar[1].fillAmount > vehicleStatBar[1].fillAmount
			    || vehicleStatIncreaseBar[2].fillAmount > vehicleStatBar[2].fillAmount
			    || vehicleStatIncreaseBar[3].fillAmount > vehicleStatBar[3].fillAmount
			    ) {
				vehicleUpgradeButton.SetActive(true);
				vehicleUpgradeButtonGold.SetActive(true);
			} else {
				vehicleUpgradeButton.SetActive(false);
				vehicleUpgradeButtonGold.SetActive(false);
			}
			#endregion
			
			foreach (Transform child in vehicleUpgradeButton.transform) {
				if (child.name == "Text") {
					float finalPrice = 0;
					finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].x;
					finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].x;
					finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].x;
					finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].x;
					finalPrice *= 10f;
					// Adding 0.5 before truncating rounds to the nearest whole number. Example:
					// bar 0.5 raised to 0.7 with upgradePrices[0].x = 100 gives about 0.2 × 100 ×
					// 10 = 199.99, which shows as 200.
					int finalPrice32 = (int) (finalPrice + 0.5f);
					child.GetComponent<Text>().text = finalPrice32.ToString();
				}
			}
			foreach (Transform child in vehicleUpgradeButtonGold.transform) {
				if (child.name == "Text") {
					float finalPrice = 0;
					finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].y;
					finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].y;
					finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].y;
					finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].y;
					finalPrice *= 10f;
					int finalPrice32 = (int) (finalPrice + 0.5f);
					child.GetComponent<Text>().text = finalPrice32.ToString();
				}
			}
		}
	}
	/// <summary>
	/// Lowers the preview bar by 0.1 but never below the saved bar, so the price differences stay
	/// zero or positive.
	/// </summary>
	public void DecreaseStat(int stat) {
		if (ownedCars[currentVehicle]) {
			SoundManager.instance.PlayButtonSwitchSound();
			float temp = vehicleStatIncreaseBar[stat].fillAmount - 0.1f;
			// Snapping to the saved bar avoids a tiny leftover difference, which would otherwise
			// keep the upgrade buttons visible.
			if (temp >= vehicleStatBar[stat].fillAmount) {
				vehicleStatIncreaseBar[stat].fillAmount = temp;
			} else {
				vehicleStatIncreaseBar[stat].fillAmount = vehicleStatBar[stat].fillAmount;
			}
			
			#region Set upgrade button interactable
			if (vehicleStatIncreaseBar[0].fillAmount > vehicleStatBar[0].fillAmount
			    || vehicleStatIncreaseBar[1].fillAmount > vehicleStatBar[1].fillAmount
			    || vehicleStatIncreaseBar[2].fillAmount > vehicleStatBar[2].fillAmount
			    || vehicleStatIncreaseBar[3].fillAmount > vehicleStatBar[3].fillAmount
			    ) {
				vehicleUpgradeButton.SetActive(true);
				vehicleUpgradeButtonGold.SetActive(true);
			} else {
				vehicleUpgradeButton.SetActive(false);
				vehicleUpgradeButtonGold.SetActive(false);
			}
			#endregion
		}
		foreach (Transform child in vehicleUpgradeButton.transform) {
			if (child.name == "Text") {
				float finalPrice = 0;
				finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].x;
				finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].x;
				finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].x;
				finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].x;
				finalPrice *= 10f;
				int finalPrice32 = (int) (finalPrice + 0.5f);
				child.GetComponent<Text>().text = finalPrice32.ToString();
			}
		}
		foreach (Transform child in vehicleUpgradeButtonGold.transform) {
			if (child.name == "Text") {
				float finalPrice = 0;
				finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].y;
				finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].y;
				finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].y;
				finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].y;
				finalPrice *= 10f;
				int finalPrice32 = (int) (finalPrice + 0.5f);
				child.GetComponent<Text>().text = finalPrice32.ToString();
			}
		}
	}


	/// <summary>
	/// Recomputes the price with the same formula as the button labels, so the charge matches what
	/// was displayed. On success it copies the preview bars into the saved bars and vehicleStats
	/// and saves all four components.
	/// </summary>
	public void ApplyUpgrades(bool useGold = false) {
		if (!useGold) {
			float finalPrice = 0;
			finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].x;
			finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].x;
			finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].x;
			finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].x;
			finalPrice *= 10f;
			if (GarageManager.instance.SpendMoney((int) (finalPrice + 0.5f))) {
				SoundManager.instance.PlayBoughtSound();
				// Chained assignment: the preview value becomes the saved bar and the stored stat
				// in one step.
				vehicleStats[currentVehicle].x = vehicleStatBar[0].fillAmount = vehicleStatIncreaseBar[0].fillAmount;
				vehicleStats[currentVehicle].y = vehicleStatBar[1].fillAmount = vehicleStatIncreaseBar[1].fillAmount;
				vehicleStats[currentVehicle].z = vehicleStatBar[2].fillAmount = vehicleStatIncreaseBar[2].fillAmount;
				vehicleStats[currentVehicle].w = vehicleStatBar[3].fillAmount = vehicleStatIncreaseBar[3].fillAmount;

				PlayerPrefsHelper.SetFloat("vehicleStatsX" + currentVehicle, vehicleStats[currentVehicle].x);
				PlayerPrefsHelper.SetFloat("vehicleStatsY" + currentVehicle, vehicleStats[currentVehicle].y);
				PlayerPrefsHelper.SetFloat("vehicleStatsZ" + currentVehicle, vehicleStats[currentVehicle].z);
				PlayerPrefsHelper.SetFloat("vehicleStatsW" + currentVehicle, vehicleStats[currentVehicle].w);
				
				vehicleUpgradeButton.SetActive(false);
				vehicleUpgradeButtonGold.SetActive(false);

				AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Vehicle: Performance Upgrades");
			}
		} else {
			float finalPrice = 0;
			finalPrice += (vehicleStatIncreaseBar[0].fillAmount - vehicleStatBar[0].fillAmount) * upgradePrices[0].y;
			finalPrice += (vehicleStatIncreaseBar[1].fillAmount - vehicleStatBar[1].fillAmount) * upgradePrices[1].y;
			finalPrice += (vehicleStatIncreaseBar[2].fillAmount - vehicleStatBar[2].fillAmount) * upgradePrices[2].y;
			finalPrice += (vehicleStatIncreaseBar[3].fillAmount - vehicleStatBar[3].fillAmount) * upgradePrices[3].y;
			finalPrice *= 10f;
			// Gold path with the same commit steps, using the y prices.
			if (GarageManager.instance.SpendGold((int) (finalPrice + 0.5f))) {
				vehicleStats[currentVehicle].x = vehicleStatBar[0].fillAmount = vehicleStatIncreaseBar[0].fillAmount;
				vehicleStats[currentVehicle].y = vehicleStatBar[1].fillAmount = vehicleStatIncreaseBar[1].fillAmount;
				vehicleStats[currentVehicle].z = vehicleStatBar[2].fillAmount = vehicleStatIncreaseBar[2].fillAmount;
				vehicleStats[currentVehicle].w = vehicleStatBar[3].fillAmount = vehicleStatIncreaseBar[3].fillAmount;
				
				PlayerPrefsHelper.SetFloat("vehicleStatsX" + currentVehicle, vehicleStats[currentVehicle].x);
				PlayerPrefsHelper.SetFloat("vehicleStatsY" + currentVehicle, vehicleStats[currentVehicle].y);
				PlayerPrefsHelper.SetFloat("vehicleStatsZ" + currentVehicle, vehicleStats[currentVehicle].z);
				PlayerPrefsHelper.SetFloat("vehicleStatsW" + currentVehicle, vehicleStats[currentVehicle].w);
				
				vehicleUpgradeButton.SetActive(false);
				vehicleUpgradeButtonGold.SetActive(false);

				AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Vehicle: Performance Upgrades");
			}
		}
	}

	/// <summary>
	/// Drives whichever canvas is checked first and found active. StopMovement drops any coasting,
	/// a tiny offset opposite in sign to the velocity moves the list at once, and the new velocity
	/// then carries it by inertia. Example: velocity 1000 shifts the position by -0.01.
	/// </summary>
	public void SetScrollVelocity(float velocity) {
		if (vehicleCanvas.activeSelf) {
			vehicleScrollSelect.StopMovement();
			vehicleScrollSelect.horizontalNormalizedPosition += velocity * -0.00001f;
			vehicleScrollSelect.velocity = new Vector3(velocity, 0);
		} else if (paintCanvas.activeSelf) {
			paintScrollSelect.StopMovement();
			paintScrollSelect.horizontalNormalizedPosition += velocity * -0.00001f;
			paintScrollSelect.velocity = new Vector3(velocity, 0);
		} else if (rimCanvas.activeSelf) {
			rimScrollSelect.StopMovement();
			rimScrollSelect.horizontalNormalizedPosition += velocity * -0.00001f;
			rimScrollSelect.velocity = new Vector3(velocity, 0);
		} else if (rimPaintCanvas.activeSelf) {
			rimPaintScrollSelect.StopMovement();
			rimPaintScrollSelect.horizontalNormalizedPosition += velocity * -0.00001f;
			rimPaintScrollSelect.velocity = new Vector3(velocity, 0);
		}
	}

	public void SetCanvas(int canvas) {
		// Set all purchased items active
		SetPurchasedPaint();
		SetPurchasedRims();
		SetPurchasedRimPaint();
		// Switch buttonActive color
		if (canvas == 0 || ownedCars[currentVehicle]) {
			for (int i = 0; i < 4; i++) {
				if (canvas != i) {
					vehiclePanelButtons[i].GetComponent<Image>().color = new Color(1, 1, 1, buttonAlpha);
				} else {
					// Forces the stored selected color to full opacity before applying it.
					buttonSelectedColor.a = 1;
					vehiclePanelButtons[i].GetComponent<Image>().color = buttonSelectedColor;
				}
			}
		}

		switch (canvas) {
		#region Switch through canvases
		case 0:
			// Choosing the tab that is already open skips the canvas swap and reset.
			if (!vehicleCanvas.activeSelf) {
				vehicleCanvas.SetActive(true);
				paintCanvas.SetActive(false);
				rimCanvas.SetActive(false);
				rimPaintCanvas.SetActive(false);

				ResetVehicleCanvas();
			}
			break;
		case 1:
			if (!paintCanvas.activeSelf && ownedCars[currentVehicle]) {
				vehicleCanvas.SetActive(false);
				paintCanvas.SetActive(true);
				rimCanvas.SetActive(false);
				rimPaintCanvas.SetActive(false);

				ResetPaintCanvas();
			}
			break;
		case 2:
			if (!rimCanvas.activeSelf && ownedCars[currentVehicle]) {
				vehicleCanvas.SetActive(false);
				paintCanvas.SetActive(false);
				rimCanvas.SetActive(true);
				rimPaintCanvas.SetActive(false);

				ResetRimCanvas();
			}
			break;
		case 3:
			if (!rimPaintCanvas.activeSelf && ownedCars[currentVehicle]) {
				vehicleCanvas.SetActive(false);
				paintCanvas.SetActive(false);
				rimCanvas.SetActive(false);
				rimPaintCanvas.SetActive(true);

				ResetRimPaintCanvas();
			}
			break;
		#endregion
		}
	}

	/// <summary>
	/// Scrolls back to the start and discards any pending upgrade preview, hiding the upgrade
	/// buttons.
	/// </summary>
	void ResetVehicleCanvas() {
		vehicleScrollSelect.horizontalNormalizedPosition = 0;

		// Reset buttons
		vehicleStatIncreaseBar[0].fillAmount = vehicleStatBar[0].fillAmount;
		vehicleStatIncreaseBar[1].fillAmount = vehicleStatBar[1].fillAmount;
		vehicleStatIncreaseBar[2].fillAmount = vehicleStatBar[2].fillAmount;
		vehicleStatIncreaseBar[3].fillAmount = vehicleStatBar[3].fillAmount;
		vehicleUpgradeButton.SetActive(false);
		vehicleUpgradeButtonGold.SetActive(false);
	}

	void ResetPaintCanvas() {
		paintScrollSelect.horizontalNormalizedPosition = 0;

		// Recolors the swatches from the current vehicle's materials after syncing selectedPaint
		// to the equipped paint.
		selectedPaint = vehiclePaint[currentVehicle];
		SetPaintColors();
	}

	void ResetRimCanvas() {
		rimScrollSelect.horizontalNormalizedPosition = 0;

		// SetCanvas has already run SetPurchasedRims, so this rebuilds the equipped wheels a
		// second time.
		SetPurchasedRims();
	}

	void ResetRimPaintCanvas() {
		rimPaintScrollSelect.horizontalNormalizedPosition = 0;

		// The swatch colors come from the material row of the vehicle's equipped rim.
		selectedRimPaint = vehicleRimPaint[currentVehicle];
		SetRimPaintColors();
	}
	
	/// <summary>
	/// Sets selectedRim to the equipped rim, redraws the rim badges, rebuilds the wheels with that
	/// rim and then reapplies the equipped rim paint.
	/// </summary>
	void SetPurchasedRims() {
		// Instantiate wheels
		int selectedRimCopy;
		selectedRim = selectedRimCopy = vehicleRims[currentVehicle];

		// Set purchased rims
		for (int i = 0; i < rimButtons.Length; i++) {
			// First set all unpurchased
			foreach (Transform child in rimButtons[i].transform) {
				if (ownedRims[currentVehicle, i]) {
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				} else if (child.name == "PurchasedItem") {
					child.gameObject.SetActive(false);
				}
				
				if (child.name == "SelectedItem") {
					child.gameObject.SetActive(false);
				}
			}
			
			// Afterwards set selected item active (overrides the unpurchased item above)
			if (i == selectedRim) {
				// Replace wheels
				Transform[] children = vehicles[currentVehicle].transform.GetComponentsInChildren<Transform>();
				foreach(Transform j in children) {
					if (j.name.StartsWith("Wheel")) {
						// Destroy old rim
						foreach(Transform k in j) {
							Destroy(k.gameObject);
						}
						// Instantiate rims child
						GameObject clone = Instantiate(rims[selectedRim]);
						clone.transform.parent = j;
						clone.transform.localPosition = Vector3.zero;
						clone.transform.localEulerAngles = Vector3.zero;
						clone.transform.localScale *= wheelScale[currentVehicle];
					}
				}

				#region Check what vehicles you own (rim)
				// If rim is equipped or already purchased
				if (vehicleRims[currentVehicle] == selectedRimCopy) {
					rimPurchaseButton.SetActive(false);
					rimPurchaseButtonGold.SetActive(false);
					rimPurchaseButtonFree.SetActive(false);
				}
				else {
					rimPurchaseButton.SetActive(true);
					rimPurchaseButtonGold.SetActive(true);
					rimPurchaseButtonFree.SetActive(true);
				}
				#endregion			

				foreach (Transform child in rimButtons[i].transform) {
					if (child.name == "SelectedItem") {
						child.gameObject.SetActive(true);
					}
					if (child.name == "PurchasedItem") {
						child.gameObject.SetActive(true);
					}
				}
			}
		}

		// Set rim paint
		ApplyRimPaint (vehicleRimPaint [currentVehicle]);
	}

	/// <summary>
	/// Fills each paint button's swatch from the material with the same index. One-color shaders
	/// put _Color on both halves, two-color shaders put _Color on the left and _Color2 on the
	/// right, and other shaders leave the swatch unchanged.
	/// </summary>
	void SetPaintColors() {
		for (int i = 0; i < vehicleMaterials[currentVehicle].materialArray.Length; i++) {
			if (vehicleMaterials[currentVehicle].materialArray[i].shader.name == shaderName1Color) {
				Image[] colors = paintButtons[i].transform.GetComponentsInChildren<Image>();
				foreach (Image color in colors) {
					if (color.gameObject.name == "PaintColorRight" || color.gameObject.name == "PaintColorLeft") {
						color.color = vehicleMaterials[currentVehicle].materialArray[i].GetColor("_Color");
					}
				}
			} else if (vehicleMaterials[currentVehicle].materialArray[i].shader.name == shaderName2Color) {
				Image[] colors = paintButtons[i].transform.GetComponentsInChildren<Image>();
				foreach (Image color in colors) {
					if (color.gameObject.name == "PaintColorLeft") {
						color.color = vehicleMaterials[currentVehicle].materialArray[i].GetColor("_Color");
					} else if (color.gameObject.name == "PaintColorRight") {
						color.color = vehicleMaterials[currentVehicle].materialArray[i].GetColor("_Color2");
					}
				}
			}
		}
	}

	/// <summary>
	/// Same swatch fill for rim paint buttons, reading the rimMaterials row of the vehicle's
	/// equipped rim; each material index needs a matching rimPaintButtons entry.
	/// </summary>
	void SetRimPaintColors() {
		for (int i = 0; i < rimMaterials[vehicleRims[currentVehicle]].materialArray.Length; i++) {
			if (rimMaterials[vehicleRims[currentVehicle]].materialArray[i].shader.name == shaderName1Color) {
				Image[] colors = rimPaintButtons[i].transform.GetComponentsInChildren<Image>();
				foreach (Image color in colors) {
					if (color.gameObject.name == "PaintColorRight" || color.gameObject.name == "PaintColorLeft") {
						color.color = rimMaterials[vehicleRims[currentVehicle]].materialArray[i].GetColor("_Color");
					}
				}
			} else if (rimMaterials[vehicleRims[currentVehicle]].materialArray[i].shader.name == shaderName2Color) {
				Image[] colors = rimPaintButtons[i].transform.GetComponentsInChildren<Image>();
				foreach (Image color in colors) {
					if (color.gameObject.name == "PaintColorLeft") {
						color.color = rimMaterials[vehicleRims[currentVehicle]].materialArray[i].GetColor("_Color");
					} else if (color.gameObject.name == "PaintColorRight") {
						color.color = rimMaterials[vehicleRims[currentVehicle]].materialArray[i].GetColor("_Color2");
					}
				}
			}
		}
	}
}
