namespace Guide
{
    //ui表现提示类型
    public enum GuideType
    {
        /// <summary>
        /// None is 0, so an unset guide type shows nothing.
        /// </summary>
        None = 0,
        IsBlock = 1, //特小场景使用，如六芒星视频等(指向)
        NotBlock = 2, //文本+指向
        ConerMark = 3, //（固定死尺寸的）边角tips
        NewSystem = 4, //9宫格新功能开启
        MessageBox = 5,//弹窗
        /// <summary>
        /// The names GuideManager switches on for the kinds above.
        /// </summary>
        BlockedGuide = IsBlock,
        Arrow = NotBlock,
        TabEffect = ConerMark,
        UnlockSystemMsg = NewSystem,
        ExplainMsg = MessageBox,
    }
}
