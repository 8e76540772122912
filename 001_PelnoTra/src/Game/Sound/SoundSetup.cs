namespace Game.Sound
{
    /// <summary>
    /// Tags of the battle sounds played on the sound channels, so how many of one kind are
    /// playing can be counted. Missile and Beatk are the same tags the skill sounds use.
    /// </summary>
    public enum ChannelTag
    {
        Missile = 5,
        Beatk = 6,
        MainPlayerBAtk = 8,
    }

    public static class GlobalSoundSetup
    {
        // At most this many missile (or hit) sounds of other players play at once.
        public const uint missileSoundMaxNum = 3;
        // Global setting holding the chance (0..1) that the local player cries out when hit.
        public const string playerHitSoundKey = "player_hit_sound_rate";
    }
}
