// Stand-in of Unity's audio (AudioSource, AudioClip, AudioListener): plain, silent; a sound "plays" for its clip's length.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
        /// <summary>
        /// Always Loaded here; a Unity clip can also be Unloaded, Loading or Failed.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public float time;
        bool playing;
        float oneShotLeft;

        public bool isPlaying { get { return (playing && clip != null) || oneShotLeft > 0f; } }
        public void Play() { time = 0f; playing = clip != null; }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (oneShot != null) oneShotLeft = Math.Max(oneShotLeft, oneShot.length); }
        public void Stop() { playing = false; time = 0f; oneShotLeft = 0f; }

        void OnEnable() { if (playOnAwake) Play(); }

        // Playback advances in real time, held while the listener is paused (unless ignoreListenerPause).
        void Update()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            oneShotLeft = Math.Max(0f, oneShotLeft - dt);
            if (!playing || clip == null) return;
            // Advances one second per second whatever the pitch; Unity's pitch changes the
            // playback speed.
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else { playing = false; time = 0f; }
        }
    }
}
