/*
 * Plays the player's death sound on request, and a random hit sound only when no hit sound from
 * here is still playing: canPlay stays false until the clip's length plus 0.3 seconds has passed.
 */
using UnityEngine;
using System.Collections;

public class PlayerSounds : MonoBehaviour
{
    AudioSource AudioPlayer;
    public AudioClip DeadSound;
    public AudioClip[] Hitsounds;
    private bool canPlay = true;
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    public void PlayDeadSound()
    {
        AudioPlayer.PlayOneShot(DeadSound, 1f);
    }

    public void PlayHitSound()
    {
        if (canPlay)
        {
            canPlay = false;
            int Rnd = UnityEngine.Random.Range(0, Hitsounds.Length);
            AudioPlayer.PlayOneShot(Hitsounds[Rnd]);
            StartCoroutine(WaitForNewSound(Hitsounds[Rnd]));
        }
    }

    IEnumerator WaitForNewSound(AudioClip clip)
    {
        yield return new WaitForSeconds(clip.length + 0.3f);
        canPlay = true;
    }
}
