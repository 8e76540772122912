using UnityEngine;
using Common;
using Common.CommonHelper;
using Network;
using Network.Messages;

/// <summary>
/// The lucky draw opened at the prayer tree: shows the coins left, spends one a draw, and shows
/// the item the server drew. Children follow the other panels' layout (Anchor/Offset/...).
/// </summary>
public class LuckyCoinPanel : UIScene
{
    private Transform m_offset = null;
    private UILabel m_coinNum = null;
    private Transform m_reward = null;

    void Awake()
    {
        m_offset = transform.FindChild("Anchor/Offset");
        m_coinNum = m_offset.FindChild("CoinNum").GetComponent<UILabel>();
        m_reward = m_offset.FindChild("Reward");
        UIEventListener.Get(m_offset.FindChild("Close_Button").gameObject).onClick = OnClick_Close;
        UIEventListener.Get(m_offset.FindChild("Draw_Button").gameObject).onClick = OnClick_Draw;
        WriteCoinNum();
    }

    void WriteCoinNum()
    {
        m_coinNum.text = Singleton<PanelLogicManager>.Instance.luckyCoinLogic.luckyCoinNum.ToString();
    }

    void OnClick_Draw(GameObject go)
    {
        if (!OperateCD.OpCdHandle(0, true, 1f))
        {
            return;
        }
        Networker.Instance.SendMessage(new U2GS_LuckyDraw());
    }

    /// <summary>
    /// Shows the drawn item and tells the server the draw has been shown.
    /// </summary>
    public void ShowDrawResult(int itemId)
    {
        WriteCoinNum();
        UIHelps.RemoveChildren(m_reward);
        if (itemId != 0)
        {
            UIHelps.SetRewardComponentItems(m_reward, itemId, 1);
        }
        Networker.Instance.SendMessage(new U2GS_LuckyDrawEnd());
    }

    void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
}
