namespace Shop
{
    /// <summary>
    /// The currency a shop item is bought with, as the shop panel keeps it.
    /// </summary>
    public enum RechargeMoneyType
    {
        eDiamond = 1,
        eBindDiamond = 2,
        eAchievePoints = 3,
    }
}
