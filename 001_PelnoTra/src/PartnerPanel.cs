/*
 * Drives the partner panel scene. On start it finds the close and profit buttons under
 * Anchor/Offset, wires their clicks, attaches a PartnerMember view and opens the 3D camera. The
 * profit view is created on the first profit click and only restyled on later clicks.
 * PartnerPanelLogic calls the two refresh methods when server data arrives, and each forwards only
 * to views that exist. Before destruction the 3D camera is closed and any profit view's role skins
 * and texture are released.
 */
using UnityEngine;
using Common;
using Locale;

public class PartnerPanel : UIScene
{
    Transform m_closeBtn;
    Transform m_questionBtn;
    Transform m_profitBtn;

    PartnerMember m_member;
    PartnerProfit m_profit;
    protected override void OnStart()
    {
        Transform test = NGUITools.FindChild(this.transform, "Anchor/Offset");

        m_questionBtn = NGUITools.FindChild(test, "Question_Button");
        m_closeBtn = NGUITools.FindChild(test, "Close_Button");
        m_profitBtn = NGUITools.FindChild(test, "Select_Button/Team_ProfitBtn");

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_profitBtn.gameObject).onClick += OnClick_Profit;
        m_member = UnityUtils.RequireComponent<PartnerMember>(gameObject);
        Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
        FillText();
    }

    void FillText()
    { 
        NGUITools.FindChildComponent<UILabel>(m_profitBtn, "Label").text = TextManager.GetText_S(TextDef.Profit_Title);
    }

    void OnClick_Profit(GameObject go)
    {
        // The first click creates the profit view. Later clicks reuse it and reapply its skin
        // styles.
        if (m_profit == null)
        {
            m_profit = UnityUtils.RequireComponent<PartnerProfit>(gameObject);
        }
        else
        {
            m_profit.SetAllSkinStyle();
        }
        
    }

    void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this,true);
      
    }

    public void RefreshAllMemberData()
    {
        if (m_member != null)
        {
            m_member.RefreshAllData();
        }
        if (m_profit != null)
        {
            m_profit.RefreshAllProfitData();
        }
    }

    /// <summary>
    /// Equipment replies only change what the profit view shows, so the member view is left alone
    /// here.
    /// </summary>
    public void OnRev_PartnerEquip()
    {
        if (m_profit != null)
        { 
            m_profit.RefreshAllProfitData();
        }
    }

    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        if (m_profit !=null)
        {
            m_profit.ClearRoleSkins();
            m_profit.UnLoadTexture();
        }
    }
}
