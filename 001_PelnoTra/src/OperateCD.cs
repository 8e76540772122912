using Game;
using Locale;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-action throttle keyed by a byte operation code; the OperateCode values are meant to be cast
/// to byte when calling OpCdHandle.
/// </summary>
public class OperateCD
{
    public enum OperateCode
    {
        OPDefault,
        OpTradeSearch,
        OpTradeSearchOrder,
        OpTradeSearchPage,
        OpTradeFirstGold,
        OpTradeFirstDiamond,
        OpTradeFirstSpecify,
        OpTradeSearchSelf,
        OpTradeBuy,
        OpTradeSell,
        OpGuildPage,
        OPBackpackSort,
        OPDiamond,
        /// <summary>
        /// The names the trade panels use for the trade operations above.
        /// </summary>
        OC_Search = OpTradeSearch,
        OC_ResultSort = OpTradeSearchOrder,
        OC_NextPage = OpTradeSearchPage,
        OC_QueryTradeByMoney = OpTradeFirstGold,
        OC_QueryTradeByDiamond = OpTradeFirstDiamond,
        OC_Buy = OpTradeBuy,
    }

    /// <summary>
    /// Further operation codes under the names other panels use, numbered on after OperateCode
    /// (whose codes run to OPDiamond, 12; the pet panels' OPtype and OpCdKeys take 13 and 14).
    /// </summary>
    public enum OpCdType
    {
        SIMPLE_WORK = 15,
    }

    public enum Index
    {
        SkillOpCd = 16,
    }

    public enum Type
    {
        DarkLandRank = 17,
        DarkLandReward = 18,
    }

    /// <summary>
    /// Holds the last accepted time per code, shared across all callers for the whole session;
    /// never cleared here.
    /// </summary>
    static Dictionary<byte, float> m_lastTimeDic = new Dictionary<byte,float>();

    /// <summary>
    /// 检测操作cd
    /// </summary>
    /// <param name="op">操作码</param>
    /// <param name="isTip">是否提示</param>
    /// <param name="cd">cd时间，单位：秒</param>
    /// <returns>true：可操作，false：不可操作</returns>
    public static bool OpCdHandle(byte op, bool isTip = true, float cd = 5.0f)
    {
        float time_cd = 0;
        // The first call for a code always succeeds and starts its cooldown.
        if (!m_lastTimeDic.TryGetValue(op, out time_cd))
        {
            m_lastTimeDic[op] = Time.time;
            return true;
        }

        time_cd = Time.time - m_lastTimeDic[op];
        // Strictly greater, so with cd 5 a retry at exactly 5.0 seconds later is still refused; a
        // rejected call does not restart the timer.
        if (time_cd > cd)
        {
            m_lastTimeDic[op] = Time.time;
            return true;
        }
        else
        {
            if (isTip)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel((MsgType)MsgType.SystemPrompt, TextManager.GetText_S((TextDef)TextDef.OperateCD_TimeShort), null, null, 0, MsgPriority.Low, true);
            }
            return false;
        }
    }
}
