/*
 * Branch-line kill-monster target that inherits all behaviour from BaseKillMonsterType.
 */
namespace NewMission
{
    /// <summary>
    /// 支线_击杀怪物
    /// </summary>
    public class BranchKillMonsterType : BaseKillMonsterType
    {
        public BranchKillMonsterType(Mission miss)
            : base(miss)
        {
        }
    }
}
