namespace MountAndPet
{
    /// <summary>
    /// Pet skill kinds (m_petSkillType): 0 the learned and talent skills, 2 the pet's base skills
    /// (MAndPManager adds them so), and the summon skill, which the list leaves out.
    /// </summary>
    public static class PetSkillType
    {
        public const byte NormalType = 0;
        public const byte CallPetType = 1;
        public const byte PassivityType = 2;
    }

    public static class SkillDefine
    {
        public enum SkillType
        {
            Normal = PetSkillType.NormalType,
        }
    }

    /// <summary>
    /// Keys of pet equipment rows that are no battle property: the combat power row, just past
    /// the battle property ids.
    /// </summary>
    public enum NBattlePropType
    {
        BATTLE = (int)AllBattleProp.Attr_End + 1,
    }

    /// <summary>
    /// Keys of pet upgrade properties that are no battle property: the luck value.
    /// </summary>
    public enum RoleAttribute
    {
        RA_LEVEL_RATION = (int)AllBattleProp.Attr_End + 2,
    }

    /// <summary>
    /// Operation codes of the pet panels for OperateCD.OpCdHandle, after OperateCD.OperateCode's.
    /// </summary>
    public static class OPtype
    {
        public const byte OP_PetReborn = (byte)OperateCD.OperateCode.OPDiamond + 1;
    }

    public static class OpCdKeys
    {
        public const byte OpCdKeys_PetStrAck = (byte)OperateCD.OperateCode.OPDiamond + 2;
    }

    public static class GameDefine_Global
    {
        public const uint ONE_MIN_SECONDS = 60;
        public const uint ONE_HOUR_SECONDS = 60 * ONE_MIN_SECONDS;
        public const uint ONE_DAY_SECONDS = 24 * ONE_HOUR_SECONDS;
    }
}
