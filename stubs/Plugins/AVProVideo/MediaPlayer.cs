// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): no video is decoded or shown. A MediaPlayer records the path it
// opens, gets ready at its next Update (MetaDataReady, ReadyToPlay), then plays on the simulated clock (Started,
// FirstFrameReady) for MediaPlayer.StandInDurationMs and raises FinishedPlaying.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100,
        DecodeFailed = 200,
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
            SubtitleChange,
            Stalled,
            Unstalled,
            ResolutionChanged,
            StartedSeeking,
            FinishedSeeking,
            StartedBuffering,
            FinishedBuffering,
        }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        float GetCurrentTimeMs();
        bool IsPlaying();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToProjectFolder,
            RelativeToStreamingAssetsFolder,
            RelativeToDataFolder,
            RelativeToPersistentDataFolder,
        }

        /// <summary>Stand-in: how long, in milliseconds, every opened video lasts. Tests may change it.</summary>
        public static float StandInDurationMs = 10000f;

        public FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath;
        public bool m_AutoStart = true;
        public bool m_Loop = false;

        [SerializeField] MediaPlayerEvent m_events = new MediaPlayerEvent();

        readonly HeadlessPlayer m_Player;

        public MediaPlayer()
        {
            m_Player = new HeadlessPlayer(this);
        }

        public MediaPlayerEvent Events { get { return m_events; } }
        public IMediaControl Control { get { return m_Player; } }
        public IMediaInfo Info { get { return m_Player; } }

        /// <summary>Opens a video by path (recorded in m_VideoLocation and m_VideoPath); it is ready at the next Update.</summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            Debug.Log("[AVPro] OpenVideoFromFile " + location + " " + path);
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            m_Player.Open();
            return true;
        }

        public void Play()
        {
            m_Player.Play();
        }

        public void Pause()
        {
            m_Player.Pause();
        }

        void Update()
        {
            m_Player.Update(Time.deltaTime * 1000f);
        }

        void Raise(MediaPlayerEvent.EventType eventType)
        {
            // Every event carries ErrorCode.None and this stub never raises Error, even for a path
            // that does not exist. AVPro raises Error with a LoadFailed code when a video cannot
            // be opened.
            m_events.Invoke(this, eventType, ErrorCode.None);
        }

        /// <summary>The player's state on the simulated clock.</summary>
        class HeadlessPlayer : IMediaControl, IMediaInfo
        {
            readonly MediaPlayer m_Owner;
            bool m_Open;
            bool m_Ready;
            bool m_PlayRequested;
            bool m_Playing;
            bool m_Started;
            float m_TimeMs;
            float m_DurationMs;

            public HeadlessPlayer(MediaPlayer owner)
            {
                m_Owner = owner;
            }

            public void Open()
            {
                if (m_Open) m_Owner.Raise(MediaPlayerEvent.EventType.Closing);
                m_Open = true;
                m_Ready = false;
                m_Playing = false;
                m_Started = false;
                m_PlayRequested = m_Owner.m_AutoStart;
                m_TimeMs = 0f;
                m_DurationMs = 0f;
            }

            public void Play()
            {
                if (m_Ready) m_Playing = m_Open;
                else m_PlayRequested = m_Open;
            }

            public void Pause()
            {
                m_Playing = false;
                m_PlayRequested = false;
            }

            public void Stop()
            {
                Pause();
            }

            public void Seek(float timeMs)
            {
                m_TimeMs = Mathf.Clamp(timeMs, 0f, m_DurationMs);
            }

            public float GetCurrentTimeMs()
            {
                return m_TimeMs;
            }

            public bool IsPlaying()
            {
                return m_Playing;
            }

            public float GetDurationMs()
            {
                return m_DurationMs;
            }

            public void Update(float deltaMs)
            {
                if (!m_Open) return;
                if (!m_Ready)
                {
                    m_Ready = true;
                    m_DurationMs = StandInDurationMs;
                    m_Owner.Raise(MediaPlayerEvent.EventType.MetaDataReady);
                    m_Owner.Raise(MediaPlayerEvent.EventType.ReadyToPlay);
                    if (m_PlayRequested) m_Playing = true;
                    return;
                }
                if (!m_Playing) return;
                if (!m_Started)
                {
                    m_Started = true;
                    m_Owner.Raise(MediaPlayerEvent.EventType.Started);
                    m_Owner.Raise(MediaPlayerEvent.EventType.FirstFrameReady);
                    return;
                }
                m_TimeMs += deltaMs;
                if (m_TimeMs < m_DurationMs) return;
                if (m_Owner.m_Loop)
                {
                    m_TimeMs = m_DurationMs > 0f ? m_TimeMs % m_DurationMs : 0f;
                    return;
                }
                m_TimeMs = m_DurationMs;
                m_Playing = false;
                m_Owner.Raise(MediaPlayerEvent.EventType.FinishedPlaying);
            }
        }
    }

    /// <summary>Shows a MediaPlayer's video in the UI; nothing is drawn here.</summary>
    public class DisplayUGUI : MaskableGraphic
    {
    }
}
