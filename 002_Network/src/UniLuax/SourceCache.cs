namespace UniLuax
{
    /// <summary>
    /// The script sources the loaders hold between loads. The loaders here read each file whole
    /// when it is loaded and keep nothing, so closing has nothing left to release.
    /// </summary>
    public static class SourceCache
    {
        public static void Close()
        {
        }
    }
}
