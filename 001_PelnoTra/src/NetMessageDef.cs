/// <summary>
/// Message ids handed to the platform plugin with the socket handle; the value is ours.
/// </summary>
public enum NetMessageDef
{
    NMD_y = 1,
}
