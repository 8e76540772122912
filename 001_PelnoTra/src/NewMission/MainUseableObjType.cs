/*
 * Main-line useable-object target that inherits all behaviour from BaseUseableObjType.
 */
namespace NewMission
{
    /// <summary>
    /// 主线_与功能物件交互
    /// </summary>
    public class MainUseableObjType : BaseUseableObjType
    {
        public MainUseableObjType(Mission miss) : base(miss)
        {
        }
    }
}
