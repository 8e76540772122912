/*
 * Branch-line collect target that inherits all behaviour from BaseCollectType.
 */
namespace NewMission
{
    /// <summary>
    /// 支线_收集物品
    /// </summary>
    public class BranchCollectType : BaseCollectType
    {
        public BranchCollectType(Mission miss) : base(miss)
        {
        }
    }
}
