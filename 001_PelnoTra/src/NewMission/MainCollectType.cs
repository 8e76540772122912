/*
 * Main-line collect target that inherits all behaviour from BaseCollectType.
 */
namespace NewMission
{
    /// <summary>
    /// 主线_收集物品
    /// </summary>
    public class MainCollectType : BaseCollectType
    {
        public MainCollectType(Mission miss) : base(miss)
        {
        }

    }
}
