
/// <summary>
/// Starts at 1, so 0 never names a field.
/// </summary>
public enum PersonalityBaseInfo
{
    Birthday = 1,           // 生日
    Location = 2,           // 位置
    StarSign = 3,           // 星座
    Sign = 4,               // 个性签名
}
