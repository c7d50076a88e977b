// Stand-in for Unity's audio components (engine not available here): nothing is heard. An AudioSource
// remembers its settings and plays in game time: isPlaying from Play/PlayOneShot until Stop or Pause, or
// until the clip's length has passed (never, while it loops); a blank clip lasts 1 s.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length => m_Length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        bool started, paused;
        float end = float.NegativeInfinity, pausedLeft;

        public bool isPlaying => !paused && (started && loop && clip != null || Time.time < end);

        public void Play()
        {
            started = true;
            paused = false;
            end = clip != null ? Time.time + clip.length : float.NegativeInfinity;
        }

        /// <summary>A one-shot plays over the current sound; isPlaying lasts until the longest one ends.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot == null) return;
            UnPause();
            end = Math.Max(end, Time.time + oneShot.length);
        }

        public void Stop()
        {
            started = paused = false;
            end = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            pausedLeft = end - Time.time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            end = Time.time + pausedLeft;
        }
    }
}
