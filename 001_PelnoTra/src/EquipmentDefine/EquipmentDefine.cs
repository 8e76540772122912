
namespace EquipmentDefine
{
    /// <summary>
    /// 装备主类型
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// Slots are numbered from 0, so Weapon is 0 and Trousers is 7.
        /// </summary>
        Weapon,//武器
        Offhand, //副手
        Breastplate, //胸甲
        Boot,//鞋
        Ring, //指环
        Necklace,//项链
        Helmet, //头盔
        Trousers,//裤子
        /// <summary>
        /// EquipCount is 8, the number of real equipment slots; Wing follows it so loops up to
        /// EquipCount skip the wing.
        /// </summary>
        EquipCount,//装备类型的数量，由于翅膀不属于装备类型，所以紧跟着Trousers定义了翅膀的类型
        Wing,//翅膀
        /// <summary>
        /// AllCount is 10, which includes the EquipCount marker position as well as Wing.
        /// </summary>
        AllCount//所有部位的类型，在生成玩家装备栏的unit显示select框时会用到
    }

    /// <summary>
    /// 装备属性细分类型，远程类型的装备无细分类型
    /// </summary>
    public enum EquipmentSubType
    {
        /// <summary>
        /// NoSubType is 0, so an unset subtype reads as no subtype.
        /// </summary>
        NoSubType,
        Sword,//剑
        Wand,//法杖
        Sickle,//镰刀
        DoubleKnife,//双刀
        Shield,//盾
        MagicBall,//精灵球
        SignStone,//符石
        BrokenThorn//破棘
    }

    /// <summary>
    /// Values 5 to 9 are unused; EquipSkill is fixed at 10 and Count at 11, one past it.
    /// </summary>
    public enum EquipAttribute
    {
        BaseAttribute = 1,          //基础属性
        AddAttribute,               //额外属性
        NoRecastAttribute,            //未锁定的重铸属性
        RecastAttribute,              //已锁定的重铸属性																						
        EquipSkill = 10,               //技能
        Count = 11
    }

}
