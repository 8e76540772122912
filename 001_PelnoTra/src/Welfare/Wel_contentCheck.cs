/*
 * Welfare check-in slots (one daily, seven for the seven-day run, one for mobile binding) and
 * their check states.
 */
using MountAndPet;
using UICommon;
using UnityEngine;

namespace Welfare
{
    public enum CheckType
    {
        EveryDay,
        SevenDayOne,
        SevenDayTwo,
        SevenDayThree,
        SevenDayFour,
        SevenDayFive,
        SevenDaySix,
        SevenDaySeven,
        MobileBind,
        /// <summary>
        /// Count is 9, the number of slots.
        /// </summary>
        Count,
    };
    public enum CheckState
    {
        Check,
        Checked,
        UnCheck,
        Count,
    };
}
