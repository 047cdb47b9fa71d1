// Stand-in for UnityEngine.AudioSource and AudioClip (Unity is absent): nothing is heard; a source plays for its clip's length, in real time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The stream flag is ignored and the clip holds no sample data, only the counts that
            // give its length.
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, pausedAt, oneShotsUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        /// <summary>
        /// A zero pitch counts as rate 1 and a negative one as its size, so time always runs
        /// forward; in Unity a zero pitch halts playback and a negative one plays backward.
        /// </summary>
        float Rate { get { return Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 1f; } }
        float Now { get { return paused ? pausedAt : Time.unscaledTime; } }

        /// <summary>Seconds into the clip that plays.</summary>
        public float time
        {
            get
            {
                if (!isPlaying && !paused || clip == null) return 0f;
                float t = (Now - startedAt) * Rate;
                return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set { startedAt = Now - value / Rate; }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) { playing = false; paused = false; oneShotsUntil = float.NegativeInfinity; return false; }
                if (paused) return false;
                bool main = playing && clip != null && (loop || Time.unscaledTime < startedAt + clip.length / Rate);
                return main || Time.unscaledTime < oneShotsUntil;
            }
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay()) return;
            playing = true; paused = false; startedAt = Time.unscaledTime;
        }
        public void Stop() { playing = false; paused = false; oneShotsUntil = float.NegativeInfinity; }
        public void Pause() { if (!isPlaying) return; paused = true; pausedAt = Time.unscaledTime; }
        public void UnPause() { if (!paused) return; startedAt += Time.unscaledTime - pausedAt; oneShotsUntil += Time.unscaledTime - pausedAt; paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            oneShotsUntil = Mathf.Max(oneShotsUntil, Time.unscaledTime + clip.length / Rate);
        }
    }
}
