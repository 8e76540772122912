/*
 * Three enums number goods kinds, market search modes and trade kinds. OpCode starts at 0, while
 * GoodsType and TradeType start at 1, so a default value of those two matches no member.
 */
namespace Bussiness
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public enum GoodsType
    {
        GoodsTypeEquip = 1,
        GoodsTypeItem = 2,
    }

    /// <summary>
    /// 查询方式
    /// </summary>
    public enum OpCode
    {
        OpCodeGoldSearch = 0,
        OpCodeDiamondSearch = 1,
        OpCodeSpecifySearch = 2,
        OpCodeSellSearch = 3,
    }

    /// <summary>
    /// 交易类型
    /// </summary>
    public enum TradeType
    {
        TradeTypeGold = 1,
        TradeTypeDiamond = 2,
        TradeTypeSpecify = 3,
        /// <summary>
        /// TradeType_Gold and TradeType_Diam are second names for 1 and 2, so comparing either
        /// spelling gives the same result.
        /// </summary>
        TradeType_Gold = TradeTypeGold,
        TradeType_Diam = TradeTypeDiamond,
    }
}
