/*
 * Branch-line talk-to-NPC target that inherits all behaviour from BaseTalkToNpcType.
 */
namespace NewMission
{
    /// <summary>
    /// 支线_与NPC对话
    /// </summary>
    public class BranchTalkToNpcType : BaseTalkToNpcType
    {
        public BranchTalkToNpcType(Mission miss)
            : base(miss)
        {
        }
    }
}
