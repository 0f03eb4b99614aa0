using UnityEngine;
using System;
using AdNetworks;

/// <summary>
/// Shows a rewarded video and reports whether it was watched.
/// </summary>
public class VideoAdHandler : MonoBehaviour
{
    public static VideoAdHandler instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowAdvertisement(Action onWatched, Action onFailed)
    {
        AdNetwork.ShowRewardedVideo(delegate (bool watched)
        {
            Action result = watched ? onWatched : onFailed;
            if (result != null)
                result();
        });
    }
}
