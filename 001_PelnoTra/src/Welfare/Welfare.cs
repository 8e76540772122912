using System;
using System.Security.Permissions;
using Shop;
using UnityEngine;
using Object = System.Object;

namespace Welfare
{
    /// <summary>
    /// param defaults to 0 when the caller leaves it out.
    /// </summary>
    public delegate WelfareShowType CheckIsValid(WelfareType type, int param = 0);

    public enum WelfareType
    {
        Undefine = 0,
        EveryDay,
        SevenDay,
        MobileBind,
        FriedsLottery,
        MonthCard,
        RechargeDay,
        LeavedExp,
        ResUpdate,
        GrowGift,
        OnlineReward,
        LevelReward,
        SevendayTarget,
        /// <summary>
        /// Count marks the end of the numbered entries; OperatorActivity is pinned at 100, outside
        /// that range.
        /// </summary>
        Count,
        OperatorActivity = 100,
    }

    public enum WelfareShowType
    {
        /// <summary>
        /// Values rise with visibility: hidden, grey, shown, then shown with effect.
        /// </summary>
        NoShow = 0,    // bu ke jian
        GrayShow = 1,   //ke jian jin bu ke ling
        ShowNoVfx = 2,  // xianshi jin mei vfx
        ShowAndVfx = 3, // xian shi you vfx
        Normal = ShowNoVfx,
        ShowIfOpenCondition = 4,
    };
    
}
