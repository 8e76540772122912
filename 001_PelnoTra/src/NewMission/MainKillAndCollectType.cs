/*
 * Main-line kill-and-collect target that inherits all behaviour from BaseKillAndCollectType.
 */
namespace NewMission
{
    /// <summary>
    /// 主线_击杀怪物并收集物品
    /// </summary>
    public class MainKillAndCollectType : BaseKillAndCollectType
    {
        public MainKillAndCollectType(Mission miss) : base(miss)
        {
        }

    }
}
