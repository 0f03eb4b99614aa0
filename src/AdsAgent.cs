using UnityEngine;
using AdNetworks;

/// <summary>
/// On the object named "AdsAgent": shows an interstitial when a mission ends.
/// </summary>
public class AdsAgent : MonoBehaviour
{
    public void ShowAd()
    {
        AdNetwork.ShowInterstitial();
    }
}
