/// <summary>
/// Why the server refused a chat message (GS2U_ChatErrorResult.m_reason). The numbered members
/// carry their number.
/// </summary>
public enum ChatErrorReason
{
    CER_BeChatLocked = 1,
    CER_BlackList = 2,
    CER_Invalidplayer = 3,
    CER_NoInWorld = 4,
    CER_WorldLevel = 5,
    CER_11 = 11,
    CER_15 = 15,
    CER_21 = 21,
}
