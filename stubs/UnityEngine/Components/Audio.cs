// Stand-in for UnityEngine audio components: AudioSource holds its settings and play state; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Linear = 1
    }

    /// <summary>
    /// isPlaying stays true after the clip's length has passed, unlike Unity, where it turns false
    /// once a non-looping clip ends.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
