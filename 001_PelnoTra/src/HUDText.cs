/*
 * Defines message priority as 0 for Default up to 4 for Highest, and message kinds as 0 to 8.
 */
using UnityEngine;
using Common;

// 消息优先级
public enum MsgPriority
{
    Default = 0,
    Low = 1,
    Normal = 2,
    High = 3,
    Highest = 4,
}

// 消息类型
public enum MsgType
{
    SystemMsgNew = 0,
    SystemMsg = 1,
    DeadMsg = 2,
    EnterTranscripeMsg = 3,
    TeamInvite = 4,
    PK = 5,
    PartnerHelp = 6,
    CommonMsg = 7,
    SystemPrompt = 8,
}
