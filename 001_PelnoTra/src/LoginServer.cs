/*
 * Holds the login server state codes, the login result codes and the kick-out reason codes.
 */
using Common;


public enum LoginServerState		// 服务器状态
{
	Normal = 0,		// 标准	
	Crowd = 1,		// 拥挤
	Full = 2,		// 爆满
	Maintain = 3,	// 维护
	QAVisible = 4,	// QA可见
	Invisible = 5,	// 隐藏		
	IsNew = 6,		// 新开
	recommend = 7,
}

public enum Login_LS_Result			// 登录结果
{
	LoginResultSucc = 0,
	LoginResultSearchFail = 1,
	LoginResultAccountDenied = 2,
	LoginResultDeviceDenied = 3,
	LoginResultServerMaintain = 4,
	/// <summary>
	/// LoginResultDbErr jumps to 9, which leaves 5 to 8 unused after LoginResultServerMaintain.
	/// </summary>
	LoginResultDbErr = 9,
}

public enum KickOutType				// 踢下线原因
{
	/// <summary>
	/// DEFAULT and Normal are different codes, 0 and 2.
	/// </summary>
	DEFAULT = 0,
	LoginFighting = 1,
	Normal = 2,
	TimeOut = 3,
	ServerClosed = 4,
	TimeOutLoadChara = 5,
}
