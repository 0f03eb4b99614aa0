using UnityEngine;

/// <summary>
/// Pays for garage purchases from the money and gold that PlayerManager saves.
/// </summary>
public class GarageManager : MonoBehaviour
{
    public static GarageManager instance;

    void Awake()
    {
        instance = this;
    }

    public bool SpendMoney(int amount)
    {
        return Spend(PlayerManager.MoneyKey, amount);
    }

    public bool SpendGold(int amount)
    {
        return Spend(PlayerManager.GoldKey, amount);
    }

    // Nothing is taken unless the whole amount is there.
    bool Spend(string key, int amount)
    {
        int saved = PlayerPrefs.GetInt(key, 0);
        if (saved < amount)
            return false;
        PlayerPrefs.SetInt(key, saved - amount);
        return true;
    }
}
