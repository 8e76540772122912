/*
 * States, kinds and detail levels of visual effects, and a listener told of state changes, links
 * and unlinks by effect id.
 */
namespace PelroTo
{
    public enum VFXState
    {
        Invalid = 0,
        New,
        Playing,
        Stoped,
        Finished,
    }

    public enum VFXType
    {
        Normal = 0,
        Looper,
        Missile,
        Laser,
    }

    public enum VFXLODLevel
    {
        Default = 0,
        ShowIfYouCan,
        Hide,
        /// <summary>
        /// Normal aliases ShowIfYouCan (1), not Default.
        /// </summary>
        Normal = ShowIfYouCan,
    }

    public interface IVFXStateListener
    {
        void VFX_StateChanged(uint vfxId, VFXState newState, VFXState oldState);
        void VFX_OnUnlink(uint vfxId);
        void VFX_OnLink(uint vfxId);
    }
}
