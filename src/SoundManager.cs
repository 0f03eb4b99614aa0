using UnityEngine;

/// <summary>
/// Plays the interface and mission sounds on its own AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource source;
    public AudioClip buttonSound;
    public AudioClip buttonSwitchSound;
    public AudioClip boughtSound;
    public AudioClip cashPickupSound;
    public AudioClip missionWinSound;
    public AudioClip carExplosionSound;
    // One clip per mission, indexed by MissionEnabler.missionIndex.
    public AudioClip[] missionSounds;

    void Awake()
    {
        instance = this;
        if (source == null)
            source = GetComponent<AudioSource>();
    }

    void Play(AudioClip clip)
    {
        if (clip != null && source != null)
            source.PlayOneShot(clip);
    }

    public void PlayButtonSound()
    {
        Play(buttonSound);
    }

    public void PlayButtonSwitchSound()
    {
        Play(buttonSwitchSound);
    }

    public void PlayBoughtSound()
    {
        Play(boughtSound);
    }

    public void PlayCashPickupSound()
    {
        Play(cashPickupSound);
    }

    public void PlayMissionWinSound()
    {
        Play(missionWinSound);
    }

    /// <summary>
    /// An index without a clip (e.g. -1 for an unregistered enabler) plays nothing.
    /// </summary>
    public void PlayMissionSound(int missionIndex)
    {
        if (missionSounds != null && missionIndex >= 0 && missionIndex < missionSounds.Length)
            Play(missionSounds[missionIndex]);
    }

    public void PlayCarExplosionSound(AudioSource explosionSource)
    {
        if (explosionSource == null)
            return;
        explosionSource.clip = carExplosionSound;
        explosionSource.Play();
    }
}
