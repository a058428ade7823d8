// Stand-in for the Spine runtime (spine-csharp and spine-unity): nothing is drawn; AnimationState keeps its tracks on the
// simulated clock and raises Start, Complete and End as Spine does, so code waiting on an animation goes on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    /// <summary>One animation playing or queued on a track.</summary>
    public class TrackEntry
    {
        /// <summary>The previous entry's track time at which a queued entry starts.</summary>
        internal float m_StartAt;

        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }

        /// <summary>Seconds of one play-through (from the skeleton data, else AnimationState.DefaultDuration).</summary>
        public float AnimationEnd { get; internal set; }

        /// <summary>Seconds played since the entry started.</summary>
        public float TrackTime { get; internal set; }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnStart() { if (Start != null) Start(this); }
        internal void OnEnd() { if (End != null) End(this); }
        internal void OnComplete() { if (Complete != null) Complete(this); }

        public override string ToString() { return AnimationName ?? "<none>"; }
    }

    /// <summary>
    /// The tracks of one skeleton. An entry plays for its duration; a non-looping one then raises Complete once and
    /// holds, a looping one raises Complete at the end of every loop. A queued entry starts when the one before it
    /// completes (plus its delay), ending that one. Time only moves in Update, which the owning component calls each
    /// frame.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Stand-in: seconds an animation lasts when the skeleton data does not name it.</summary>
        public static float DefaultDuration = 1f;

        readonly SkeletonData m_Data;
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();
        readonly List<List<TrackEntry>> m_Queues = new List<List<TrackEntry>>();

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data)
        {
            m_Data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        /// <summary>Plays an animation on a track now, ending the current one and dropping what was queued.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Debug.Log("[Spine] SetAnimation " + trackIndex + " " + animationName + (loop ? " loop" : ""));
            EnsureTrack(trackIndex);
            m_Queues[trackIndex].Clear();
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues an animation after the track's last one: with delay &lt;= 0 it starts that much after the last one
        /// completes, with delay &gt; 0 that many seconds after the last one started. An empty track plays it now.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Debug.Log("[Spine] AddAnimation " + trackIndex + " " + animationName + (loop ? " loop" : ""));
            EnsureTrack(trackIndex);
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            List<TrackEntry> queue = m_Queues[trackIndex];
            TrackEntry last = queue.Count > 0 ? queue[queue.Count - 1] : m_Tracks[trackIndex];
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            // As Spine: a delay <= 0 counts from the end of the last entry (its next loop end when looping).
            float lastTime = last == m_Tracks[trackIndex] ? last.TrackTime : 0f;
            float duration = last.AnimationEnd;
            if (delay <= 0f)
            {
                if (duration <= 0f) delay = lastTime;
                else if (last.Loop) delay += duration * (1 + (int)(lastTime / duration));
                else delay += Math.Max(duration, lastTime);
            }
            entry.m_StartAt = delay;
            queue.Add(entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= m_Tracks.Count) return;
            m_Queues[trackIndex].Clear();
            TrackEntry current = m_Tracks[trackIndex];
            m_Tracks[trackIndex] = null;
            if (current != null) RaiseEnd(current);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        /// <summary>Moves every track on by delta seconds, raising the events that fall in that time.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                TrackEntry entry = m_Tracks[i];
                if (entry == null) continue;
                float before = entry.TrackTime;
                entry.TrackTime += delta;
                float end = entry.AnimationEnd;
                // A zero-length animation completes on the first update after it starts.
                if (end <= 0f)
                {
                    if (before == 0f) RaiseComplete(entry);
                }
                else if (entry.Loop)
                {
                    int loops = (int)(entry.TrackTime / end) - (int)(before / end);
                    for (int n = 0; n < loops && m_Tracks[i] == entry; n++) RaiseComplete(entry);
                }
                else if (before < end && entry.TrackTime >= end)
                {
                    RaiseComplete(entry);
                }
                if (m_Tracks[i] == entry && m_Queues[i].Count > 0 && entry.TrackTime >= m_Queues[i][0].m_StartAt)
                {
                    TrackEntry next = m_Queues[i][0];
                    m_Queues[i].RemoveAt(0);
                    SetCurrent(i, next);
                }
            }
        }

        void EnsureTrack(int trackIndex)
        {
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(null);
                m_Queues.Add(new List<TrackEntry>());
            }
        }

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            float duration = DefaultDuration;
            if (m_Data != null)
            {
                Animation animation = m_Data.FindAnimation(animationName);
                if (animation != null) duration = animation.Duration;
            }
            return new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, AnimationEnd = duration };
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            TrackEntry current = m_Tracks[trackIndex];
            m_Tracks[trackIndex] = entry;
            if (current != null) RaiseEnd(current);
            entry.OnStart();
            if (Start != null) Start(entry);
        }

        void RaiseComplete(TrackEntry entry)
        {
            entry.OnComplete();
            if (Complete != null) Complete(entry);
        }

        void RaiseEnd(TrackEntry entry)
        {
            entry.OnEnd();
            if (End != null) End(entry);
        }
    }

    /// <summary>An animation of the skeleton data: its name and length in seconds.</summary>
    [Serializable]
    public class Animation
    {
        public string name;
        public float duration;

        public string Name { get { return name; } }
        public float Duration { get { return duration; } }
    }

    /// <summary>Stand-in for the parsed skeleton: only the animations' names and lengths.</summary>
    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Stand-in for the skeleton asset: the animations and their lengths, as a view file may set them.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public List<Spine.Animation> animations = new List<Spine.Animation>();

        public SkeletonData GetSkeletonData(bool quiet)
        {
            var data = new SkeletonData();
            data.Animations.AddRange(animations);
            return data;
        }
    }

    /// <summary>A Spine skeleton drawn in the UI; its AnimationState runs on the simulated clock while it is enabled.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        Spine.AnimationState m_State;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (m_State == null) m_State = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : null);
                return m_State;
            }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    /// <summary>A Spine skeleton in the world; its AnimationState (state) runs on the simulated clock while it is enabled.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] public Spine.AnimationState state;

        void Awake()
        {
            state = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : null);
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
