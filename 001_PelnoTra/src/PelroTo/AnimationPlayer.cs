/*
 * Wraps a Unity Animation component to play clips by name at a combined speed. Each state's speed
 * is the requested clip speed times the application speed m_animSpeed times the value of the
 * ModSpeedStack modifiers, so SetAnimationSpeed, Freeze and Play all feed one product. Most
 * members need a component bound with Initialize(Animation) first. Play records the current clip
 * in an AnimationDefine and caches its AnimationState. Crossfading into the clip already playing
 * switches to queued mode, which GetCurrentPlayingAnimationState must account for. GetAllStates,
 * ApplyAllStates and PlayFrom capture state lists and then reapply them or resume from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelroTo;

namespace PelroTo
{
	/// <summary>
	/// Game Entity Animation modules
	/// </summary>
    public class AnimationPlayer
    {
        public const float DefaultCrossFadeTime     = 0.1f;
        public const float DefaultPlayingSpeed      = 1.0f;
        Animation            m_animation            = null;
        /// <summary>
        /// Cached state of the clip last started by Play. Members that need it refill it from the
        /// define's name when it is null.
        /// </summary>
        AnimationState       m_animationState       = null;
        /// <summary>
        /// Name, wrap mode, unscaled speed and queue flag of the current clip. The constructor
        /// creates it and it is never replaced, so Reset clears it in place.
        /// </summary>
        AnimationDefine      m_playingAnimationDefine = null;
        /// the normal speed which is given by application
        float               m_animSpeed             = 1.0f;

        /// <summary>
        /// Speed modifiers layered on top of m_animSpeed; Freeze pushes and pops entries here.
        /// </summary>
        ModSpeedStack       m_modSpeed              = new ModSpeedStack();

        public AnimationPlayer()
        {
            Initialize();
        }

        /// <summary>
        /// Copies only the speed settings. The component and current state are left alone, so the
        /// copied speed takes effect from the next Play or speed change.
        /// </summary>
        public void CopyAnimationSpeedInfo(AnimationPlayer other)
        {
            this.m_animSpeed = other.m_animSpeed;
            this.m_modSpeed.CopyFrom(other.m_modSpeed);
        }

        /// <summary>
        /// Resets the modifier stack with the new speed. Only when the speed actually changed and a
        /// clip is active does it rescale that clip's state from its recorded speed, and only then
        /// does it return true.
        /// </summary>
        public bool SetAnimationSpeed(float speed)
        {
            m_modSpeed.Reset(speed);
            if (m_animSpeed != speed)
            {
                m_animSpeed = speed;
                if (m_animationState != null)
                {
                    m_animationState.speed = m_playingAnimationDefine.speed * m_animSpeed * m_modSpeed.value;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Speed factor applied on top of each clip's own speed. PlayFrom divides by it so a saved
        /// state's speed is not scaled twice.
        /// </summary>
        public float baseSpeed { get { return m_animSpeed * m_modSpeed.value; } }
        private float ApplyModSpeed(float speed)
        {
            return m_modSpeed.Add(speed);
        }
        private float RemoveModSpeed(float speed)
        {
            return m_modSpeed.Remove(speed);
        }

        /// <summary>
        /// Pushes a zero modifier when enabling and pops it when disabling. It then writes the
        /// combined speed to the current state and every enabled state, so blended clips change
        /// together. Does nothing without a current state, and returns false in every case.
        /// </summary>
        public bool Freeze(bool enable)
        {
            if (m_animationState != null)
            {
                if (enable)
                {
                    this.ApplyModSpeed(0);
                }
                else
                {
                    this.RemoveModSpeed(0);
                }
                float speed = m_playingAnimationDefine.speed * m_animSpeed * m_modSpeed.value;
                m_animationState.speed = speed;
                // change speed of all actived aniamtions
                foreach (AnimationState state in m_animation)
                {
                    if (state != null && state.enabled == true)
                    {
                        state.speed = speed;
                    }
                }
            }    
            return false;
        }

        /// <summary>
        /// Reads AlwaysAnimate, and ignores writes, while no component is bound.
        /// </summary>
        public AnimationCullingType cullingType
        {
            get
            {
                if (m_animation != null)
                    return m_animation.cullingType;
                return AnimationCullingType.AlwaysAnimate;
            }
            set
            {
                if (m_animation != null)
		            m_animation.cullingType = value;
            }
        }
        /// <summary>
        /// Clears the cached state and define, then binds the component and enables it so clips can
        /// play.
        /// </summary>
        public void Initialize(Animation animationComponent)
        {
            Reset();
            m_animation = animationComponent;
            if (m_animation != null)
            {
                m_animation.enabled = true;
            }
        }
        /// <summary>
        /// The constructor calls this, and Reset relies on the define it creates.
        /// </summary>
        public void Initialize()
        {
            m_playingAnimationDefine = new AnimationDefine();
            m_playingAnimationDefine.Reset();
        }
        public void Reset()
        {
            m_animation             = null;
            m_animationState        = null;
            m_playingAnimationDefine.Reset();
        }

        /// <summary>
        /// Returns the clip length in real time at the current base speed: a 2 s clip at base speed
        /// 0.5 gives 4 s. A base speed of zero returns the raw length instead of dividing by zero.
        /// </summary>
        public float GetClipLength(string name)
        {
            if (m_animation != null)
            {
                AnimationClip clip = m_animation.GetClip(name);
                if (clip != null)
                {
                    float spd = m_animSpeed * m_modSpeed.value;
                    if (spd != 0)
                        return clip.length / spd;
                    else
                        return clip.length;
                }
            }
            return 0;
        }

        public bool HasClip(string name)
        {
            return m_animation != null && m_animation.GetClip(name) != null;
        }

        public bool AddClip(AnimationClip clip, string animationName)
        {
            if (m_animation == null || clip == null || string.IsNullOrEmpty(animationName))
                return false;
            m_animation.AddClip(clip, animationName);
            return true;
        }

        /// <summary>
        /// Refills the cached state from the define's name if needed. A missing state counts as
        /// ended, as does a normalized time of 1 or more.
        /// </summary>
        public bool IsAnimationEnd()
        {
            if (m_animationState == null)
            {
                m_animationState = m_animation[m_playingAnimationDefine.name];
            }
            
            if(m_animationState == null || m_animationState.normalizedTime >= 1)
            {
                return true;
            }
            return false;
        }

        public WrapMode AnimationWrapMode()
        {
            if (m_animationState != null)
            {
                return m_animationState.wrapMode;
            }
            return WrapMode.Default;
        }

        public bool ChangeCurrentAnimationWrapMode(WrapMode wrapMode)
        {
            if (null != m_animationState)
            {
                m_animationState.wrapMode = wrapMode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the bound component has a state with this name; Play refuses any name that
        /// fails this.
        /// </summary>
        public bool CheckAnimation(string name)
        {
            if (m_animation == null)
                return false;
            AnimationState tmpState = m_animation[name];
            if (tmpState == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prefers the cached state while it is enabled, falls back to the define's named state in
        /// queued mode, and returns null when neither is active.
        /// </summary>
        public AnimationState GetCurrentPlayingAnimationState()
        {
            if (m_animationState != null)
            {
                if (m_animationState.enabled)
                    return m_animationState;
            }
            if (m_playingAnimationDefine.queueMode && m_animation != null)
            {
                // Queue play mode? there is no animation state, try to get the first actived of channel0
                AnimationState state = m_animation[m_playingAnimationDefine.name];
                if (state != null && state.enabled)
                    return state;
            }
            return null;
        }

        /// <summary>
        /// Empty string when no state is active. A queued copy reports the name of its clip.
        /// </summary>
        public string GetCurrentPlayingAnimation()
        {
            AnimationState newState = GetCurrentPlayingAnimationState();
            if (newState != null)
                return newState.clip.name;
            return string.Empty;
        }

        public AnimationState GetAnimationState(string name)
        {
            if (m_animation != null)
                return m_animation[name];
            return null;
        }

        /// <summary>
        /// Counts as playing unless the state's time is 0 and the component reports nothing
        /// playing, so a stopped clip whose time is past 0 still returns true.
        /// </summary>
        public bool IsPlaying()
        {
            if (m_animation != null && m_animationState != null)
            {
                if (m_animationState.time == 0 && m_animation.isPlaying == false)
                    return false;
                return true;
            }
            return false;
        }

        public bool IsReady()
        {
            return (m_animation != null);
        }

        /// <summary>
        /// Sets the component's wrap mode to Once and stops every state. Needs a bound component,
        /// and always returns true.
        /// </summary>
        public bool ForceAnimationEnd()
        {
            m_animation.wrapMode = WrapMode.Once;
            m_animation.Stop();
            return true;
        }

        /// <summary>
        /// Copies the component's states into a new list for later use with ApplyAllStates or
        /// PlayFrom.
        /// </summary>
        public List<AnimationState> GetAllStates()
        {
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationState animState in m_animation)
            {
                states.Add(animState);
            }
            return states;
        }

        /// <summary>
        /// Disables every state, then restarts the saved state's clip without crossfade at its
        /// normalized time. Its speed is divided by baseSpeed because Play multiplies it back in:
        /// with base speed 2 and a saved speed of 3, Play receives 1.5 and sets 3. The exact time
        /// is copied afterwards. With no saved state, it crossfades to defaultAnim over 0.2 s at
        /// speed 1.
        /// </summary>
        public bool PlayFrom(AnimationState state, string defaultAnim)
        {
            if (m_animationState != null)
                m_animationState.enabled = false;
            foreach (AnimationState animState in m_animation)
            {
			    animState.enabled = false;
            }
            
            if (state != null)
		    {
			    bool result = this.Play(state.clip.name,
							    state.wrapMode,
							    false,
							    0,
							    this.baseSpeed != 0 ? state.speed / this.baseSpeed : state.speed,
							    state.normalizedTime);
			    AnimationState stateFind = m_animation[state.clip.name];
			    if(stateFind != null)
				    stateFind.time = state.time;
			    return result;
		    }
		    else
			    return this.Play(defaultAnim, WrapMode.Default, true, 0.2F, 1f, 0f);
        }

        /// <summary>
        /// Copies blend mode, layer, time, weight, wrap mode and speed from each saved state to the
        /// state with the same name here. States whose name differs from their clip's name are then
        /// applied a second time, onto the state named after their clip.
        /// </summary>
        public void ApplyAllStates(List<AnimationState> states, string curPlaying)
        {
            List<AnimationState> crossfadingStates = null;
            for (int ix = 0; ix < states.Count; ++ix)
            {
                AnimationState state = states[ix];
                if (state.name != state.clip.name)
                {
                    if (crossfadingStates == null)
                        crossfadingStates = new List<AnimationState>();
                    crossfadingStates.Add(state);
                }
                AnimationState stateFind = m_animation[state.name];
                if (stateFind != null)
                {
                    stateFind.blendMode = state.blendMode;
                    stateFind.enabled = state.enabled;
                    stateFind.layer = state.layer;
                    stateFind.normalizedSpeed = state.normalizedSpeed;
                    // Keeps only the fractional part of the saved time: 2.3 becomes 0.3.
                    stateFind.normalizedTime = state.normalizedTime % 1.0f;
                    stateFind.weight = state.weight;
                    stateFind.wrapMode = state.wrapMode;
                    stateFind.speed = state.speed;
                    // Looping states other than curPlaying switch to Once, so they stop after
                    // their current cycle instead of looping behind it.
                    if(!string.IsNullOrEmpty(curPlaying) && curPlaying != state.name && stateFind.wrapMode == WrapMode.Loop)
                        stateFind.wrapMode = WrapMode.Once;
                }
            }
            if (crossfadingStates != null)
            {
                states = crossfadingStates;
                for (int ix = 0; ix < states.Count; ++ix)
                {
                    AnimationState state = states[ix];
                    AnimationState stateFind = m_animation[state.clip.name];
                    if (stateFind != null)
                    {
                        stateFind.blendMode = state.blendMode;
                        stateFind.enabled = state.enabled;
                        stateFind.layer = state.layer;
                        stateFind.wrapMode = state.wrapMode;
                        stateFind.normalizedSpeed = state.normalizedSpeed;
                        stateFind.normalizedTime = state.normalizedTime % 1.0f;
                        stateFind.weight = state.weight;
                        stateFind.speed = state.speed;
                        if(!string.IsNullOrEmpty(curPlaying) && curPlaying != state.clip.name && stateFind.wrapMode == WrapMode.Loop)
                            stateFind.wrapMode = WrapMode.Once;
                    }
                }
            }
            // Records curPlaying as the current clip, or an empty string for null, so later
            // lookups by name find it.
            m_playingAnimationDefine.name = curPlaying == null ? string.Empty : curPlaying;
        }

        /// <summary>
        /// Jumps the current state to its end, refilling it from the define's name if needed;
        /// always returns true.
        /// </summary>
        public bool PlayToEnd()
        {
            if (m_animationState == null)
            {
                m_animationState = m_animation[m_playingAnimationDefine.name];
            }

            if (m_animationState != null)
            {
                m_animationState.time = m_animationState.length;
            }
            return true;
        }
        /// set the animation to be the default state ready to play.
        public void Play(AnimationDefine animationDefine)
        {
            // Forwards the define's settings. Normalized time is not passed, so playback starts at
            // 0.
            Play(animationDefine.name, animationDefine.wrapMode, animationDefine.isCrossFade, animationDefine.crossFadeTime, animationDefine.speed);
        }

        /// <summary>
        /// Uses the same speed formula as Play, but the define's recorded speed is not updated, so
        /// SetAnimationSpeed and Freeze later recompute from the old value.
        /// </summary>
        public bool SetCurrentSpeed(float speed)
        {
            if (m_animationState != null)
            {
                m_animationState.speed = speed * m_animSpeed * m_modSpeed.value;
                return true;
            }
            return false;
        }

        public void Sample()
        {
            m_animation.Sample();
        }

        /// <summary>
        /// Returns false for a name with no state. Without crossfade, the clip starts at once.
        /// Crossfading into the clip already playing sets the old state to Once and fades in a new
        /// queued copy with PlayNow, marking queued mode. Otherwise a normal crossfade stops other
        /// clips on the same layer.
        /// </summary>
        public bool Play(string animationName, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true, float crossFadeTime = 0.2f, float speed = DefaultPlayingSpeed, float normalizedTime = 0)
        {
            if (!CheckAnimation(animationName))
            {
                return false;
            }
            // Combined speed: a clip speed of 1.5 with application speed 2 and a modifier value of
            // 1 gives 3.
            float spd = speed * m_animSpeed * m_modSpeed.value;

            AnimationState previousAnimationState = m_animationState;
            if (!isCrossFade)
            {
                m_playingAnimationDefine.queueMode = false;
                m_animation.Play(animationName);
                m_animationState = m_animation[animationName];
            }
            else if (previousAnimationState != null && previousAnimationState.enabled
                && previousAnimationState.clip.name == animationName)
            {
                previousAnimationState.speed = spd;

                previousAnimationState.wrapMode = WrapMode.Once;
                m_animationState = m_animation.CrossFadeQueued(animationName, crossFadeTime, QueueMode.PlayNow, PlayMode.StopSameLayer);
                m_playingAnimationDefine.queueMode = true;
            }
            else
            {
                if (previousAnimationState != null && previousAnimationState.enabled == true)
                {
                    // The previous state, which is fading out, also gets the new speed.
                    previousAnimationState.speed = spd;
                }
                m_playingAnimationDefine.queueMode = false;

                m_animation.CrossFade(animationName, crossFadeTime, PlayMode.StopSameLayer);
                m_animationState = m_animation[animationName];
            }

            // Overrides what the play call set, including moving time to normalizedTime.
            m_animationState.speed              = spd;
            m_animationState.normalizedTime     = normalizedTime;
            m_animationState.wrapMode           = wrapMode;
            m_playingAnimationDefine.name       = animationName;
            m_playingAnimationDefine.wrapMode   = wrapMode;
            m_playingAnimationDefine.isCrossFade = isCrossFade;
	        m_playingAnimationDefine.normalizedTime = normalizedTime;
            // Stores the unscaled speed so SetAnimationSpeed and Freeze can rescale from it.
            m_playingAnimationDefine.speed      = speed;
            return true;
        }
    }
}
