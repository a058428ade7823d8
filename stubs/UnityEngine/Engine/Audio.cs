// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine), headless: no sound; a clip knows its
// length (read from the WAV/OGG/MP3 headers) and a source keeps its play state on the simulated (unscaled) clock.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples, m_Channels = 1, m_Frequency = 44100;

        AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        /// <summary>
        /// This stub always reports Loaded, and the two calls below do nothing and return true. In
        /// Unity a clip without preloaded audio data starts Unloaded and loads its samples on
        /// request.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        /// <summary>Stand-in: a clip whose length comes from the file's bytes (WAV exactly, OGG from the last page, MP3 from its frames).</summary>
        internal static AudioClip FromBytes(byte[] data, string name)
        {
            var clip = new AudioClip { name = name ?? "" };
            if (data == null) return clip;
            int rate, channels;
            long samples;
            if (ReadWav(data, out rate, out channels, out samples) || ReadOgg(data, out rate, out channels, out samples) || ReadMp3(data, out rate, out channels, out samples))
            {
                clip.m_Frequency = rate;
                clip.m_Channels = channels;
                clip.m_Samples = (int)Math.Min(samples, int.MaxValue);
            }
            return clip;
        }

        static int LE16(byte[] d, int i) { return d[i] | d[i + 1] << 8; }
        static int LE32(byte[] d, int i) { return d[i] | d[i + 1] << 8 | d[i + 2] << 16 | d[i + 3] << 24; }
        static bool Tag(byte[] d, int i, string tag)
        {
            if (i + tag.Length > d.Length) return false;
            for (int k = 0; k < tag.Length; k++) if (d[i + k] != tag[k]) return false;
            return true;
        }

        static bool ReadWav(byte[] d, out int rate, out int channels, out long samples)
        {
            rate = channels = 0;
            samples = 0;
            if (!Tag(d, 0, "RIFF") || !Tag(d, 8, "WAVE")) return false;
            int blockAlign = 0;
            for (int i = 12; i + 8 <= d.Length;)
            {
                int size = LE32(d, i + 4);
                if (Tag(d, i, "fmt ") && i + 24 <= d.Length)
                {
                    channels = LE16(d, i + 10);
                    rate = LE32(d, i + 12);
                    blockAlign = LE16(d, i + 20);
                }
                else if (Tag(d, i, "data"))
                {
                    long bytes = Math.Min((long)(uint)size, d.Length - i - 8);
                    samples = blockAlign > 0 ? bytes / blockAlign : 0;
                    return rate > 0;
                }
                if (size < 0) break;
                i += 8 + size + (size & 1);
            }
            return false;
        }

        static bool ReadOgg(byte[] d, out int rate, out int channels, out long samples)
        {
            rate = channels = 0;
            samples = 0;
            if (!Tag(d, 0, "OggS")) return false;
            for (int i = 0; i + 16 < d.Length && i < 4096; i++)
            {
                if (d[i] == 1 && Tag(d, i + 1, "vorbis"))
                {
                    channels = d[i + 11];
                    rate = LE32(d, i + 12);
                    break;
                }
                if (Tag(d, i, "OpusHead"))
                {
                    channels = d[i + 9];
                    rate = 48000;
                    break;
                }
            }
            for (int i = d.Length - 14; i >= 0; i--)
            {
                if (!Tag(d, i, "OggS")) continue;
                samples = (long)((uint)LE32(d, i + 6) | (ulong)(uint)LE32(d, i + 10) << 32);
                break;
            }
            return rate > 0 && channels > 0;
        }

        static readonly int[] s_Mp3Rates = { 44100, 48000, 32000 };
        static readonly int[] s_Mp3Bitrates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] s_Mp3Bitrates2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        /// <summary>MPEG audio layer III: the Xing/Info frame count when present, else the first frame's bitrate over the file.</summary>
        static bool ReadMp3(byte[] d, out int rate, out int channels, out long samples)
        {
            rate = channels = 0;
            samples = 0;
            int start = 0;
            if (Tag(d, 0, "ID3") && d.Length > 10) start = 10 + (d[6] << 21 | d[7] << 14 | d[8] << 7 | d[9]);
            for (int i = start; i + 4 < d.Length && i < start + 65536; i++)
            {
                if (d[i] != 0xFF || (d[i + 1] & 0xE0) != 0xE0) continue;
                int version = (d[i + 1] >> 3) & 3, layer = (d[i + 1] >> 1) & 3, bitIndex = d[i + 2] >> 4, rateIndex = (d[i + 2] >> 2) & 3;
                if (version == 1 || layer != 1 || bitIndex == 0 || bitIndex == 15 || rateIndex == 3) continue;
                rate = s_Mp3Rates[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
                channels = (d[i + 3] >> 6) == 3 ? 1 : 2;
                int samplesPerFrame = version == 3 ? 1152 : 576;
                int side = version == 3 ? (channels == 1 ? 17 : 32) : (channels == 1 ? 9 : 17);
                int x = i + 4 + side;
                if ((Tag(d, x, "Xing") || Tag(d, x, "Info")) && x + 12 <= d.Length && (d[x + 7] & 1) != 0)
                {
                    long frames = (uint)(d[x + 8] << 24 | d[x + 9] << 16 | d[x + 10] << 8 | d[x + 11]);
                    samples = frames * samplesPerFrame;
                }
                else
                {
                    int kbps = (version == 3 ? s_Mp3Bitrates : s_Mp3Bitrates2)[bitIndex];
                    samples = (long)((d.Length - i) * 8.0 / (kbps * 1000) * rate);
                }
                return true;
            }
            return false;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        enum State { Stopped, Playing, Paused }

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
        State m_State;
        float m_Start, m_PausedAt, m_OneShotEnd;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_Clip == value) return;
                Stop();
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        static float Now { get { return Time.unscaledTime; } }

        /// <summary>
        /// Here a negative pitch moves the position forward at the same speed, and a pitch of 0
        /// moves it at a minimal rate. In Unity a negative pitch plays the clip backwards, and 0
        /// holds it still.
        /// </summary>
        float Rate { get { return Math.Max(Math.Abs(m_Pitch), 1e-4f); } }

        float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        /// <summary>Seconds into the clip, from the simulated unscaled clock (a delayed start counts as 0).</summary>
        float Position
        {
            get
            {
                if (m_State == State.Paused) return m_PausedAt;
                if (m_State != State.Playing) return 0f;
                float p = Math.Max(0f, Now - m_Start) * Rate;
                return m_Loop && Length > 0 ? p % Length : p;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (m_State == State.Playing && !m_Loop && Position >= Length) m_State = State.Stopped;
                return m_State == State.Playing || Now < m_OneShotEnd;
            }
        }

        public float time
        {
            get { return Position; }
            set
            {
                if (m_State == State.Paused) m_PausedAt = value;
                else m_Start = Now - value / Rate;
            }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(Position * m_Clip.frequency) : 0; }
            set { time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f; }
        }

        public void Play() { PlayDelayed(0f); }

        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            m_State = State.Playing;
            m_Start = Now + Math.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// This stub ignores volumeScale; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Now + clip.length / Rate);
        }

        public void Stop()
        {
            m_State = State.Stopped;
            m_OneShotEnd = 0f;
        }

        public void Pause()
        {
            if (m_State != State.Playing) return;
            m_PausedAt = Position;
            m_State = State.Paused;
        }

        public void UnPause()
        {
            if (m_State != State.Paused) return;
            m_State = State.Playing;
            m_Start = Now - m_PausedAt / Rate;
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
