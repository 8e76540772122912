// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener) keeping their state; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] m_Data = new float[0];

        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;

        /// <summary>A clip of lengthSamples samples a channel, interleaved, all silent until SetData.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            // The _3D and stream arguments are ignored here, unlike Unity, which uses them.
            var clip = new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
            clip.length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
            clip.m_Data = new float[System.Math.Max(0, lengthSamples * channels)];
            return clip;
        }

        /// <summary>Copies interleaved samples from offsetSamples (a sample frame index) into data.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || offsetSamples < 0) return false;
            int start = offsetSamples * channels;
            int n = System.Math.Min(data.Length, m_Data.Length - start);
            if (n <= 0) return false;
            System.Array.Copy(m_Data, start, data, 0, n);
            return true;
        }

        /// <summary>Writes interleaved samples from offsetSamples (a sample frame index) on.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || offsetSamples < 0) return false;
            int start = offsetSamples * channels;
            int n = System.Math.Min(data.Length, m_Data.Length - start);
            if (n <= 0) return false;
            System.Array.Copy(data, 0, m_Data, start, n);
            return true;
        }
    }
}

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float pan { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }

        /// <summary>Playing until the clip's length has passed (forever when looping).</summary>
        public bool isPlaying => m_Playing && (loop || clip == null || clip.length <= 0f || Time.time - m_StartedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        public float time
        {
            get { return m_Playing ? Time.time - m_StartedAt : 0f; }
            set { m_StartedAt = Time.time - value; }
        }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0f : value / (float)clip.frequency; }
        }

        public void Play() { m_Playing = true; m_StartedAt = Time.time; }
        /// <summary>
        /// The delay is ignored and playback starts at once; Unity delays the start.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// PlayOneShot and PlayClipAtPoint below do nothing in this stub and leave isPlaying and
        /// time untouched; in Unity they play the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; }
        /// <summary>
        /// Pause acts as Stop here: time then reads 0 and the position is not kept, unlike Unity,
        /// where UnPause resumes from it.
        /// </summary>
        public void Pause() { m_Playing = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class Microphone
    {
        public static string[] devices => new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => null;
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) => false;
        public static int GetPosition(string deviceName) => 0;
    }
}
