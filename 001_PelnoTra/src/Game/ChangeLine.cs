/// <summary>
/// The request type sent in U2GS_ChangeLineRequest.m_type when the player asks to move to
/// another line (game server).
/// </summary>
public enum ChangeLineRequest : byte
{
    CHANGELINE = 1,
}

/// <summary>
/// Where a line change stands on the login side: none, half way, a change of world, or a return
/// through the login server.
/// </summary>
public enum ChangeLineType
{
    CHANGELINENULL = 0,
    HALFWAY,
    CHANGEWORLD,
    CHANGELOGIN,
}
