using System;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Flags marks the members as combinable bits.
    /// </summary>
    [Flags]
    public enum ModelComponent
    {
        None = 0,
        Collider = 0x0001,
        AnimEventDispatcher = 0x0002,
        SFXPlayer = 0x0004,
        LightProbeSampler = 0x0008,
        Shadow = 0x0010,
        VFXPlayer = 0x0020,

        /// <summary>
        /// Default is 0x0007, made of the first three bits.
        /// </summary>
        Default = Collider | AnimEventDispatcher | SFXPlayer,
        /// <summary>
        /// All is 0x000F and leaves out Shadow and VFXPlayer.
        /// </summary>
        All = Collider | AnimEventDispatcher | SFXPlayer | LightProbeSampler,
        Animator = 0x0040,
        Skeleton = 0x0080,
        ShadowCaster = 0x0100,
        Light = 0x0200,
        // Models shown in the UI only dispatch their animation events.
        FakeUI = AnimEventDispatcher,
        CommonController = Collider | AnimEventDispatcher,
        Default_ModelComponent = Default | Shadow | VFXPlayer | Skeleton,
        LocalPlayerOnCreate = All | Shadow | VFXPlayer | Skeleton | ShadowCaster,

    }
    
    public enum ModelLODLevel
    {
        /// <summary>
        /// None is -1, meaning no level was set; 0 is Default.
        /// </summary>
        None = -1,//NoneSetting
        Default = 0,
        UnitedModel,
        Placeholder,//占位符
        Hide,//隐藏
        /// <summary>
        /// Full, Normal and ModelHigh all name the full model, Default.
        /// </summary>
        Full = Default,
        Normal = Default,
    }
}
