/*
 * Shared limits, sentinel IDs and value ranges for the sound system; channel priority runs
 * backwards, so a smaller number means a more important channel.
 */
namespace UniSound
{
public class ConstDefine
{
    public const int MAX_SAMPLE_NUM = 10;
    public const int MAX_SFX = 32;
    public const int MAX_CHANNEL_NUM_STREAM = 3;
    public const int MAX_CHANNEL_NUM_ADPCM = 8;
    /// <summary>
    /// Total channel slots: 3 stream plus 8 ADPCM gives 11.
    /// </summary>
    public const int MAX_CHANNEL_NUM = MAX_CHANNEL_NUM_STREAM + MAX_CHANNEL_NUM_ADPCM;

    public const int INVALID_SOUNDBUFFER_ID = -1;
    /// <summary>
    /// Unlike the other invalid markers, which are -1, an invalid channel is 0.
    /// </summary>
    public const int INVALID_CHANNEL = 0;
    public const int INVALID_CHANNEL_INDEX = -1;
    public const int INVALID_CHANNEL_USED_GUID = -1;
    public const int INVALID_SOUNDFX_ID = -1;
    public const int INVALID_SNDINST_ID = -1;
    public const int INVALID_SND_STATE_HANDEL = 0;

    public const int PRIORITY_MIN = 255; // Lowest possible channel priority.
    public const int PRIORITY_DEFAULT = 128; // Default medium channel priority for FSOUND_SetPriority.
    public const int PRIORITY_MAX = 0; // Highest possible channel priority.

    public const int PRIORITY_MASK = 0;

    /// <summary>
    /// Same range that UniSoundChannel.SetPan clamps to; 0 is centred.
    /// </summary>
    public const float PAN_LEFT = -1.0f;
    public const float PAN_DEFAULT = 0.0f;
    public const float PAN_RIGHT = 1.0f;

    /// <summary>
    /// Same range that UniSoundChannel.SetVolume clamps to; the 0.5 default matches a channel's
    /// initial volume field.
    /// </summary>
    public const float VOLUME_MIN = 0.0f;
    public const float VOLUME_DEFAULT = 0.5f;
    public const float VOLUME_MAX = 1.0f;
}
}
