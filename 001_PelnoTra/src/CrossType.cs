/*
 * Enumerates the server record fields, the server run states and the server labels, each as plain
 * int codes.
 */
using Common;

public enum ServerAttributes : int
{
    serverid = 0,
    version = 1,
    name = 2,
    status = 3,
    label = 4,			//友好显示所需标签 [通常在serveraddr都是越南文]
    ip = 5,
    port = 6,
    white_key = 7,
	open_time = 8,
};

public enum TServerState
{
    open = 0,
    close = 1,
    debug = 2,
    hide = 3,
    test = 4
};

public enum TServerLabel
{
    /// <summary>
    /// censor is the only negative label. New and recommend skip the values 3 to 5.
    /// </summary>
    censor = -1,
    general = 0,
    hot = 1,
    full = 2,
    New = 6,
	recommend = 7,
};
