/*
 * Branch-line useable-object target that inherits all behaviour from BaseUseableObjType.
 */
namespace NewMission
{
    /// <summary>
    /// 支线_与功能物件交互
    /// </summary>
    public class BranchUseableObjType : BaseUseableObjType
    {
        public BranchUseableObjType(Mission miss) : base(miss)
        {
        }
    }
}
