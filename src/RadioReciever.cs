/*
 * Plays a RadioTransmitter station on this object's AudioSource. Start picks a random station id
 * from 0 to 4 and starts it. NextRadio steps the id with wraparound, saves it for the player's
 * radio, and restarts the clip at the time the station reports.
 */
using UnityEngine;

public class RadioReciever : MonoBehaviour
{
    public AudioSource SoundSource;
    public int CurrStationId;

    private RadioTransmitter transmitter;

	// Use this for initialization
	public void Start ()
	{
        transmitter = RadioTransmitter.instance;

		if (GetComponent<AudioSource>()) {
            SoundSource = GetComponent<AudioSource>();
		} else {
			Debug.LogError(gameObject + "Radio has NO AudioSource");
		}

        CurrStationId = Random.Range(0, 5);


		NextRadio (0);//first update/ start

		
		if (this == transmitter.PlayerRadio) {
			transmitter.SetPlayerVolume();
		}

		// This runs after NextRadio has set the initial volume, so objects without CarStats end up
		// muted.
		if (GetComponent<CarStats> ()) {
			SetVolume (RadioTransmitter.instance.initialVolume);
		} else {
			SetVolume (0);
		}
	}

    public void NextRadio(int side)
    {
        if (!SoundSource)
            if (GetComponent<AudioSource>())
            {
                SoundSource = GetComponent<AudioSource>();
            }
            else { return; }

        if (!transmitter)
            transmitter = RadioTransmitter.instance;

        transmitter = RadioTransmitter.instance;
        CurrStationId += side;
        if (transmitter == null)
            transmitter = RadioTransmitter.instance;


        // With five stations, id 5 wraps to 0 and -1 wraps to 4.
        if (CurrStationId > transmitter.AllStations.Length - 1)
        {
            CurrStationId = 0;
        }
        else if (CurrStationId < 0)
        {
            CurrStationId = transmitter.AllStations.Length - 1;
        }

        if (this == transmitter.PlayerRadio)
        {
            // Only the player's radio stores its station under LastPlayedRadio.
            PlayerPrefs.SetInt("LastPlayedRadio", CurrStationId);
        }

        SetVolume(RadioTransmitter.instance.initialVolume);
        SoundSource.Stop();
        RadioStation station = transmitter.FindStation(CurrStationId);
        SoundSource.clip = station.RadioClip;
        SoundSource.time = (station.GetTime());
        SoundSource.Play();
    }


    public void SetRadio(int id)
    {
        CurrStationId = id;
        NextRadio(0);
    }

	/// <summary>
	/// The default of 0 mutes the radio; if no AudioSource can be found, the call does nothing.
	/// </summary>
	public void SetVolume(float value = 0)
	{
        if (!SoundSource) {
            if (GetComponent<AudioSource>())
            {
                SoundSource = GetComponent<AudioSource>();
            }
            else { return; }
        }

		SoundSource.volume = value;
	}

	public float GetVolume() {
		return SoundSource.volume;
	}
}
