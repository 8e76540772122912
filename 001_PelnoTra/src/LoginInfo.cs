using System.Collections.Generic;
using Network.Messages;

/// <summary>
/// What the login flow knows about the account and the servers: the login server chosen, the
/// game server lines it offers, the key of the current game server line and what a reconnect
/// sends again. LoginLogic holds one.
/// </summary>
public class LoginInfo
{
    /// <summary>
    /// The login request last sent to a game server, kept so a reconnect sends the same one.
    /// </summary>
    public class ReConnData
    {
        public ulong accountID;
        public ulong roleID;
        public string key = string.Empty;
        public int protocolVer;
    }

    public ulong accountID;
    public string accountName = string.Empty;
    public string userID = string.Empty;
    /// <summary>
    /// The key the login server handed out; a line change replaces it by the new line's key.
    /// </summary>
    public string identity = string.Empty;
    /// <summary>
    /// Id of the game server line in use.
    /// </summary>
    public string GSLineID = string.Empty;

    public bool autoLogin;
    public bool useDefaultServer;
    public bool currentLoginServerCensor;
    public bool isReConnToGS;
    public bool isChangeGSLine;

    public GameLauncher.ServerListLauncher.LSInfo selectedLSInfo;
    public LS2U_GameLineServerList gameServerList;
    public GS2U_UserPlayerList tempUserPlayerList;
    public ReConnData reConnData_GS = new ReConnData();

    public ChangeLineType m_ChangeType = ChangeLineType.CHANGELINENULL;
    /// <summary>
    /// Index in gameServerList of the line in use, -1 for none.
    /// </summary>
    public int m_CurLineIndex = -1;
    /// <summary>
    /// Indexes of the lines already tried.
    /// </summary>
    public List<int> m_LineIndex = new List<int>();

    string m_prevIdentity = string.Empty;
    string m_prevGSLineID = string.Empty;

    /// <summary>
    /// Takes the key and line id of the line being changed to; the ones in use are kept for
    /// InverseLoginGSData.
    /// </summary>
    public void SyncLoginGSData(string newIdentity, string newGSLineID)
    {
        m_prevIdentity = identity;
        m_prevGSLineID = GSLineID;
        identity = newIdentity ?? string.Empty;
        GSLineID = newGSLineID ?? string.Empty;
    }

    /// <summary>
    /// Goes back to the key and line id in use before the last SyncLoginGSData.
    /// </summary>
    public void InverseLoginGSData()
    {
        identity = m_prevIdentity;
        GSLineID = m_prevGSLineID;
    }

    /// <summary>
    /// Forgets the session: account, servers, keys, line change and reconnect data. The
    /// player's choices (autoLogin, useDefaultServer, the chosen login server) stay.
    /// </summary>
    public void ClearData()
    {
        accountID = 0;
        identity = string.Empty;
        GSLineID = string.Empty;
        m_prevIdentity = string.Empty;
        m_prevGSLineID = string.Empty;
        isReConnToGS = false;
        isChangeGSLine = false;
        gameServerList = null;
        tempUserPlayerList = null;
        reConnData_GS = new ReConnData();
        m_ChangeType = ChangeLineType.CHANGELINENULL;
        m_CurLineIndex = -1;
        m_LineIndex.Clear();
    }
}

/// <summary>
/// The account the sign-in gave: from the login panel (the name typed) or from a platform
/// sign-in result.
/// </summary>
public class PlatformUserInfo
{
    public string m_userID = string.Empty;
    public string m_userName = string.Empty;
    public string m_token = string.Empty;

    /// <summary>
    /// The name typed in the login panel (fromInput) or the user id a platform sign-in returned;
    /// either is both id and name, and there is no token.
    /// </summary>
    public void Set(string user, bool fromInput)
    {
        m_userID = user ?? string.Empty;
        m_userName = m_userID;
        m_token = string.Empty;
    }
}
