using UnityEngine;
using System;
using AdNetworks;

/// <summary>
/// Banner and rewarded video front for the ad network.
/// </summary>
public class AdsMaster : MonoBehaviour
{
    public static AdsMaster instance;

    public enum RewardType
    {
        RefillAmmo,
        CustomCallback
    }

    void Awake()
    {
        instance = this;
    }

    public void ShowBanner()
    {
        AdNetwork.ShowBanner();
    }

    public void HideBanner()
    {
        AdNetwork.HideBanner();
    }

    /// <summary>
    /// The reward is given only when the video was watched to the end.
    /// </summary>
    public void RewardVideo(RewardType type, Action callback)
    {
        AdNetwork.ShowRewardedVideo(delegate (bool watched)
        {
            if (!watched)
                return;
            if (type == RewardType.RefillAmmo)
                RefillAmmo();
            else if (callback != null)
                callback();
        });
    }

    // The same ten slots that AmmoRewardVideo checks; slots never saved stay unset.
    void RefillAmmo()
    {
        for (int i = 0; i < 10; i++)
        {
            if (PlayerPrefs.HasKey("playerAmmo" + i))
                PlayerPrefsHelper.SetInt("playerAmmo" + i, PlayerPrefsHelper.GetInt("playerAmmoMax" + i));
        }
    }
}
