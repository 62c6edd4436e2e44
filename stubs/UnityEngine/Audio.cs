// Stand-in for the engine (not the real UnityEngine): AudioClip and AudioSource (play state over unscaled time, no sound output).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(string name, float length) { _name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt, pausedAfter = -1;

        // From Play until Stop/Pause or, when not looping, until clip.length seconds of unscaled time passed.
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
        }

        public void Play() { playing = true; pausedAfter = -1; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; pausedAfter = -1; }
        public void Pause()
        {
            if (!isPlaying) return;
            pausedAfter = Time.realtimeSinceStartup - startedAt;
            playing = false;
        }
        public void UnPause()
        {
            if (pausedAfter < 0) return;
            startedAt = Time.realtimeSinceStartup - pausedAfter;
            pausedAfter = -1;
            playing = true;
        }
    }
}
