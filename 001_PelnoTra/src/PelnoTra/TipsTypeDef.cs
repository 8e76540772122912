namespace PelnoTra
{
    /// <summary>
    /// How a server tip (GS2U_TipsString.m_type) is shown: a prompt, a chat line, the marquee,
    /// the horn channel or a message box.
    /// </summary>
    public enum TipsTypeDef
    {
        DEFAULT = 0,
        CHAT = 1,
        QUEUE = 2,
        LaBa = 3,
        MsgDialog = 4,
    }
}
