using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the player. Keeps money and EXP (saved in PlayerPrefs), the hidden package count,
/// the vehicle the player is in and the player's health.
/// </summary>
public class PlayerManager : MonoBehaviour, IDamageable
{
    public static PlayerManager instance;

    // Saved keys, named like the other "player..." keys (playerAmmo, playerArmour, playerStrength).
    public const string MoneyKey = "playerMoney";
    public const string GoldKey = "playerGold";
    public const string EXPKey = "playerEXP";

    // A mission's EXP is baseEXP times its multiplier, e.g. a race (0.75) gives 75.
    public int baseEXP = 100;
    public float reloadDelay = 3f;
    public float health = 100f;

    public int hiddenPackages;
    public int collectedPackages;

    private bool isDriving;
    private Transform vehicleTransform;

    void Awake()
    {
        instance = this;
    }

    public void GiveMoney(int amount)
    {
        PlayerPrefs.SetInt(MoneyKey, PlayerPrefs.GetInt(MoneyKey, 0) + amount);
    }

    public void GiveEXP(int amount)
    {
        PlayerPrefs.SetInt(EXPKey, PlayerPrefs.GetInt(EXPKey, 0) + amount);
    }

    public int CalculateEXP(float multiplier)
    {
        return Mathf.RoundToInt(baseEXP * multiplier);
    }

    /// <summary>
    /// Each hidden package reports itself once at start, so hiddenPackages counts them all.
    /// </summary>
    public void InitPackage(bool collected)
    {
        hiddenPackages++;
        if (collected)
            collectedPackages++;
    }

    public void CollectHiddenPackage()
    {
        collectedPackages++;
    }

    public void EnterVehicle(Transform vehicle)
    {
        vehicleTransform = vehicle;
        isDriving = true;
    }

    public void ExitVehicle()
    {
        vehicleTransform = null;
        isDriving = false;
    }

    public bool IsDriving()
    {
        return isDriving;
    }

    public Transform GetVehicleTransform()
    {
        return vehicleTransform;
    }

    /// <summary>
    /// The car blows up under the player, who gets out as with the exit button.
    /// </summary>
    public void ExitVehicleExplosion()
    {
        PlayerEnterVehicle enterVehicle = GetComponent<PlayerEnterVehicle>();
        if (enterVehicle == null)
            enterVehicle = FindObjectOfType<PlayerEnterVehicle>();
        enterVehicle.OnExitButton();
    }

    /// <summary>
    /// A hit plays the player's hit sound; the one that takes the last health plays the death sound
    /// and reloads the scene. Hits after death do nothing.
    /// </summary>
    public void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt)
    {
        if (!IsAlive())
            return;
        health -= amount;
        PlayerSounds sounds = GetComponent<PlayerSounds>();
        if (IsAlive())
            sounds.PlayHitSound();
        else
        {
            sounds.PlayDeadSound();
            ReloadScene();
        }
    }

    public bool IsAlive()
    {
        return health > 0;
    }

    // Hurting the player is not a crime.
    public float CrimeValue()
    {
        return 0;
    }

    /// <summary>
    /// The scene starts again after reloadDelay seconds, so the explosion runs to the end first.
    /// </summary>
    public void ReloadScene()
    {
        StartCoroutine(Reload());
    }

    IEnumerator Reload()
    {
        yield return new WaitForSeconds(reloadDelay);
        Application.LoadLevel(Application.loadedLevelName);
    }
}
