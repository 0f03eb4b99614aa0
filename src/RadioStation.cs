using UnityEngine;

/// <summary>
/// One station: a looping clip that plays on as if it had run since the game started.
/// </summary>
[System.Serializable]
public class RadioStation
{
    public AudioClip RadioClip;

    /// <summary>
    /// Where the station is now in its clip, e.g. 130 s into a 60 s clip gives 10.
    /// </summary>
    public float GetTime()
    {
        if (RadioClip == null || RadioClip.length <= 0)
            return 0;
        return Mathf.Repeat(Time.time, RadioClip.length);
    }
}
