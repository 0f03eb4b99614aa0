using UnityEngine;

/// <summary>
/// Holds the radio stations that every RadioReciever tunes to, and the player's own radio.
/// </summary>
public class RadioTransmitter : MonoBehaviour
{
    public static RadioTransmitter instance;

    public RadioStation[] AllStations;
    public RadioReciever PlayerRadio;
    public float initialVolume = 1f;

    // Read before any radio starts: the player's radio saves its random first station in Start.
    private int savedStation = -1;

    void Awake()
    {
        instance = this;
        savedStation = PlayerPrefs.GetInt("LastPlayedRadio", -1);
    }

    // Station ids are the indexes in AllStations, as RadioReciever wraps them.
    public RadioStation FindStation(int id)
    {
        return AllStations[id];
    }

    /// <summary>
    /// Called when the player's radio starts: tunes it back to the station saved under
    /// "LastPlayedRadio".
    /// </summary>
    public void SetPlayerVolume()
    {
        if (PlayerRadio != null && savedStation >= 0)
            PlayerRadio.SetRadio(savedStation);
    }
}
