/*
 * Lists game server states as consecutive values 0 to 5, where 0 is a server that has not passed
 * its check.
 */
using Common;

public enum GameServer_State
{
	GameServer_State_UnCheckPass = 0,
	GameServer_State_CheckPass = 1,
	GameServer_State_Running = 2,
	GameServer_State_ForbidLogin = 3,
	GameServer_State_Closed = 4,
	GameServer_State_SpecCanVisable = 5,	// 其他区域的疗程服可见
}
