namespace UniSound
{
    /// <summary>
    /// Kind of a sound effect; each kind has its own volume. Max counts the kinds.
    /// </summary>
    public enum SoundType
    {
        UnDefine = -1,
        Normal = 0,
        Music,
        Speech,
        Ambient,
        Max,
    }

    /// <summary>
    /// Format of a sound file, taken from its extension.
    /// </summary>
    public enum SoundSourceType
    {
        UnDefine = 0,
        Wave,
        MP3,
    }

    public enum SoundPlayType
    {
        Normal = 0,
        Once,
        Loop,
        Repeat,
    }

    public enum SoundMixType
    {
        Blend = 0,
    }

    /// <summary>
    /// Result of a sound call: OK succeeds, every failure is negative (see SND_SUCCEEDED).
    /// </summary>
    public enum HSndErr
    {
        OK = 0,
        FAIL = -1,
        EPOINTER = -2,
        INVALID_CALL = -3,
        NO_FREE_CHANNEL = -4,
    }

    public enum SFXCallbackMsgType
    {
        Start = 0,
        Stop,
        Pause,
        Resume,
    }

    /// <summary>
    /// Message a channel sends its listener.
    /// </summary>
    public enum SEMsgType
    {
        Stop = 0,
        Pause,
        Resume,
    }

    /// <summary>
    /// Parts of the sound system state that Capture saves; bits combine.
    /// </summary>
    [System.Flags]
    public enum SystemStateType
    {
        NONE = 0,
        SFX_Normal = 1 << 0,
        SFX_Music = 1 << 1,
        SFX_Speech = 1 << 2,
        SFX_Ambient = 1 << 3,
        Volume = 1 << 4,
        Callback = 1 << 5,
        Cutscene = 1 << 6,
        All = SFX_Normal | SFX_Music | SFX_Speech | SFX_Ambient | Volume | Callback | Cutscene,
    }

    /// <summary>
    /// Channel properties changed since the last commit; bits combine.
    /// </summary>
    [System.Flags]
    public enum ChannelPropertyChangeFlag
    {
        None = 0,
        PlayTypeChangedBit = 1 << 0,
        VolumeChangedBit = 1 << 1,
        PriorityChangedBit = 1 << 2,
        PanChangedBit = 1 << 3,
        PositionChangedBit = 1 << 4,
        GlobalVolumeChangedBit = 1 << 5,
        AllChanged = PlayTypeChangedBit | VolumeChangedBit | PriorityChangedBit | PanChangedBit | PositionChangedBit | GlobalVolumeChangedBit,
    }

    /// <summary>
    /// Extra facts passed with a sound effect callback.
    /// </summary>
    public struct SoundFXNotifyInfo
    {
        /// <summary>
        /// True when the callback comes from a call of the game rather than from the sound ending
        /// by itself.
        /// </summary>
        public bool isManualNotify;
    }

    /// <summary>
    /// A channel's settings, saved by GetState and put back by SetState.
    /// </summary>
    public struct ChannelState
    {
        public int channelIndex;
        public int channelUsedGUID;
        public SoundPlayType playType;
        public float volume;
        public int priority;
        public float pan;
        public bool isPause;
        public ChannelPropertyChangeFlag commitFlag;
        public int repeatCound;
        public int repeatTimes;
        public PlayParams initParams;
    }
}
