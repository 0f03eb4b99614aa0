// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: no sound; a playing source follows the
// clip's position in real time (Unity audio ignores timeScale) and stops at the clip's end unless it
// loops. PlayOneShot is recorded.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        // E.g. AudioClip.Create("hit", 44100 * 2, 1, 44100, false) is a 2 second clip.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name; c.samples = lengthSamples; c.channels = channels; c.frequency = frequency;
            return c;
        }
    }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1f;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Offset; // clip position when play started (or `time` was set)
        [NonSerialized] float m_Since;  // Time.realtimeSinceStartup then

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        // Host-facing record of PlayOneShot.
        [NonSerialized] public AudioClip lastOneShot;
        [NonSerialized] public int oneShotCount;

        float Position()
        {
            float p = m_Offset + (Time.realtimeSinceStartup - m_Since) * pitch, len = clip != null ? clip.length : 0f;
            return loop && len > 0f ? p % len : p;
        }

        public bool isPlaying
        {
            get { return m_Playing && clip != null && isActiveAndEnabled && (loop || Position() < clip.length); }
        }

        public float time
        {
            get { return isPlaying ? Position() : m_Offset; }
            set { m_Offset = value; m_Since = Time.realtimeSinceStartup; }
        }

        public void Play()
        {
            if (m_Playing && !isPlaying) m_Offset = 0f; // the last play ran to the end
            m_Since = Time.realtimeSinceStartup;
            m_Playing = true;
        }

        public void Stop() { m_Playing = false; m_Offset = 0f; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
            oneShotCount++;
        }
    }
}
