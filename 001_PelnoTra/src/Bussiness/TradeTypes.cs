namespace Bussiness
{
    /// <summary>
    /// Kind of trade offer (m_tradeClass): open to all, or to one player.
    /// </summary>
    public enum TradeClass
    {
        TradeClass_Normal = 0,
        TradeClass_ToOne = 1,
    }

    /// <summary>
    /// Operation of a trade request (m_opCode).
    /// </summary>
    public enum TradeOpType
    {
        TradeOp_put = 1,
        TradeOp_cancel = 2,
        TradeOp_queryList = 3,
    }

    /// <summary>
    /// Digit limits for the number input panel; a price takes up to 8 digits, the panel's usual
    /// limit.
    /// </summary>
    public enum BounsInputType
    {
        Price = 8,
    }

    /// <summary>
    /// Operation codes of the sell panel for OperateCD.OpCdHandle, the same codes as the trade
    /// operations of OperateCD.OperateCode.
    /// </summary>
    public static class OperateType
    {
        public const byte QueryTradeList = (byte)OperateCD.OperateCode.OpTradeSearchSelf;
        public const byte SellBussinessItem = (byte)OperateCD.OperateCode.OpTradeSell;
    }
}
