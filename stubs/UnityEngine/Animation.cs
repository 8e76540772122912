// Stand-in for the Unity engine: animation (Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve,
// Keyframe, Animator, RuntimeAnimatorController). Clip names, lengths, speeds, wrap modes and play state are kept and
// play time follows Time.time; nothing is posed or skinned; a placeholder model holds every clip asked for. AnimationCurve
// evaluates for real (Hermite between keys).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
        Default = 2,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2,
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1,
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = string.Empty;
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = string.Empty;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); }
        }

        /// <summary>
        /// SampleAnimation does nothing in this stub, unlike Unity, which poses the GameObject as
        /// the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationState
    {
        float m_Time;
        float m_StartedAt;
        bool m_Running;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            animation = owner;
            this.clip = clip;
            this.name = name;
        }

        internal Animation animation { get; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length => clip == null ? 0f : clip.length;

        internal void Start()
        {
            enabled = true;
            weight = 1f;
            m_Time = 0f;
            m_StartedAt = Time.time;
            m_Running = true;
        }

        internal void Halt()
        {
            enabled = false;
            m_Running = false;
            m_Time = time;
        }

        internal WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : animation.wrapMode;

        /// <summary>True while the state plays (a Once/Default clip stops at its end).</summary>
        internal bool Playing
        {
            get
            {
                if (!enabled) return false;
                WrapMode w = EffectiveWrap;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                return length <= 0f ? false : time < length;
            }
        }

        public float time
        {
            get { return m_Running ? m_Time + (Time.time - m_StartedAt) * speed : m_Time; }
            set { m_Time = value; m_StartedAt = Time.time; }
        }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.Playing) return true;
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.name == name) return s;
                // A placeholder model holds every clip asked for by name, as the real model holds its own.
                if (!gameObject.m_Placeholder) return null;
                AddClip(new AnimationClip { name = name }, name);
                return m_States[m_States.Count - 1];
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState(this, clip, newName));
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => ReferenceEquals(s.clip, clip)); }
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public bool Play() => clip != null && Play(clip.name, PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in m_States)
                if (!ReferenceEquals(s, target) && (mode == PlayMode.StopAll || s.layer == target.layer)) s.Halt();
            target.Start();
            return true;
        }
        /// <summary>
        /// CrossFade here starts the clip at once and ignores fadeLength, unlike Unity, which fades
        /// the other states out over that length.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        public AnimationState CrossFadeQueued(string animation) => CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => CrossFadeQueued(animation, fadeLength, queue, PlayMode.StopSameLayer);
        /// <summary>
        /// Unlike Unity, CrossFadeQueued and PlayQueued here play the clip at once instead of
        /// waiting for the others to finish, and they ignore fadeLength and the queue mode.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            Play(animation, mode);
            return this[animation];
        }
        public AnimationState PlayQueued(string animation) => CrossFadeQueued(animation, 0f);
        public AnimationState PlayQueued(string animation, QueueMode queue) => CrossFadeQueued(animation, 0f, queue);
        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        /// <summary>
        /// Blend here starts the state if needed and sets its weight at once, ignoring fadeLength,
        /// unlike Unity, which moves the weight towards targetWeight over that time.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            if (!s.enabled) s.Start();
            s.weight = targetWeight;
        }
        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.Playing;
        }
        public void Stop()
        {
            foreach (AnimationState s in m_States) s.Halt();
        }
        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.Halt();
        }
        public void Rewind()
        {
            foreach (AnimationState s in m_States) s.time = 0f;
        }
        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }
        /// <summary>
        /// Sample does nothing in this stub, unlike Unity, which applies the current state of every
        /// playing clip to the object.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; tangentMode = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public int tangentMode { get; set; }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == key.time) return -1;
                if (m_Keys[i].time > key.time)
                {
                    m_Keys.Insert(i, key);
                    return i;
                }
            }
            m_Keys.Add(key);
            return m_Keys.Count - 1;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, span = end - start;
            if (span > 0f)
            {
                if (time < start) time = Wrap(time, start, span, preWrapMode);
                else if (time > end) time = Wrap(time, start, span, postWrapMode);
            }
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
                default: return time;
            }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal int m_NameHash;
        internal float m_Length;
        internal float m_NormalizedTime;

        public int nameHash => m_NameHash;
        public float normalizedTime => m_NormalizedTime;
        /// <summary>
        /// In this stub every state has a length of 1 and loop is always false, unlike Unity, which
        /// reports the real length and loop setting of the state.
        /// </summary>
        public float length => m_Length;
        public bool loop => false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        int m_StateHash;
        float m_StateStart;

        public float speed { get; set; } = 1f;
        /// <summary>
        /// isInitialized is always true in this stub, while in Unity it is false until the Animator
        /// has been set up.
        /// </summary>
        public bool isInitialized => true;

        /// <summary>
        /// This stub computes its own hash, so the numbers it returns differ from Unity's, although
        /// the same name still gives the same number.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 23;
                foreach (char c in name ?? string.Empty) h = h * 31 + c;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        /// <summary>Enters the state with that name hash again from normalizedTime (the state's length is taken as 1 second).</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_StateHash = stateNameHash;
            m_StateStart = Time.time - normalizedTime / Math.Max(0.0001f, speed);
        }
        /// <summary>
        /// Animator.CrossFade here jumps straight into the state and ignores transitionDuration,
        /// unlike Unity, which blends between the two states.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void StopPlayback() { }
        public void Rebind() { m_StateHash = 0; }

        /// <summary>
        /// layerIndex is ignored in this stub: every layer reports the one state last entered by
        /// Play, while Unity keeps a state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float elapsed = (Time.time - m_StateStart) * speed;
            return new AnimatorStateInfo { m_NameHash = m_StateHash, m_Length = 1f, m_NormalizedTime = elapsed };
        }

        public bool GetBool(string name) => m_Params.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) => m_Params.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public int GetInteger(string name) => m_Params.TryGetValue(name, out object v) && v is int i ? i : 0;
    }

}
