using Common;

public class UIVariableSwitch
{
    /// <summary>
    /// 显示技能掉血数值
    /// </summary>
    public static bool SkillHurtShow = false;

}
