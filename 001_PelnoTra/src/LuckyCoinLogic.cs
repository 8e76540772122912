using System.Collections.Generic;
using Network.Messages;

/// <summary>
/// Lucky coin state sent by the server: the coins friends gave today, the draws left, and whether
/// the lucky draw is offered at all (a global setting can hide it).
/// </summary>
public class LuckyCoinLogic
{
    public List<GainLuckyCoinInfo> gainLucyCoinInfoList = new List<GainLuckyCoinInfo>();
    public int luckyCoinNum = 0;

    private bool m_isShowLuckDraw = true;

    public bool IsShowLuckDraw
    {
        get { return m_isShowLuckDraw; }
    }

    public void SetShowLuckDraw(bool isShow)
    {
        m_isShowLuckDraw = isShow;
    }

    /// <summary>
    /// True when the lucky draw panel may be opened.
    /// </summary>
    public static bool CheckLockyDraw()
    {
        return Singleton<PanelLogicManager>.Instance.luckyCoinLogic.IsShowLuckDraw;
    }

    public void InitGainLucKyCoin(GS2U_InitGainLuckyCoinInfo msg)
    {
        gainLucyCoinInfoList = msg.m_gainLuckyCoinInfoList != null ? msg.m_gainLuckyCoinInfoList : new List<GainLuckyCoinInfo>();
        luckyCoinNum = msg.m_count;
    }

    public void GainLuckyCoin(GS2U_GainLuckyCoin msg)
    {
        if (msg.m_gainLuckyCoinInfo != null)
        {
            gainLucyCoinInfoList.Add(msg.m_gainLuckyCoinInfo);
        }
        luckyCoinNum = msg.m_count;
    }

    /// <summary>
    /// Keeps the draws left and shows the drawn item on the panel if it is open.
    /// </summary>
    public void LuckyDrawResult(GS2U_LuckyDrawResult msg)
    {
        luckyCoinNum = msg.m_count;
        LuckyCoinPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetLuckyIconPanel();
        if (panel != null)
        {
            panel.ShowDrawResult(msg.m_itemID);
        }
    }
}
