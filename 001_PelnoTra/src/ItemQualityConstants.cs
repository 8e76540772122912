public static class Constants
{
    /// <summary>
    /// Item quality, numbered as GoodsValue.GetColor reads it (2 blue, 3 violet, 4 orange).
    /// </summary>
    public enum eItemQuality
    {
        BLUE = 2,
        VIOLET = 3,
        ORANGE = 4,
    }
}
