/// <summary>
/// Money kinds as messages carry them, numbered as WealthType.
/// </summary>
public enum MoneyType
{
    MONEY_COIN = (int)WealthType.Gold,
    Yuan = (int)WealthType.Diamond,
    PT_Diamond = (int)WealthType.Diamond,
    PT_BindDiamond = (int)WealthType.BindDiamond,
    PT_IntegralMall = (int)WealthType.Integral,
}
