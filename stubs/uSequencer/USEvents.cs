// Stand-in for uSequencer (the cutscene sequencer): the event base, its attributes and the
// built-in events a sequence can hold.
using System;
using UnityEngine;

namespace JaltaVan
{
    /// <summary>Where an event sits in the editor's add-event menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        public readonly string EventPath;

        public USequencerEventAttribute(string eventPath)
        {
            EventPath = eventPath;
        }
    }

    /// <summary>The name an event shows in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public readonly string FriendlyName;

        public USequencerFriendlyNameAttribute(string friendlyName)
        {
            FriendlyName = friendlyName;
        }
    }

    /// <summary>An event on an event timeline: fired at FireTime, then processed every frame
    /// until FireTime + Duration (a Duration below 0 fires once and lasts).</summary>
    public abstract class USEventBase : MonoBehaviour
    {
        public enum UILayer
        {
        }

        public float FireTime;
        public float Duration = -1f;
        public bool FireOnSkip;

        internal bool m_fired;
        internal bool m_ended;

        /// <summary>The object of the container this event's timeline belongs to.</summary>
        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer c = GetComponentInParent<USTimelineContainer>();
                return c != null && c.AffectedObject != null ? c.AffectedObject.gameObject : null;
            }
        }

        public USSequencer Sequence
        {
            get { return GetComponentInParent<USSequencer>(); }
        }

        public abstract void FireEvent();

        /// <summary>runningTime: seconds since FireTime.</summary>
        public abstract void ProcessEvent(float runningTime);

        public virtual void EndEvent()
        {
        }

        public virtual void StopEvent()
        {
        }
    }

    public class USPlayAnimEvent : USEventBase
    {
        public WrapMode wrapMode;
        public float playbackSpeed = 1f;
        private string animationClipName;

        public string GetAnimationClipName()
        {
            return animationClipName;
        }

        public void SetAnimationClipName(string name)
        {
            animationClipName = name;
        }

        public override void FireEvent()
        {
            Animation anim = AffectedObject != null ? AffectedObject.GetComponent<Animation>() : null;
            if (anim == null || string.IsNullOrEmpty(animationClipName) || anim[animationClipName] == null)
            {
                return;
            }
            anim[animationClipName].wrapMode = wrapMode;
            anim[animationClipName].speed = playbackSpeed;
            anim.Play(animationClipName);
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            Animation anim = AffectedObject != null ? AffectedObject.GetComponent<Animation>() : null;
            if (anim != null)
            {
                anim.Stop();
            }
        }
    }

    public class USPlayAdvancedAnimEvent : USEventBase
    {
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float playbackSpeed = 1f;
        public float animationWeight = 1f;
        public int animationLayer;
        private string animationClipName;

        public string GetAnimationClipName()
        {
            return animationClipName;
        }

        public void SetAnimationClipName(string name)
        {
            animationClipName = name;
        }

        public override void FireEvent()
        {
            Animation anim = AffectedObject != null ? AffectedObject.GetComponent<Animation>() : null;
            if (anim == null || string.IsNullOrEmpty(animationClipName) || anim[animationClipName] == null)
            {
                return;
            }
            AnimationState state = anim[animationClipName];
            state.wrapMode = wrapMode;
            state.blendMode = blendMode;
            state.speed = playbackSpeed;
            state.layer = animationLayer;
            anim.Blend(animationClipName, animationWeight);
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            Animation anim = AffectedObject != null ? AffectedObject.GetComponent<Animation>() : null;
            if (anim != null)
            {
                anim.Stop();
            }
        }
    }

    public class USTimeScaleEvent : USEventBase
    {
        public AnimationCurve scaleCurve;
        private float m_prevScale = -1f;

        public override void FireEvent()
        {
            m_prevScale = Time.timeScale;
        }

        public override void ProcessEvent(float runningTime)
        {
            if (scaleCurve != null)
            {
                Time.timeScale = Mathf.Max(0f, scaleCurve.Evaluate(runningTime));
            }
        }

        public override void StopEvent()
        {
            if (m_prevScale >= 0f)
            {
                Time.timeScale = m_prevScale;
                m_prevScale = -1f;
            }
        }
    }

    public class USMessageEvent : USEventBase
    {
        public string message = string.Empty;

        public override void FireEvent()
        {
            Debug.Log(message);
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USChangeColor : USEventBase
    {
        public Color newColor = Color.white;
        private Color m_prevColor;
        private Material m_material;

        public override void FireEvent()
        {
            Renderer r = AffectedObject != null ? AffectedObject.GetComponent<Renderer>() : null;
            m_material = r != null ? r.material : null;
            if (m_material != null)
            {
                m_prevColor = m_material.color;
                m_material.color = newColor;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (m_material != null)
            {
                m_material.color = m_prevColor;
                m_material = null;
            }
        }
    }

    public class USMeshRenderDisable : USEventBase
    {
        public bool enable;
        private Renderer m_renderer;
        private bool m_prevEnabled;

        public override void FireEvent()
        {
            m_renderer = AffectedObject != null ? AffectedObject.GetComponent<Renderer>() : null;
            if (m_renderer != null)
            {
                m_prevEnabled = m_renderer.enabled;
                m_renderer.enabled = enable;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (m_renderer != null)
            {
                m_renderer.enabled = m_prevEnabled;
                m_renderer = null;
            }
        }
    }

    /// <summary>Blends the object onto objectToMatch's place as inCurve rises from 0 to 1.</summary>
    public class USMatchObjectEvent : USEventBase
    {
        public GameObject objectToMatch;
        public AnimationCurve inCurve;
        private Vector3 m_startPos;
        private Quaternion m_startRot;

        public override void FireEvent()
        {
            if (AffectedObject != null)
            {
                m_startPos = AffectedObject.transform.position;
                m_startRot = AffectedObject.transform.rotation;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
            if (AffectedObject == null || objectToMatch == null)
            {
                return;
            }
            float w = inCurve != null ? inCurve.Evaluate(runningTime) : 1f;
            Transform t = AffectedObject.transform;
            t.position = Vector3.Lerp(m_startPos, objectToMatch.transform.position, w);
            t.rotation = Quaternion.Slerp(m_startRot, objectToMatch.transform.rotation, w);
        }

        public override void StopEvent()
        {
            if (AffectedObject != null)
            {
                AffectedObject.transform.position = m_startPos;
                AffectedObject.transform.rotation = m_startRot;
            }
        }
    }

    public class USWarpToObject : USEventBase
    {
        public GameObject objectToWarpTo;
        public bool useObjectRotation;

        public override void FireEvent()
        {
            if (AffectedObject == null || objectToWarpTo == null)
            {
                return;
            }
            AffectedObject.transform.position = objectToWarpTo.transform.position;
            if (useObjectRotation)
            {
                AffectedObject.transform.rotation = objectToWarpTo.transform.rotation;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USParentAndResetObjectEvent : USEventBase
    {
        public Transform parent;
        public Transform child;

        public override void FireEvent()
        {
            if (child == null)
            {
                return;
            }
            child.parent = parent;
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USSendMessageEvent : USEventBase
    {
        public GameObject receiver;
        public string action = string.Empty;

        public override void FireEvent()
        {
            if (receiver != null && !string.IsNullOrEmpty(action))
            {
                receiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USPlaySequenceEvent : USEventBase
    {
        public USSequencer sequence;
        public bool restartSequencer;

        public override void FireEvent()
        {
            if (sequence == null)
            {
                return;
            }
            if (restartSequencer)
            {
                sequence.Stop();
            }
            sequence.Play();
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USPauseSequenceEvent : USEventBase
    {
        public USSequencer sequence;

        public override void FireEvent()
        {
            if (sequence != null)
            {
                sequence.Pause();
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USSkipSequenceEvent : USEventBase
    {
        public USSequencer sequence;
        public bool skipToEnd = true;
        public float skipToTime = -1f;

        public override void FireEvent()
        {
            if (sequence == null)
            {
                return;
            }
            if (skipToEnd)
            {
                sequence.RunningTime = sequence.Duration;
            }
            else if (skipToTime >= 0f)
            {
                sequence.RunningTime = skipToTime;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USStopSequenceEvent : USEventBase
    {
        public USSequencer sequence;

        public override void FireEvent()
        {
            if (sequence != null)
            {
                sequence.Stop();
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USSetPlaybackRateEvent : USEventBase
    {
        public USSequencer sequence;
        public float playbackRate = 1f;
        private float m_prevRate;

        public override void FireEvent()
        {
            if (sequence != null)
            {
                m_prevRate = sequence.PlaybackRate;
                sequence.PlaybackRate = playbackRate;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (sequence != null)
            {
                sequence.PlaybackRate = m_prevRate;
            }
        }
    }

    public class USEnableObjectEvent : USEventBase
    {
        public bool enable;
        private bool m_prevState;

        public override void FireEvent()
        {
            if (AffectedObject != null)
            {
                m_prevState = AffectedObject.activeSelf;
                AffectedObject.SetActive(enable);
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (AffectedObject != null)
            {
                AffectedObject.SetActive(m_prevState);
            }
        }
    }

    public class USAttachToParentEvent : USEventBase
    {
        public Transform parentObject;
        private Transform m_prevParent;

        public override void FireEvent()
        {
            if (AffectedObject != null)
            {
                m_prevParent = AffectedObject.transform.parent;
                AffectedObject.transform.parent = parentObject;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (AffectedObject != null)
            {
                AffectedObject.transform.parent = m_prevParent;
            }
        }
    }

    /// <summary>Works out the screen fade over time (fadeCurve gives the alpha of fadeColour);
    /// there is no screen to draw it on.</summary>
    public class USFadeScreenEvent : USEventBase
    {
        public UILayer uiLayer;
        public AnimationCurve fadeCurve;
        public Color fadeColour = Color.black;
        private Color m_current;

        public override void FireEvent()
        {
            m_current = fadeColour;
            m_current.a = 0f;
        }

        public override void ProcessEvent(float runningTime)
        {
            m_current = fadeColour;
            m_current.a = fadeCurve != null ? fadeCurve.Evaluate(runningTime) : 0f;
        }

        public override void StopEvent()
        {
            m_current.a = 0f;
        }
    }

    public class USFadeAudioEvent : USEventBase
    {
        public AnimationCurve fadeCurve;
        private float m_prevVolume = -1f;

        public override void FireEvent()
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source != null)
            {
                m_prevVolume = source.volume;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source != null && fadeCurve != null)
            {
                source.volume = fadeCurve.Evaluate(runningTime);
            }
        }

        public override void StopEvent()
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source != null && m_prevVolume >= 0f)
            {
                source.volume = m_prevVolume;
            }
        }
    }

    public class USPauseResumeAudioEvent : USEventBase
    {
        public bool pause = true;

        public override void FireEvent()
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source == null)
            {
                return;
            }
            if (pause)
            {
                source.Pause();
            }
            else
            {
                source.Play();
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }

    public class USPlayAudioEvent : USEventBase
    {
        public AudioClip audioClip;
        public bool loop;

        public override void FireEvent()
        {
            if (AffectedObject == null || audioClip == null)
            {
                return;
            }
            AudioSource source = AffectedObject.GetComponent<AudioSource>();
            if (source == null)
            {
                source = AffectedObject.AddComponent<AudioSource>();
            }
            source.clip = audioClip;
            source.loop = loop;
            source.Play();
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    public class USStopAudioEvent : USEventBase
    {
        public override void FireEvent()
        {
            AudioSource source = AffectedObject != null ? AffectedObject.GetComponent<AudioSource>() : null;
            if (source != null)
            {
                source.Stop();
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }
    }
}
