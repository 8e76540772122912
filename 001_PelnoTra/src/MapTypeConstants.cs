/// <summary>
/// Map type numbers as Mapsetting.type holds them. The cross-server arena lies on a play map
/// (type 3), as Database.MapUtil tests it.
/// </summary>
public static class MapType
{
    public const int COPY_MAP = (int)Database.TMapType.PlayMap;
}

/// <summary>
/// Mapsetting.subtype numbers of copy-like maps.
/// </summary>
public static class CopyMapType
{
    public const int CrossServerArena = (int)Database.TPlaySubType.CrossArena;
}

/// <summary>
/// Kinds of copy map instance (Mapsetting.subtype); the value is ours, one no other copy kind uses.
/// </summary>
public enum CopyMapInstanceType
{
    CMIT_TIMELIMIT = 8,
}
