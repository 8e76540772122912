namespace PelnoTra
{
    public enum PKFlag
    {
        /// <summary>
        /// Error sits below every valid mode, so it never collides with a real flag value.
        /// </summary>
        Error = -1,
        PeaceMode = 0,
        SoleMode,
        BeastMode,
        /// <summary>
        /// None, a map that sets no mode, takes 3, the value between BeastMode and EOF.
        /// </summary>
        None = 3,
        /// <summary>
        /// EOF is pinned to 4, one past None.
        /// </summary>
        EOF = 4,
    };

    public enum TMountState
    {
        /// <summary>
        /// None is -1 so that 0 stays the first real state, Rest.
        /// </summary>
        None = -1,
        Rest = 0,
        Mounted,
        Upping,
        Downing,
    };


    public enum TMapPKFlag
    {
        /// <summary>
        /// Numbering runs 0 to 3 in this order; stored or transmitted values depend on it.
        /// </summary>
        Disable = 0,    //禁止PK!!!
        PK_Able,        //可以PK
        Kill_Able,      //可以直接采取行动
        PK_Kill_Able,   //可以PK or 直接采取行动（可杀）
    };
}
