/*
 * Value types passed between the sound system and its channels. PlayParams bundles per-play
 * settings; its constructor and SetDefault set identical defaults, except that the constructor
 * takes the play type while SetDefault uses Once. SoundEventMessage carries an event type plus a
 * lazily created 32-byte buffer.
 */
using UnityEngine;

namespace UniSound
{
public struct PlayParams
{
    public PlayParams(SoundPlayType pt)
    {
        playType = pt;
        volume = 1.0f;
        priority = ConstDefine.PRIORITY_DEFAULT; // default priority
        pan = 0.0f;
        repeatTimes = 0;
        soundType = SoundType.Normal;
        position = Vector3.zero;
        // Default range runs from -100 to 100.
        range = new Vector2(-100.0f, 100.0f);
        is3D = false;
        canBeRestore = true;
        sync = false;
        immutable = 0;
    }

    public void SetDefault()
    {
        playType = SoundPlayType.Once;
        volume = 1.0f;
        priority = ConstDefine.PRIORITY_DEFAULT; // default priority
        pan = 0.0f;
        repeatTimes = 0;
        soundType = SoundType.Normal;
        position = Vector3.zero;
        range = new Vector2(-100.0f, 100.0f);
        is3D = false;
        canBeRestore = true;
        sync = false;
        immutable = 0;
    }

    public SoundPlayType playType;
    public float volume;
    public int priority;
    public float pan;
    public int repeatTimes;

    public SoundType soundType;
    public Vector3 position;
    public Vector2 range;
    public bool is3D;
    public bool canBeRestore;
    public bool sync;
    /// <summary>
    /// UniSoundChannel.Commit reads this: 0 follows current volumes, 1 commits once then becomes 2,
    /// and values above 1 freeze the properties.
    /// </summary>
    public int immutable;
};

public struct SoundEventMessage
{
    private const int MSG_BUF_SIZE = 32;
    /// <summary>
    /// The parameterless default struct leaves type at its default value.
    /// </summary>
    public SoundEventMessage(SEMsgType _type)
    {
        type = _type;
        _msgBuffer = null;
    }

    /// <summary>
    /// The array is created on first read, so messages that never use it allocate nothing.
    /// </summary>
    private byte[] msgBuffer
    {
        get
        {
            if(_msgBuffer == null)
            {
                _msgBuffer = new byte[MSG_BUF_SIZE];
            }
            return _msgBuffer;
        }
    }

    public SEMsgType type;
    private byte[] _msgBuffer;
}
}
