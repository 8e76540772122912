/*
 * Branch-line kill-and-collect target that inherits all behaviour from BaseKillAndCollectType.
 */
namespace NewMission
{
    /// <summary>
    /// 支线_击杀怪物并收集物品
    /// </summary>
    public class BranchKillAndCollectType : BaseKillAndCollectType
    {
        public BranchKillAndCollectType(Mission miss) : base(miss)
        {
        }
    }
}
