namespace Welfare
{
    /// <summary>
    /// Kinds of sign-in reward. Phone, the bind-phone reward, follows the seven daily rewards (as
    /// PlayerBitVarReadOnly_BindPhonePrize follows SignPrize7); MobileBind reads slot Phone - 1.
    /// </summary>
    public enum SignInType
    {
        Phone = 9,
    }
}
