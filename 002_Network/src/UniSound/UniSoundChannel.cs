/*
 * Wraps one Unity AudioSource slot, identified by an index, for the sound system. Setters store
 * volume, pan, priority and play type locally and mark each change in m_commitFlag; Commit then
 * pushes only the marked properties to the AudioSource, scaling volume by the system's category
 * and master volumes. Update is meant to be polled: when the source has finished and is not
 * paused, it notifies the listener with Stop, detaches the source and drops the buffer reference;
 * otherwise it commits. Stop, Pause and Resume drive the AudioSource and send matching listener
 * events. GetState and SetState snapshot and restore a channel.
 */
using UnityEngine;

namespace UniSound
{
public class UniSoundChannel
{
    ///////////////////////////////////////////////////////////////////////
    ///Constructors
    ///////////////////////////////////////////////////////////////////////
    public UniSoundChannel(UniSoundSystemCore system, SoundSourceType type, int index)
    {
        m_system = system;
        m_sourceType = type;

        m_channelIndex = index;

        // m_initParams starts as a zeroed struct from new PlayParams(), so construction sets
        // volume and pan to 0 unless initParams is assigned and SetInitParams is called again.
        SetInitParams();
    }

    public HSndErr Update()
    {
        if(m_channel == null)
        {
            return HSndErr.OK;
        }
        // A non-negative pause time counts as playing, so a paused channel is not reclaimed.
        bool isPlaying = m_channel.isPlaying || m_pauseTime >= 0;
        if(isPlaying == false)
        {
            if(m_listener != null)
            {
                SoundEventMessage msg = new SoundEventMessage(SEMsgType.Stop);
                m_listener(this, ref msg);
            }
            // The clip is cleared before the source is detached, so the AudioSource no longer
            // references the clip.
            m_channel.clip = null;
            m_channel = null;
            m_valid = false;
            if (m_soundBuffer != null)
            {
                m_soundBuffer.DecRef();
                m_soundBuffer = null;
            }
            m_playing = false;
            return HSndErr.OK;
        }
        Commit();
        return HSndErr.OK;
    }
	
	/// <summary>
	/// Reports the clip's total length in seconds, not the playback position. GetData may start a
	/// load; the call fails with 0 when there is no buffer or clip.
	/// </summary>
	public HSndErr GetTime (out float time)
	{
		if (m_soundBuffer != null)
		{
			AudioClip clip = m_soundBuffer.GetData();
			if(clip != null)
			{
                time = clip.length;
                return HSndErr.OK;
			}
		}
        time = 0;
        return HSndErr.FAIL;
	}

    /// <summary>
    /// Sends Stop only if the source is audibly playing, so a paused channel is released silently.
    /// Does nothing when no source is attached.
    /// </summary>
    public HSndErr Release()
    {
        if (m_channel != null)
        {

            if(m_channel.isPlaying)
            {
                m_channel.Stop();
                if(m_listener != null)
                {
                    SoundEventMessage msg = new SoundEventMessage(SEMsgType.Stop);
                    m_listener(this, ref msg);
                }
            }
            m_channel.clip = null;
            m_playing = false;
            m_pauseTime = -1;
            m_channel = null;
            m_valid = false;
            if (m_soundBuffer != null)
            {
                m_soundBuffer.DecRef();
                m_soundBuffer = null;
            }
        }
        return HSndErr.OK;
    }
    ///////////////////////////////////////////////////////////////////////
    ///Basic Setter and Getter
    ///////////////////////////////////////////////////////////////////////
    public UniSoundSystemCore GetSystem()
    {
        return m_system;
    }

    public SoundPlayType GetPlayType()
    {
        return m_playType;
    }

    public void SetPlayType(SoundPlayType type, int repeatTimes = 0)
    {
        // Marks the property dirty only on a real change, which avoids needless commits.
        if(m_playType != type || m_repeatTimes != repeatTimes)
        {
            m_playType = type;
            m_repeatTimes = repeatTimes;

            m_commitFlag |= ChannelPropertyChangeFlag.PlayTypeChangedBit;
        }
    }

    public float GetVolume()
    {
        return m_volume;
    }
    public void SetVolume(float volume)
    {
        // Clamped to [0,1]: 1.3 becomes 1.0, then the volume bit is set only if the value differs.
        if (volume < 0.0f) volume = 0.0f;
        else if (volume > 1.0f) volume = 1.0f;

        if (m_volume != volume)
        {
            m_volume = volume;

            m_commitFlag |= ChannelPropertyChangeFlag.VolumeChangedBit;
        }
    }

    public float GetDefaultVolume()
    {
        return m_initParams.volume;
    }

    public int GetPriority()
    {
        return m_priority;
    }
    public void SetPriority(int priority)
    {
		priority = 0;
        if(m_priority != priority)
        {
            m_priority = priority;

            m_commitFlag |= ChannelPropertyChangeFlag.PriorityChangedBit;
        }
    }

    public float GetPan()
    {
        return m_pan;
    }
    public void SetPan(float pan)
    {
        // Clamped to [-1,1]: -2 becomes -1.
        if (pan < -1.0f) pan = -1.0f;
        if (pan > 1.0f) pan = 1.0f;

        if (m_pan != pan)
        {

            m_pan = pan;

            m_commitFlag |= ChannelPropertyChangeFlag.PanChangedBit;
        }
    }

    public SoundSourceType GetSourceType()
    {
        return m_sourceType;
    }

    public UnityEngine.AudioSource channel
    {
        get
        {
            return m_channel;
        }
        set
        {
            m_channel = value;
        }
    }

    public int channelIndex
    {
        get
        {
            return m_channelIndex;
        }
    }

    public float GetDefaultPan()
    {
        return m_initParams.pan;
    }

    public SoundEventNotify_Callback listener
    {
        get
        {
            return m_listener;
        }
        set
        {
            m_listener = value;
        }
    }

    public bool valid
    {
        get
        {
            return m_valid;
        }
        set
        {
            m_valid = value;
        }
    }
    public bool IsValid()
    {
        return m_valid;
    }

    public bool IsPlaying()
    {
        return m_valid && m_playing;
    }

    public UniSoundBuffer soundBuffer
    {
        get
        {
            return m_soundBuffer;
        }
        // The old buffer's count drops before the new one is added; assigning the same buffer
        // again nets to zero.
        set
        {
            if(m_soundBuffer != null)
            {
                m_soundBuffer.DecRef();
            }
            m_soundBuffer = value;

            if (m_soundBuffer != null)
            {
                m_soundBuffer.AddRef();
            }
        }
    }

    public PlayParams initParams
    {
        get
        {
            return m_initParams;
        }
        set
        {
            m_initParams = value;
        }
    }

    public bool isPlay
    {
        get
        {
            return m_playing;
        }
        set
        {
            m_playing = value;
        }
    }

    public ChannelPropertyChangeFlag commitFlag
    {
        get
        {
            return m_commitFlag;
        }
        set
        {
            m_commitFlag = value;
        }
    }

    /// <summary>
    /// ORs bits into the pending set, whereas DirtyAll replaces the whole set.
    /// </summary>
    public void Dirty(ChannelPropertyChangeFlag commitFlag)
    {
        m_commitFlag |= commitFlag;
    }

    public void DirtyAll()
    {
        m_commitFlag = ChannelPropertyChangeFlag.AllChanged;
    }

    ///////////////////////////////////////////////////////////////////////
    ///ChannelControlCore
    ///////////////////////////////////////////////////////////////////////
    public HSndErr Stop()
    {
        if (m_channel == null)
        {
            return HSndErr.FAIL;
        }
        else
        {
            // Volume goes to 0 and the source pauses before Stop.
            m_channel.volume = 0;
            m_channel.Pause();
            m_channel.Stop();
            m_playing = false;
            m_channel.clip = null;
            m_channel = null;
            m_valid = false;
            m_pauseTime = -1;

            // The listener runs after the source is detached but before the buffer reference is
            // dropped, so it can still read soundBuffer.
            if (m_listener != null)
            {
                SoundEventMessage msg = new SoundEventMessage(SEMsgType.Stop);
                m_listener(this, ref msg);
            }

            if (m_soundBuffer != null)
            {
                m_soundBuffer.DecRef();
                m_soundBuffer = null;
            }
        }
        return HSndErr.OK;
    }
    public HSndErr Pause()
    {
        if (m_channel == null)
        {
            return HSndErr.FAIL;
        }
        else
        {  
            m_channel.Pause();
            // Saving the position keeps Update from reclaiming the channel and lets Resume seek
            // back to it.
            m_pauseTime = m_channel.time;
            m_playing = false;

            if (m_listener != null)
            {
                SoundEventMessage msg = new SoundEventMessage(SEMsgType.Pause);
                m_listener(this, ref msg);
            }
        }

        return HSndErr.OK;
    }
    public HSndErr Resume()
    {
        if (m_channel == null)
        {
            return HSndErr.FAIL;
        }
        else if (m_channel.isPlaying == false || m_playing == false)
        {
            m_channel.Play();
            m_channel.time = m_pauseTime;
            m_pauseTime = -1;
            m_playing = m_channel.isPlaying;
            if(m_listener != null)
            {
                SoundEventMessage msg = new SoundEventMessage(SEMsgType.Resume);
                m_listener(this, ref msg);
            }
         }
         return HSndErr.OK;
    }

    /// <summary>
    /// Only reports whether a source is attached; nothing is changed.
    /// </summary>
    public HSndErr Reset()
    {
        if(m_channel == null)
        {
            return HSndErr.FAIL;
        }
        return HSndErr.OK;
    }

    public int GetUsedID()
    {
        return m_channelUsedGUID;
    }
    ///////////////////////////////////////////////////////////////////////
    ///ChannelControlCore extend
    ///////////////////////////////////////////////////////////////////////
    public void SetInitParams()
    {
        SetPlayType(m_initParams.playType, m_initParams.repeatTimes);
        SetPan(m_initParams.pan);
        SetPriority(m_initParams.priority);
        SetVolume(m_initParams.volume);

        m_repeatCount = 0;
    }

    /// <summary>
    /// An invalid channel yields a zeroed state and INVALID_CALL. isPause is the inverse of
    /// m_playing, so a stopped channel also reports paused.
    /// </summary>
    public HSndErr GetState(out ChannelState state)
    {
        if (!m_valid)
        {
            ChannelState tSt;
            tSt = new ChannelState();
            state = tSt;
            return HSndErr.INVALID_CALL;
        }

        state.channelIndex = m_channelIndex;
        state.channelUsedGUID = m_channelUsedGUID;
        state.playType = m_playType;
        state.volume = m_volume;
        state.priority = m_priority;
        state.pan = m_pan;
        state.isPause = !m_playing;
        state.commitFlag = m_commitFlag;
        state.repeatCound = m_repeatCount;
        state.repeatTimes = m_repeatTimes;
        state.initParams = m_initParams;
        return HSndErr.OK;
    }

    /// <summary>
    /// Dirty bits that were pending before the call are discarded. After Commit, the state is
    /// toggled when the requested pause differs from the current one: for example, isPause true
    /// while m_playing is true calls Pause.
    /// </summary>
    public HSndErr SetState(ChannelState state)
    {
        HSndErr ret = HSndErr.OK;
        // Each changed property adds its bit to the flag, so every difference found stays set.
        m_commitFlag = ChannelPropertyChangeFlag.None;
        m_initParams = state.initParams;
        if (m_playType != state.playType)
        {
            m_commitFlag |= ChannelPropertyChangeFlag.PlayTypeChangedBit;
            m_playType = state.playType;
        }
        if (m_volume != state.volume)
        {
            m_commitFlag |= ChannelPropertyChangeFlag.VolumeChangedBit;
            m_volume = state.volume;
        }
        if (m_priority != state.priority)
        {
            m_commitFlag |= ChannelPropertyChangeFlag.PriorityChangedBit;
            m_priority = state.priority;
        }
        if (m_pan != state.pan)
        {
            m_commitFlag |= ChannelPropertyChangeFlag.PanChangedBit;
            m_pan = state.pan;
        }
        
        // Repeat values are copied without any dirty bit.
        m_repeatCount = state.repeatCound;
        m_repeatTimes = state.repeatTimes;
        Commit();
        if (state.isPause == m_playing)
        {
            if (state.isPause)
            {
                ret = Pause();
            }
            else
            {
                ret = Resume();
            }
        }
        return ret;
    }

    public SoundEventNotify_Callback GetListener()
    {
        return m_listener;
    }

    public void SetListener(SoundEventNotify_Callback listener)
    {
        m_listener = listener;
    }
    ///////////////////////////////////////////////////////////////////////
    ///COMMIT
    ///////////////////////////////////////////////////////////////////////
    public HSndErr Commit()
    {
        if (m_commitFlag == ChannelPropertyChangeFlag.None)
        {
            return HSndErr.OK;
        }
        if (m_channel == null)
        {
            return HSndErr.FAIL;
        }

        if (m_initParams.immutable>1)
        {
            m_commitFlag = ChannelPropertyChangeFlag.None;
            return HSndErr.OK;
        }

        // Volume is recomputed for a volume, global-volume or position change. Example: m_volume
        // 0.5 with a category scale of 0.8 and master 1.0 gives 0.4.
        if ((m_commitFlag & ChannelPropertyChangeFlag.VolumeChangedBit)!=0
            || (m_commitFlag & ChannelPropertyChangeFlag.GlobalVolumeChangedBit)!=0
            || (m_commitFlag & ChannelPropertyChangeFlag.PositionChangedBit)!=0)
        {
            float volumeScale = 1.0f;
            switch (m_initParams.soundType)
            {
                case SoundType.Normal:
                    // Nonzero immutable uses the global volume for the category; otherwise it uses
                    // the system's current volume for the category.
                    volumeScale = m_initParams.immutable != 0 ? m_system.GetGlobalVolume(SoundType.Normal) : m_system.GetCurrentSFXVolume();
                    break;
                case SoundType.Music:
                    volumeScale = m_initParams.immutable != 0 ? m_system.GetGlobalVolume(SoundType.Music) : m_system.GetCurrentMusicVolume();
                    break;
                case SoundType.Speech:
                    volumeScale = m_initParams.immutable != 0 ? m_system.GetGlobalVolume(SoundType.Speech) : m_system.GetCurrentSpeechVolume();
                    break;
                case SoundType.Ambient:
                    volumeScale = m_initParams.immutable != 0 ? m_system.GetGlobalVolume(SoundType.Ambient) : m_system.GetCurrentAmbientVolume();
                    break;
                // Unlisted sound types scale like Normal.
                default:
                    volumeScale = m_initParams.immutable != 0 ? m_system.GetGlobalVolume(SoundType.Normal) : m_system.GetCurrentSFXVolume();
                    break;
            }
            m_channel.volume = m_volume * volumeScale * m_system.GetMasterVolumeScale();
        }

        if ((m_commitFlag & ChannelPropertyChangeFlag.PriorityChangedBit) != 0)
        {
            m_channel.priority = m_priority;
        }

        // Pan is reapplied on a position change as well as on a pan change.
        if ((m_commitFlag & ChannelPropertyChangeFlag.PanChangedBit)!=0
            || (m_commitFlag & ChannelPropertyChangeFlag.PositionChangedBit) != 0)
        {
            m_channel.pan = m_pan;
        }

        if ((m_commitFlag & ChannelPropertyChangeFlag.PlayTypeChangedBit) != 0)
        {
        }
        m_commitFlag = ChannelPropertyChangeFlag.None;

        // immutable 1 lets exactly one commit through, then becomes 2 and freezes the channel's
        // properties.
        if(m_initParams.immutable == 1)
        {
            m_initParams.immutable = 2;
        }
        return HSndErr.OK;
    }

    public int GetChannelUsedGUID()
    {
        return m_channelUsedGUID;
    }
    public void SetChannelUsedGUID(int id)
    {
        m_channelUsedGUID = id;
    }

    /// <summary>
    /// The message is passed by ref; this class ignores the returned bool.
    /// </summary>
    public delegate bool SoundEventNotify_Callback(UniSoundChannel channel, ref SoundEventMessage msg);
    ///////////////////////////////////////////////////////////////////////
    ///Private Member Vars
    ///////////////////////////////////////////////////////////////////////
    bool m_valid;
    SoundSourceType m_sourceType;
    /// <summary>
    /// Holds -1 until the constructor stores the slot index.
    /// </summary>
    int m_channelIndex = -1;

    /// <summary>
    /// -1 until SetChannelUsedGUID assigns an ID.
    /// </summary>
    int m_channelUsedGUID = -1;
    ////////////////////////////////////////////
    ///channel control block data    
    UniSoundSystemCore m_system;

    SoundEventNotify_Callback m_listener;

    SoundPlayType m_playType;
    float m_volume = 0.5f;
    int m_priority = ConstDefine.PRIORITY_DEFAULT;

    float m_pan;



    ////data readback
    bool m_playing;

    /// <summary>
    /// Starts with every bit set, so the first commit after a source is attached pushes all
    /// properties.
    /// </summary>
    ChannelPropertyChangeFlag m_commitFlag = ChannelPropertyChangeFlag.AllChanged;

    int m_repeatCount;
    int m_repeatTimes;

    /// <summary>
    /// -1 means not paused; otherwise it holds AudioSource.time in seconds from the last Pause.
    /// </summary>
    float m_pauseTime = -1.0f;


    // buffer block data
    UniSoundBuffer m_soundBuffer;
    AudioSource m_channel;
    PlayParams m_initParams = new PlayParams();
}
}
