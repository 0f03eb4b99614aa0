/*
 * Runs the garage screen where the player previews and buys weapons, using parallel arrays indexed
 * by weapon number for models, buttons, names, stats, prices, lock flags and ownership flags.
 * Start loads ownership from PlayerPrefsHelper, unlocks the weapon after each owned one, sets each
 * button's badges and selects weapon 0. OnSelect shows one model, fills the stat bars and name,
 * and chooses between the locked text and the buy buttons. The cash and gold purchase methods both
 * act on currentWeapon, so OnSelect must run before them; on success they save ownership, unlock
 * the next weapon and refresh every badge.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wrapping the array in a serializable class lets a list of material arrays appear in the
/// inspector, since Unity does not serialize jagged arrays directly.
/// </summary>
[System.Serializable]
public class MaterialArray2D
{
    public Material[] materialArray;
}

public class GarageWeaponPanel : MonoBehaviour {
	public GameObject weaponParent;
	public GameObject	weaponCanvas;

	public GameObject[] weapons;
    /// <summary>
    /// True hides both buy buttons and shows the locked text. It is cleared for a weapon once the
    /// weapon before it is owned.
    /// </summary>
    public bool[] weaponLocked;
	public GameObject[] weaponButtons;
	public string[] weaponNames;
	/// <summary>
	/// The x, y and z values fill stat bars 0, 1 and 2 as Image.fillAmount, which uses the 0 to 1
	/// range.
	/// </summary>
	public Vector3[] weaponStats;
	public Image[] weaponStatBar;
	public bool[] ownedWeapons;

	Text weaponNameText;
	/// <summary>
	/// x is the cash price and y is the gold price.
	/// </summary>
	public Vector2[] weaponPrices;

	/// <summary>
	/// Index set by OnSelect and read by both purchase methods.
	/// </summary>
	int currentWeapon;

	GameObject weaponPurchaseButton;
    GameObject weaponPurchaseButtonGold;
    GameObject weaponLockedText;

	public ScrollRect weaponScrollSelect;

	// Use this for initialization
	void Start () {
		//Make sure the first weapon is always unlocked.
		PlayerPrefsHelper.SetBool("ownedWeapons" + 0, true);

		// These objects are looked up by name once, so the scene must contain them when Start
		// runs.
		weaponNameText = GameObject.Find("WeaponNameText").GetComponent<Text>();
		weaponPurchaseButton = GameObject.Find("ButtonPurchaseWeapon");
	    weaponPurchaseButtonGold = GameObject.Find("ButtonPurchaseWeaponGold");
	    weaponLockedText = GameObject.Find("TextWeaponLocked");

        weaponCanvas.SetActive(true);

		currentWeapon = 0;

        // Saved ownership unlocks the following slot. For example, a saved true for weapon 2
        // clears weaponLocked[3]. The last weapon has no slot after it, which is why the loop
        // checks the upper bound.
        for(int i = 0; i < ownedWeapons.Length; i++) 
        {
            ownedWeapons[i] = PlayerPrefsHelper.GetBool("ownedWeapons" + i, false);
            if (i < ownedWeapons.Length - 1 && ownedWeapons[i] == true)
            {
                if (weaponLocked[i + 1] == true)
                {
                    weaponLocked[i + 1] = false;
                }
            }
        }

        // The PurchasedWeapon badge follows ownership. The LockedWeapon badge is only hidden here
        // and is never shown, so an unlocked slot loses it and a locked slot keeps its scene
        // state.
        for(int i = 0; i < ownedWeapons.Length; i++)
        {
            foreach (Transform button in weaponButtons[i].transform)
            {
                if (button.name == "PurchasedWeapon")
                {
                    if (ownedWeapons[i] == true)
                    {
                        button.gameObject.SetActive(true);
                    }
                    else
                    {
                        button.gameObject.SetActive(false);
                    }
                }
                if (button.name == "LockedWeapon")
                {
                    if (weaponLocked[i] == false)
                    {
                        button.gameObject.SetActive(false);
                    }
                }
            }
        }

        OnSelect(currentWeapon);
    }

	void OnEnable() {
		weaponParent.SetActive(true);
	}

	/// <summary>
	/// The null check matters because weaponParent may already be destroyed when the object is
	/// disabled during teardown. Otherwise the selection and scroll are reset so the panel reopens
	/// on weapon 0.
	/// </summary>
	void OnDisable() 
    {
        if (weaponParent != null)
        {
		currentWeapon = 0;
		OnSelect(currentWeapon);

		weaponScrollSelect.horizontalNormalizedPosition = 0;
		weaponParent.SetActive(false);
        }

	}

	public void OnSelect(int weapon) {

	    // The locked text starts hidden. Only the branch for a locked, unowned weapon shows it
	    // again.
	    weaponLockedText.SetActive(false);

		// The switch maps each bar index to a vector component: 0 to x, 1 to y, 2 to z.
		for(int i = 0; i < 3; i++) 
		{
			switch (i)
			{
				case 0:
					weaponStatBar[i].fillAmount = weaponStats[weapon].x;
					break;
				case 1:
					weaponStatBar[i].fillAmount = weaponStats[weapon].y;
					break;
				case 2:
					weaponStatBar[i].fillAmount = weaponStats[weapon].z;
					break;
				default:
					break;
			}
		}

		// Every model and selection frame is cleared first, and lock badges are refreshed from
		// weaponLocked. Only the chosen index is then turned back on.
		for(int i = 0; i < weapons.Length; i++) 
        {
			weapons[i].SetActive(false);
            //disable select weapon bounding image
			foreach (Transform button in weaponButtons[i].transform) 
            {
                if(button.name == "SelectedWeapon")
                {
                    button.gameObject.SetActive(false);
                }
                if (button.name == "LockedWeapon")
                {
                    button.gameObject.SetActive(weaponLocked[i]);
                }
            } 

			if(i == weapon) 
            {
				currentWeapon = i;
				weapons[i].SetActive(true);
				// Resets the model's rotation each time it is selected.
				weapons[i].transform.localEulerAngles = Vector3.zero;
				weaponNameText.text = weaponNames[weapon];

				if(ownedWeapons[i] == true) 
                {
					weaponPurchaseButton.SetActive(false);
				    weaponPurchaseButtonGold.SetActive(false);
				}
				else 
                {
				    if (weaponLocked[i] == true)
				    {
				        weaponLockedText.SetActive(true);
				        weaponPurchaseButton.SetActive(false);
				        weaponPurchaseButtonGold.SetActive(false);
				    }
				    else
				    {
				        weaponPurchaseButton.SetActive(true);
				        weaponPurchaseButtonGold.SetActive(true);

					    // Each child of the button that has a Text component gets the cash price,
					    // and the gold button below gets the gold price.
					    foreach (Transform transform in weaponPurchaseButton.transform) 
                        {
						    if(transform.GetComponent<Text>()) {
							    transform.GetComponent<Text>().text = weaponPrices[i].x.ToString();
						    }
					    }
				        foreach (Transform transform in weaponPurchaseButtonGold.transform)
				        {
				            if (transform.GetComponent<Text>())
				            {
				                transform.GetComponent<Text>().text = weaponPrices[i].y.ToString();
				            }
				        }
				    }
				}

				foreach (Transform button in weaponButtons[i].transform)
				{
				    if (button.name == "SelectedWeapon")
				    {
				        button.gameObject.SetActive(true);
				    }

				}
			}
		}
	}

	/// <summary>
	/// Called with false, this only refreshes the badges. Called with true, it first tries to buy
	/// currentWeapon with cash.
	/// </summary>
	public void SetPurchasedWeapons(bool purchaseWeapon = false) 
    {
		if(purchaseWeapon)
		{
			// SpendMoney decides the purchase. If it returns false, ownership stays unchanged, but
			// the badge refresh below still runs.
			if(GarageManager.instance.SpendMoney((int)weaponPrices[currentWeapon].x)) 
			{
                SoundManager.instance.PlayBoughtSound();
				ownedWeapons[currentWeapon] = true;
				PlayerPrefsHelper.SetBool("ownedWeapons" + currentWeapon, true);
			    // The bound check keeps buying the last weapon from indexing past the array.
			    if (currentWeapon + 1 < weapons.Length)
			    {
			        weaponLocked[currentWeapon + 1] = false;
                }
				weaponPurchaseButton.SetActive(false);
				weaponPurchaseButtonGold.SetActive(false);

                AnalyticsHandler.instance.LogEvent("Item Purchased Cash", "Weapon: " + weaponNames[currentWeapon] + ", $" + (int)weaponPrices[currentWeapon].x);
            }
		}

		for(int i = 0; i < weapons.Length; i++) 
		{
			foreach (Transform button in weaponButtons[i].transform)
			{
			    if (button.name == "PurchasedWeapon")
			    {
			        button.gameObject.SetActive(ownedWeapons[i]);
			    }
			    if (button.name == "LockedWeapon")
			    {
			        button.gameObject.SetActive(weaponLocked[i]);
			    }
            }

		}

	}

	/// <summary>
	/// Unlike the cash path, the badges are refreshed only when SpendGold succeeds.
	/// </summary>
	public void SetPurchasedWeaponsGold() {
	    if (GarageManager.instance.SpendGold((int)weaponPrices[currentWeapon].y))
	    {
	        SoundManager.instance.PlayBoughtSound();
	        ownedWeapons[currentWeapon] = true;
	        PlayerPrefsHelper.SetBool("ownedWeapons" + currentWeapon, true);
	        if (currentWeapon + 1 < weapons.Length)
	        {
	            weaponLocked[currentWeapon + 1] = false;
	        }
	        weaponPurchaseButton.SetActive(false);
	        weaponPurchaseButtonGold.SetActive(false);
	        AnalyticsHandler.instance.LogEvent("Item Purchased Gold", "Weapon: " + weaponNames[currentWeapon] + ", " + (int)weaponPrices[currentWeapon].y + " Gold");

            for (int i = 0; i < weapons.Length; i++)
	        {
	            foreach (Transform button in weaponButtons[i].transform)
	            {
	                if (button.name == "PurchasedWeapon")
	                {
	                    button.gameObject.SetActive(ownedWeapons[i]);
	                }
	                if (button.name == "LockedWeapon")
	                {
	                    button.gameObject.SetActive(weaponLocked[i]);
	                }
	            }

	        }

	    }
	}

	/// <summary>
	/// The scroll is stopped, nudged against the sign of the velocity, then given the new velocity.
	/// For example, a velocity of 1000 moves horizontalNormalizedPosition by -0.01 before the
	/// scroll coasts.
	/// </summary>
	public void SetScrollVelocity(float velocity) {
		if(weaponCanvas.activeSelf) 
		{
			weaponScrollSelect.StopMovement();
			weaponScrollSelect.horizontalNormalizedPosition += velocity * -0.00001f;
			weaponScrollSelect.velocity = new Vector3(velocity, 0);
		}
	}

}
