/// <summary>
/// Chat channels. The first seven index the per-channel settings; CONSOLE marks lines the
/// client writes itself.
/// </summary>
public enum ChatChannel
{
    ALL = 0,
    WORLD = 1,
    PRIVATE = 2,
    TEAM = 3,
    CLIQUE = 4,
    SYSTEM = 5,
    LABA = 6,
    GUILD = 7,
    MAP = 8,
    GM = 9,
    CONSOLE = 10,
}
