/*
 * Enumerations for the HUD: which kind of object a bar belongs to, flags deciding when a HUD
 * sub-component shows, and the corner for combat messages.
 */
namespace HUD
{
    public enum HUDTargetType {
        /// <summary>
        /// DEFAULT is -1, so the real target types count up from PlayerBar at 0.
        /// </summary>
        DEFAULT = -1,
        PlayerBar = 0,
        LocalPlayerBar,
        RemotePlayerBar,    
        PetBar,
        SystemPetBar_Local,
        SystemPetBar_Remote,
        SummPetBar_Local,
        SummPetBar_Remote,
        NPCBar,
        MonsterBar,
        CollectionObject,
    };

    /// <summary>
    /// Each member is its own bit, so flags combine with bitwise OR; DEFAULT is 0x0001, not zero.
    /// </summary>
    public enum HUDSubComponentShowFlag {
        DEFAULT                         = 0x0001,   /** 显示替换为默认值 */
        ShowRemotePlayerByGameSetting   = 0x0002,                           /** 远程玩家是否显示由全局变量控制 */
        ShowBloodByGameSetting          = 0x0004,                           /** 血量是否显示是否由全局变量控制 */
        ShowCtrlByHateList              = 0x0008,                           /** 是否显示由仇恨列表控制 */
        ShowCtrlBySelected              = 0x0010,                           /** 是否显示由当前选中目标控制 */
        ShowCtrlByRedName               = 0x0020,                           /** 是否显示由玩家红名状态控制 */
        AllwaysShow                     = 0x0040,                           /** 总是显示 */
        AllwaysHide                     = 0x0080,                            /** 总是隐藏  */
    };

    public enum CombatMsgDir {
        TopLeft = 0,
        TopRight,
    };
}
