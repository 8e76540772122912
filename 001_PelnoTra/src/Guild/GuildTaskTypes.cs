namespace Network.Messages
{
    /// <summary>
    /// What a guild task asks for (task_subType).
    /// </summary>
    public enum GuildTaskSubType
    {
        Capture = 1,
        Monster = 2,
        CaptureMonster = 3,
        MonsterCapture = 4,
    }
}

namespace Guild
{
    /// <summary>
    /// State of a guild task (m_taskState): open to accept, under way, or done.
    /// </summary>
    public enum GuildTaskState
    {
        Canaccept = 0,
        Going = 1,
        Done = 2,
    }

    /// <summary>
    /// How a guild task's target is reached (task_type): Get walks to the table's point.
    /// </summary>
    public enum TaskGetType
    {
        Get = 1,
    }

    /// <summary>
    /// Which store a GS2U_LookInfoItemListAtNpcStore lists (m_storeType).
    /// </summary>
    public enum MALL_STORE_TYPE
    {
        NPCSTORE = 1,
        GUILDSTORE = 2,
    }

    /// <summary>
    /// Guild ranks as member records carry them, numbered as JobType from the lowest rank up.
    /// </summary>
    public enum RS_GUILD_LEVEL
    {
        PREP_MEMBER = (int)JobType.JobTypeNormal,
        MEMBER = (int)JobType.JobTypeOffice,
        ELITE = (int)JobType.JobTypeSubcaptain,
        LEADER = (int)JobType.JobTypeCaptain,
    }
}
