using UnityEngine;
using Common;


namespace DayNightSwitch
{
    /// <summary>
    /// 对应于SM_LightSetting表中的TimeType字段,
    /// 值不要随意更改,代码美术需要沟通
    /// 作息时间:
    ///作息时间 5:00-8:00
///黎明： 5:00-6:00
///清晨： 6:00-7:00
///上午： 7:00-8:00
///中午时间 8:00-17:00
///上午： 8:00-10:00
///中午： 10:00-12:00
///下午： 12:00-15:00
///傍晚： 15:00-17:00
///夜晚时间 17:00-次日5:00
///傍晚：17:00-18:00
///黄昏：18:00-20:00
///夜：20:00-24:00
///夜间：24:00-次日5:00 
    /// </summary>
    public enum TimeType
    {
        /// <summary>
        /// Values must match the table field, so they must stay fixed; four periods are numbered
        /// from 0.
        /// </summary>
        Morning = 0,    // 清晨
        Day = 1,        // 白天
        Dusk = 2,       // 黄昏
        Night = 3,      // 晚上
    }
}
