/*
 * Names the three target kinds, numbered from 1, so a value of 0 matches no member.
 */
namespace Diamond
{
    /// <summary>
    /// 钻石技能目标类型
    /// </summary>
    public enum TTargetType
    {
        Player = 1,
        SkillPet = 2,
        Pet = 3,
    }
}
