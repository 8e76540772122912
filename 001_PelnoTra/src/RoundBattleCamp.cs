/// <summary>
/// 圆桌对战中，自定义阵型方案的
/// </summary>
public enum RoundBattleCamp
{
    /// <summary>
    /// 敌方
    /// </summary>
    Enemy = 0,
    /// <summary>
    /// 友方 
    /// </summary>
    Friend = 1,
}
