// Stand-in for the Unity engine: AudioClip, AudioSource and AudioSettings. No sound is made; the
// audio clock of a playing source advances by each frame's step and stops at the clip's end.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int frequency { get; internal set; }
        public bool LoadAudioData() { return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> sources = new List<AudioSource>();
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        private float position;

        public AudioSource() { sources.Add(this); }

        public float time { get { return position; } set { position = value; } }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(position * clip.frequency); }
            set { position = clip == null ? 0 : (float)value / clip.frequency; }
        }

        public void Play() { if (!paused) position = 0; paused = false; isPlaying = clip != null; }
        public void Stop() { isPlaying = false; paused = false; position = 0; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
        private bool paused;

        internal void Advance(float step)
        {
            if (destroyed) { sources.Remove(this); return; }
            if (!isPlaying || clip == null || !enabled || !gameObject.activeInHierarchy) return;
            position += step;
            if (position < clip.length) return;
            isPlaying = false;
            position = 0;
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// dspTime is a plain field here that nothing advances; Unity's is read-only and follows
        /// the audio clock.
        /// </summary>
        public static double dspTime;
    }
}
