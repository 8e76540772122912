/*
 * Main-line talk-to-NPC target that inherits all behaviour from BaseTalkToNpcType.
 */
namespace NewMission
{
    /// <summary>
    /// 主线_与NPC对话
    /// </summary>
    public class MainTalkToNpcType : BaseTalkToNpcType
    {
        public MainTalkToNpcType(Mission miss) : base(miss)
        {
        }
    }
}
