// Stand-in for uSequencer (the cutscene sequencer): a sequence, its timeline containers (one per
// affected object) and their timelines, played over the engine's frame loop. Children make the
// structure: sequencer > containers > timelines > events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace JaltaVan
{
    public class USSequencer : MonoBehaviour
    {
        public float Duration = 10f;
        public bool IsLoopping;
        public bool IsPingPonging;
        public float PlaybackRate = 1f;
        public bool UpdateOnFixedUpdate;
        public int Version;

        public event Action<USSequencer> PlaybackStarted;
        public event Action<USSequencer> PlaybackStopped;
        public event Action<USSequencer> PlaybackPaused;
        public event Action<USSequencer> PlaybackFinished;

        private float m_runningTime;
        private bool m_playing;

        public bool IsPlaying
        {
            get { return m_playing; }
        }

        /// <summary>The play head in seconds; setting it moves every timeline there.</summary>
        public float RunningTime
        {
            get { return m_runningTime; }
            set
            {
                m_runningTime = Mathf.Clamp(value, 0f, Duration);
                foreach (USTimelineContainer c in TimelineContainers)
                {
                    foreach (USTimelineBase t in c.Timelines)
                    {
                        t.Process(m_runningTime, PlaybackRate);
                    }
                }
            }
        }

        public USTimelineContainer[] TimelineContainers
        {
            get { return GetComponentsInChildren<USTimelineContainer>(true); }
        }

        public void Play()
        {
            m_playing = true;
            if (PlaybackStarted != null)
            {
                PlaybackStarted(this);
            }
        }

        public void Pause()
        {
            m_playing = false;
            if (PlaybackPaused != null)
            {
                PlaybackPaused(this);
            }
        }

        /// <summary>Stops every timeline and puts the play head back at 0.</summary>
        public void Stop()
        {
            m_playing = false;
            ResetTimelines();
            m_runningTime = 0f;
            if (PlaybackStopped != null)
            {
                PlaybackStopped(this);
            }
        }

        private void ResetTimelines()
        {
            foreach (USTimelineContainer c in TimelineContainers)
            {
                foreach (USTimelineBase t in c.Timelines)
                {
                    t.StopTimeline();
                }
            }
        }

        private void Update()
        {
            if (!UpdateOnFixedUpdate)
            {
                Advance(Time.deltaTime);
            }
        }

        private void FixedUpdate()
        {
            if (UpdateOnFixedUpdate)
            {
                Advance(Time.deltaTime); // the engine loop runs one FixedUpdate a frame
            }
        }

        private void Advance(float deltaTime)
        {
            if (!m_playing)
            {
                return;
            }
            float time = m_runningTime + deltaTime * PlaybackRate;
            bool pastEnd = time >= Duration;
            bool pastStart = time <= 0f && PlaybackRate < 0f;
            RunningTime = time;
            if (!pastEnd && !pastStart)
            {
                return;
            }
            if (IsPingPonging)
            {
                PlaybackRate = -PlaybackRate;
            }
            else if (IsLoopping)
            {
                ResetTimelines();
                m_runningTime = 0f;
            }
            else
            {
                m_playing = false;
                if (PlaybackFinished != null)
                {
                    PlaybackFinished(this);
                }
            }
        }
    }

    /// <summary>The timelines that act on one object.</summary>
    public class USTimelineContainer : MonoBehaviour
    {
        public Transform AffectedObject;
        public string affectedObjectPath;
        public int Index;

        public USTimelineBase[] Timelines
        {
            get { return GetComponentsInChildren<USTimelineBase>(true); }
        }
    }

    public abstract class USTimelineBase : MonoBehaviour
    {
        public float elapsedTime;

        public Transform AffectedObject
        {
            get
            {
                USTimelineContainer c = GetComponentInParent<USTimelineContainer>();
                return c != null ? c.AffectedObject : null;
            }
        }

        public USSequencer Sequence
        {
            get { return GetComponentInParent<USSequencer>(); }
        }

        /// <summary>Brings the timeline to sequencerTime.</summary>
        internal abstract void Process(float sequencerTime, float playbackRate);

        /// <summary>Undoes what the timeline did and readies it to play again.</summary>
        internal abstract void StopTimeline();
    }

    /// <summary>Fires its events at their times; an event with a Duration is processed until it
    /// ends.</summary>
    public class USTimelineEvent : USTimelineBase
    {
        public USEventBase[] Events
        {
            get
            {
                USEventBase[] events = GetComponentsInChildren<USEventBase>(true);
                Array.Sort(events, (a, b) => a.FireTime.CompareTo(b.FireTime));
                return events;
            }
        }

        internal override void Process(float sequencerTime, float playbackRate)
        {
            elapsedTime = sequencerTime;
            foreach (USEventBase e in Events)
            {
                if (sequencerTime < e.FireTime)
                {
                    continue;
                }
                if (!e.m_fired)
                {
                    e.m_fired = true;
                    e.FireEvent();
                }
                if (e.m_ended)
                {
                    continue;
                }
                if (e.Duration > 0f && sequencerTime > e.FireTime + e.Duration)
                {
                    e.ProcessEvent(e.Duration);
                    e.m_ended = true;
                    e.EndEvent();
                }
                else
                {
                    e.ProcessEvent(sequencerTime - e.FireTime);
                }
            }
        }

        internal override void StopTimeline()
        {
            elapsedTime = 0f;
            foreach (USEventBase e in Events)
            {
                if (e.m_fired)
                {
                    e.StopEvent();
                }
                e.m_fired = false;
                e.m_ended = false;
            }
        }
    }

    /// <summary>Switches the active camera at each keyframe.</summary>
    public class USTimelineObserver : USTimelineBase
    {
        public List<USObserverKeyframe> baseStates = new List<USObserverKeyframe>();
        public List<USObserverKeyframe> observerKeyframes = new List<USObserverKeyframe>();
        public int layersToIgnore;

        private Camera m_active;

        internal override void Process(float sequencerTime, float playbackRate)
        {
            elapsedTime = sequencerTime;
            USObserverKeyframe current = null;
            foreach (USObserverKeyframe k in observerKeyframes)
            {
                if (k != null && k.FireTime <= sequencerTime && (current == null || k.FireTime >= current.FireTime))
                {
                    current = k;
                }
                if (k != null)
                {
                    k.fired = k.FireTime <= sequencerTime;
                }
            }
            Camera cam = current != null ? current.KeyframeCamera : null;
            if (cam != m_active)
            {
                if (m_active != null)
                {
                    m_active.enabled = false;
                }
                if (cam != null)
                {
                    cam.enabled = true;
                }
                m_active = cam;
            }
        }

        internal override void StopTimeline()
        {
            elapsedTime = 0f;
            foreach (USObserverKeyframe k in observerKeyframes)
            {
                if (k != null)
                {
                    k.fired = false;
                }
            }
            if (m_active != null)
            {
                m_active.enabled = false;
                m_active = null;
            }
        }
    }

    public class USObserverKeyframe : ScriptableObject
    {
        public string cameraPath;
        public bool fired;
        public float FireTime;
        public Camera KeyframeCamera;
    }

    /// <summary>Drives fields or properties of components from curves.</summary>
    public class USTimelineProperty : USTimelineBase
    {
        public List<USPropertyInfo> Properties = new List<USPropertyInfo>();

        internal override void Process(float sequencerTime, float playbackRate)
        {
            elapsedTime = sequencerTime;
            foreach (USPropertyInfo p in Properties)
            {
                if (p != null)
                {
                    p.SetValue(p.Evaluate(sequencerTime));
                }
            }
        }

        internal override void StopTimeline()
        {
            elapsedTime = 0f;
            foreach (USPropertyInfo p in Properties)
            {
                if (p != null)
                {
                    p.SetValue(p.BaseValue());
                }
            }
        }
    }

    public enum PropertyTypeInfo
    {
        None,
        Int,
        Long,
        Float,
        Double,
        Bool,
        Vec2,
        Vec3,
        Vec4,
        Quat,
        Colour,
    }

    /// <summary>One field or property of a component and the curves (one per channel) that drive
    /// it.</summary>
    public class USPropertyInfo : ScriptableObject
    {
        public string propertyName;
        public string fieldName;
        public Component Component;
        public PropertyTypeInfo PropertyType;
        public bool baseBool;
        public Color baseColour;
        public double baseDouble;
        public float baseFloat;
        public int baseInt;
        public long baseLong;
        public Quaternion baseQuat;
        public Vector2 baseVector2;
        public Vector3 baseVector3;
        public Vector4 baseVector4;
        public List<USInternalCurve> curves = new List<USInternalCurve>();

        private float Channel(int i, float time)
        {
            return curves != null && i < curves.Count && curves[i] != null ? curves[i].Evaluate(time) : 0f;
        }

        internal object Evaluate(float time)
        {
            switch (PropertyType)
            {
                case PropertyTypeInfo.Int: return (int)Channel(0, time);
                case PropertyTypeInfo.Long: return (long)Channel(0, time);
                case PropertyTypeInfo.Float: return Channel(0, time);
                case PropertyTypeInfo.Double: return (double)Channel(0, time);
                case PropertyTypeInfo.Bool: return Channel(0, time) >= 0.5f;
                case PropertyTypeInfo.Vec2: return new Vector2(Channel(0, time), Channel(1, time));
                case PropertyTypeInfo.Vec3: return new Vector3(Channel(0, time), Channel(1, time), Channel(2, time));
                case PropertyTypeInfo.Vec4: return new Vector4(Channel(0, time), Channel(1, time), Channel(2, time), Channel(3, time));
                case PropertyTypeInfo.Quat: return new Quaternion(Channel(0, time), Channel(1, time), Channel(2, time), Channel(3, time));
                case PropertyTypeInfo.Colour: return new Color(Channel(0, time), Channel(1, time), Channel(2, time), Channel(3, time));
                default: return null;
            }
        }

        internal object BaseValue()
        {
            switch (PropertyType)
            {
                case PropertyTypeInfo.Int: return baseInt;
                case PropertyTypeInfo.Long: return baseLong;
                case PropertyTypeInfo.Float: return baseFloat;
                case PropertyTypeInfo.Double: return baseDouble;
                case PropertyTypeInfo.Bool: return baseBool;
                case PropertyTypeInfo.Vec2: return baseVector2;
                case PropertyTypeInfo.Vec3: return baseVector3;
                case PropertyTypeInfo.Vec4: return baseVector4;
                case PropertyTypeInfo.Quat: return baseQuat;
                case PropertyTypeInfo.Colour: return baseColour;
                default: return null;
            }
        }

        internal void SetValue(object value)
        {
            if (value == null || Component == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = Component.GetType();
            if (!string.IsNullOrEmpty(fieldName))
            {
                FieldInfo f = type.GetField(fieldName, flags);
                if (f != null)
                {
                    f.SetValue(Component, value);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(propertyName))
            {
                PropertyInfo p = type.GetProperty(propertyName, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(Component, value, null);
                }
            }
        }
    }

    public class USInternalCurve : ScriptableObject
    {
        public float Duration;
        public AnimationCurve UnityAnimationCurve;

        internal float Evaluate(float time)
        {
            return UnityAnimationCurve != null ? UnityAnimationCurve.Evaluate(time) : 0f;
        }
    }

    public enum SplineOrientationMode
    {
    }

    /// <summary>The path through the keyframes of an object path timeline.</summary>
    public class Spline
    {
        public Color SplineColor = Color.white;
        internal readonly List<Vector3> Points = new List<Vector3>();

        /// <summary>The point at t (0..1), evenly spread over the segments.</summary>
        internal Vector3 GetPosition(float t)
        {
            if (Points.Count == 0)
            {
                return Vector3.zero;
            }
            if (Points.Count == 1)
            {
                return Points[0];
            }
            float f = Mathf.Clamp01(t) * (Points.Count - 1);
            int i = Mathf.Min((int)f, Points.Count - 2);
            return Vector3.Lerp(Points[i], Points[i + 1], f - i);
        }
    }

    public class SplineKeyframe : ScriptableObject
    {
        public Vector3 Position;
    }

    /// <summary>Moves the affected object along a path between StartTime and EndTime.</summary>
    public class USTimelineObjectPath : USTimelineBase
    {
        public float StartTime;
        public float EndTime;
        public List<SplineKeyframe> Keyframes = new List<SplineKeyframe>();
        public Transform LookAtTarget;
        public Vector3 SourcePosition;
        public Quaternion SourceRotation;
        public SplineOrientationMode SplineOrientationMode;
        public Spline ObjectSpline;

        public void BuildCurveFromKeyframes()
        {
            if (ObjectSpline == null)
            {
                ObjectSpline = new Spline();
            }
            ObjectSpline.Points.Clear();
            foreach (SplineKeyframe k in Keyframes)
            {
                if (k != null)
                {
                    ObjectSpline.Points.Add(k.Position);
                }
            }
        }

        internal override void Process(float sequencerTime, float playbackRate)
        {
            elapsedTime = sequencerTime;
            Transform target = AffectedObject;
            if (target == null || ObjectSpline == null || sequencerTime < StartTime)
            {
                return;
            }
            float span = EndTime - StartTime;
            float t = span > 0f ? (sequencerTime - StartTime) / span : 1f;
            target.position = ObjectSpline.GetPosition(t);
            if (LookAtTarget != null)
            {
                target.LookAt(LookAtTarget);
            }
        }

        internal override void StopTimeline()
        {
            elapsedTime = 0f;
            Transform target = AffectedObject;
            if (target != null)
            {
                target.position = SourcePosition;
                target.rotation = SourceRotation;
            }
        }
    }
}
