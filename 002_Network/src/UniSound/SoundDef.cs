namespace UniSound
{
    /// <summary>
    /// Values the sound system's public calls answer with: UNIT_INVALID for no effect or
    /// instance (the same -1 ConstDefine gives invalid ids).
    /// </summary>
    public static class SoundDef
    {
        public const int UNIT_INVALID = ConstDefine.INVALID_SNDINST_ID;
    }
}
