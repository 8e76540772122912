using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using PelnoTra;

/// <summary>
/// The profit page of the partner panel: the team's profit level and each member's model,
/// dressed in the member's weapon, offhand and armour (dress slots 0 to 2) and playing the
/// member's chosen partner animation. Models are rebuilt whenever the team data changes.
/// </summary>
public class PartnerProfit : MonoBehaviour
{
    private const float ModelSizeHeight = 100f;
    private const string DefaultAnimation = "idle";

    private Transform m_profitRoot;
    private Transform m_memberList;
    private UILabel m_levelLabel;
    private List<RoleSkinUI> m_roleSkins = new List<RoleSkinUI>();
    private List<Transform> m_anchors = new List<Transform>();
    private List<string> m_animations = new List<string>();

    private void Start()
    {
        m_profitRoot = NGUITools.FindChild(transform, "Anchor/Offset/Team_Profit");
        if (m_profitRoot != null)
        {
            m_memberList = NGUITools.FindChild(m_profitRoot, "Member/List");
            m_levelLabel = NGUITools.FindChildComponent<UILabel>(m_profitRoot, "Level/Num");
        }
        RefreshAllProfitData();
    }

    public void RefreshAllProfitData()
    {
        ClearRoleSkins();
        PartnerTeamInfo team = Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo;
        if (team == null)
        {
            return;
        }
        if (m_levelLabel != null)
        {
            m_levelLabel.text = team.m_profitLevel > 0 ? team.m_profitLevel.ToString() : TextManager.GetText_S(TextDef.partner_noProfitNow);
        }
        if (m_memberList == null)
        {
            return;
        }
        for (int i = 0; i < team.m_partnerMemberInfoList.Count; i++)
        {
            PartnerMemberInfo member = team.m_partnerMemberInfoList[i];
            Transform anchor = NGUITools.FindChild(m_memberList, string.Format("Member{0}/Model", i + 1));
            if (member == null || anchor == null)
            {
                continue;
            }
            int[] equips = new int[3];
            if (member.m_equipIDList != null)
            {
                for (int j = 0; j < member.m_equipIDList.Count && j < equips.Length; j++)
                {
                    equips[j] = (int)member.m_equipIDList[j].m_equipID;
                }
            }
            RoleSkinUI skin = new RoleSkinUI(member.career, equips[0], equips[1], equips[2]);
            m_roleSkins.Add(skin);
            m_anchors.Add(anchor);
            m_animations.Add(GetAnimation(member.m_styleId));
        }
        SetAllSkinStyle();
    }

    /// <summary>
    /// Puts every member model on its anchor, playing the member's partner animation.
    /// </summary>
    public void SetAllSkinStyle()
    {
        for (int i = 0; i < m_roleSkins.Count; i++)
        {
            m_roleSkins[i].PostUIInfo(m_anchors[i], ModelSizeHeight, m_animations[i], WrapMode.Loop, true);
        }
    }

    public void ClearRoleSkins()
    {
        for (int i = 0; i < m_roleSkins.Count; i++)
        {
            m_roleSkins[i].Destroy();
        }
        m_roleSkins.Clear();
        m_anchors.Clear();
        m_animations.Clear();
    }

    // The page loads no texture of its own; the member models go with ClearRoleSkins.
    public void UnLoadTexture()
    {
    }

    private static string GetAnimation(int styleId)
    {
        Database.PartnerAnimation animation = Database.PartnerAnimation.Get(styleId);
        if (animation != null && !string.IsNullOrEmpty(animation.anima))
        {
            return animation.anima;
        }
        return DefaultAnimation;
    }
}
