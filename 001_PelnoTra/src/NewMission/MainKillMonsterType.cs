/*
 * Main-line kill-monster target that inherits all behaviour from BaseKillMonsterType.
 */
namespace NewMission
{
    /// <summary>
    /// 主线_击杀怪物
    /// </summary>
    public class MainKillMonsterType : BaseKillMonsterType
    {
        public MainKillMonsterType(Mission miss) : base(miss)
        {
        }
    }
}
