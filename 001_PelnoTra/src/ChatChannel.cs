/// <summary>
/// Chat channels. The first seven index the per-channel settings (in the order of ChatPanel's
/// channel labels); CONSOLE marks lines the client writes itself.
/// </summary>
public enum ChatChannel
{
    ALL = 0,
    WORLD = 1,
    PRIVATE = 2,
    TEAM = 3,
    CLIQUE = 4,
    LABA = 5,
    SYSTEM = 6,
    GUILD = 7,
    MAP = 8,
    GM = 9,
    CONSOLE = 10,
}
