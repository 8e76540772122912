/*
 * Ids of scene and object messages, and the ways an asset can be loaded.
 */
namespace PelroTo
{
    public enum MessageId
    {
        UnDefine = 0,
        LaunchScript,
        DeleteObject,
        RefleshObject,
        EnterScene,
        ExitScene,
        Teleport,
        PickNPC,
        PickPlayer,
        MissionStatusChanged,
        PlayAnimation,
        RequestRevive,
        ShowObject,
        HideObject,
        /// <summary>
        /// Invalid shares 0 with UnDefine, so the two compare equal.
        /// </summary>
        Invalid = UnDefine,
    }

    public enum AssetLoadOption
    {
        InstantiatePrefab = 0,
        LoadPrefabOnly,
        AsyncLoadPrefabOnly,
    }
}
