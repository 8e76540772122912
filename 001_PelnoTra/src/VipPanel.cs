/*
 * Shows the VIP rewards screen: a header with the current VIP name and reputation progress toward
 * the next level, and a horizontally scrolling row of one page per VIP level with buff text,
 * powers and reward items. Awake finds the widgets, wires the buttons, subscribes to attribute
 * changes, starts the background load, builds the pages, then calls RefreshPanel to fill the
 * header and scroll to the player's page. OnPreDestroy removes the subscription. The arrow buttons
 * and RefreshPanel all move the row through SetPanelPos, which drives a SpringPanel toward a
 * multiple of the page width.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Common;
using Locale;
using Database;
using Game;
using UICommon;

public class VipPanel : UIScene
{
    enum SetPanel
    {
        Cur,
        Left,
        Right,
    }

    private const string msr_npcBGTexturePath = "Textures/Image_instance/Image_instance_109";//VIP等级专属面板背景图片
    private const string none_npcBGTexturePath = "Textures/Image_npc/NpcShow_4000_3";//暂未开通面板背景图片
    /// <summary>
    /// Pages are laid out at multiples of this width and SetPanelPos snaps to the same multiples,
    /// so changing it moves both the layout and the snapping.
    /// </summary>
    private const int itemWidth = 450;//横向切换VIP等级宽度

    private int curVipLv;//玩家当前的VIP

    private Transform offset;

    private UILabel m_curVipName;
    private UILabel m_moneyTips;
    private UILabel m_barValue;
    private UISprite m_barSpr;

    //SpringPanel控制拖动范围
    private UIPanel m_uiPanel;
    private SpringPanel m_springPanel;
    private UIScrollView m_scrollView;

    public static VipPanel Open()
    {
        VipPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<VipPanel>();
        if (instance == null)
            instance = Singleton<UIManager>.Instance.OpenScene<VipPanel>("UI/Panel/VipRewardPanel/VipPanel", true, true, true);
        else
            instance.gameObject.SetActive(true);

        return instance;
    }

    public static void Close()
    {
        VipPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<VipPanel>();
        if (instance != null)
        {
            Singleton<UIManager>.Instance.CloseScene(instance, true);
        }
    }

    private void Awake()
    {
        offset = transform.Find("Anchor/Offset");
        Transform topInfo = offset.FindChild("TopInfo");
        m_curVipName = topInfo.FindChild("CurName").GetComponent<UILabel>();
        m_moneyTips = topInfo.FindChild("MoneyTip").GetComponent<UILabel>();
        m_barSpr = topInfo.FindChild("Bar").GetComponent<UISprite>();
        m_barValue = topInfo.FindChild("Bar/Value").GetComponent<UILabel>();

        Transform bottomInfo = offset.FindChild("VIPInfo");
        Transform listTrs = bottomInfo.FindChild("InfoList");
        m_uiPanel = listTrs.GetComponent<UIPanel>();
        // RequireComponent adds these when the list object lacks them, so SetPanelPos always has a
        // SpringPanel and scroll view to use.
        m_springPanel = listTrs.gameObject.RequireComponent<SpringPanel>();
        m_scrollView = listTrs.gameObject.RequireComponent<UIScrollView>();

        UIEventListener.Get(topInfo.FindChild("RechargeButton").gameObject).onClick = delegate(GameObject _go)
        {
            RechargePanel.Open();
        };

        UIEventListener.Get(offset.FindChild("Close_Button").gameObject).onClick = delegate(GameObject _go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };

        UIEventListener.Get(bottomInfo.FindChild("Left").gameObject).onClick += OnClick_Left;
        UIEventListener.Get(bottomInfo.FindChild("Right").gameObject).onClick += OnClick_Right;

        Sig.property.slot_AttributeChange_int += OnReputationChange;

        InitBgPic();
        InitVIPInfoList(bottomInfo);

        RefreshPanel();
    }

    protected override void OnPreDestroy()
    {
        Sig.property.slot_AttributeChange_int -= OnReputationChange;
    }

    private void InitBgPic()
    {
        VipPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            // tPanel is a Unity object reference, so this check also fails once the panel has been
            // destroyed before the load completes; the texture is then unloaded instead of being
            // kept in m_dynaUsedTextures.
            if (tPanel != null)
            {
                UITexture uiTexture = offset.FindChild("TextureBG").GetComponent<UITexture>();
                if (uiTexture != null && retTexture != null)
                {
                    uiTexture.mainTexture = retTexture;
                }

                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
            // Clearing the captured local drops the callback's reference to the panel once it has
            // run.
            tPanel = null;
        });
    }

    private void InitFirstPromptBg(Transform trs)
    {
        VipPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(none_npcBGTexturePath, delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            // Same pattern as InitBgPic, with the page transform also checked, since the page may
            // be gone when the texture arrives.
            if (tPanel != null && trs != null)
            {
                UITexture uiTexture = trs.FindChild("Bg").GetComponent<UITexture>();
                if (uiTexture != null && retTexture != null)
                {
                    uiTexture.mainTexture = retTexture;
                }

                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
            tPanel = null;
        });
    }

    //初始化，并且按声望规定的顺序排列
    private void InitVIPInfoList(Transform vipInfoTrs)
    {
        GameObject panel = vipInfoTrs.FindChild("InfoList/Infos").gameObject;
        Transform copyTrs = vipInfoTrs.FindChild("InfoList/Infos/Info");
        GameObject copyGo = copyTrs.gameObject;

        List<int> itemlist = KnightedLevel.GetKeys();
        if (itemlist != null)
        {
            int index = 0;
            StringBuilder sb = StringUtils.newStringBuilder;

            // The template's prompts are hidden once before the loop so every clone starts with
            // both hidden, and each page then turns on at most one.
            copyTrs.FindChild("FirstPrompt").gameObject.SetActive(false);
            copyTrs.FindChild("LastPrompt").gameObject.SetActive(false);

            UILabel nameLab = copyTrs.FindChild("Name").GetComponent<UILabel>();
            UILabel powerDescLab = copyTrs.FindChild("Power/List/Desc").GetComponent<UILabel>();
            UIScrollView powerDescSV = copyTrs.FindChild("Power/List").GetComponent<UIScrollView>();

            string useDesc = TextManager.GetText_S(TextDef.VIP_USE_DESC);

            for (int i = 0; i < itemlist.Count; i++)
            {
                KnightedLevel info = KnightedLevel.Get(itemlist[i]);
                if (info != null)
                {
                    // The template's labels are rewritten for each level and the template is then
                    // cloned, so each clone copies the text present at that moment; setting Length
                    // to 0 clears the shared builder.
                    sb.Length = 0;
                    nameLab.text = info.txt;

                    sb.AppendLine(useDesc);
                    // The square-bracket codes are NGUI colour markup: the buff text is drawn in
                    // that colour and [-] ends it.
                    sb.AppendLine("[ff9900]" + info.vip_buff_explain + "[-]");
                    sb.AppendLine();

                    Dictionary<int, int> infoList = Singleton<VipManager>.Instance.GetPowerLevel(itemlist[i]);
                    int j = 0;
                    foreach (var pair in infoList)
                    {
                        VipPower vipInfo = VipPower.Get(pair.Key, pair.Value);
                        if (vipInfo != null)
                        {
                            // The counter advances only for powers that resolve, so the list is
                            // numbered 1, 2, 3 without gaps even when some lookups return null.
                            j++;
                            sb.Append(j);
                            sb.Append(".");
                            sb.AppendLine(vipInfo.txt);
                        }
                    }

                    bool isCan = GetPromptStr(info);
                    powerDescLab.text = sb.ToString();
                    powerDescLab.enabled = isCan;
                    powerDescSV.ResetPosition();

                    GameObject goItem = NGUITools.AddChild(panel, copyGo);

                    if (goItem != null)
                    {
                        // A page that cannot show its text keeps the description label disabled
                        // and shows a prompt instead: FirstPrompt, with its own background loaded
                        // asynchronously, for a negative id, and LastPrompt otherwise, which is
                        // reached when the text is empty.
                        if (!isCan)
                        {
                            if (info.id < 0)
                            {
                                Transform firstPrompt = goItem.transform.FindChild("FirstPrompt");
                                firstPrompt.gameObject.SetActive(true);
                                InitFirstPromptBg(firstPrompt);
                            }
                            else
                            {
                                goItem.transform.FindChild("LastPrompt").gameObject.SetActive(true);
                            }
                        }
                        AddVIPGoods(info, goItem);
                        // index counts only pages actually created, so pages sit at 0, 450, 900
                        // and so on with no gaps.
                        goItem.transform.localPosition = new Vector3(itemWidth * index, 0, 0);
                        index++;
                    }
                }
            }
        }
        copyGo.SetActive(false);
    }

    private bool GetPromptStr(KnightedLevel info)
    {
        if (info != null)
        {
            // A null info counts as showable; only a negative id or empty text returns false.
            if (info.id < 0 || string.IsNullOrEmpty(info.txt))
            {
                return false;
            }
        }

        return true;
    }

    //增加物品列表
    private void AddVIPGoods(KnightedLevel knight, GameObject go)
    {
        int count = (knight.reward == null) ? 0 : knight.reward.Length;
        if (count <= 0) return;

        int shownCount = 0;
        GameObject gridGo = go.transform.FindChild("Reward/List/Grid").gameObject;

        for (int i = 0; i < count; ++i)
        {
            GameObject itemGo = ItemSet.SetTipsItem(gridGo, knight.reward[i].id, (uint)knight.reward[i].number);
            if (itemGo != null)
            {
                // Items are spaced 95 apart by the count of items actually created, and
                // UIDragScrollView lets a drag that starts on an item scroll the list.
                itemGo.transform.localPosition = new Vector3(95 * shownCount, 0, 0);
                itemGo.AddComponent<UIDragScrollView>();

                ++shownCount;
            }
        }
    }

    private void OnReputationChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only reputation changes of the local player trigger a refresh; other attributes and
        // characters are ignored.
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.PriProp_Reputation)
            {
                RefreshPanel();
            }
        }
    }

    //刷新面板
    private void RefreshPanel()
    {
        //当前玩家VIP等级
        curVipLv = Singleton<VipManager>.Instance.VipLevel;

        // curInfo is the next level and curInfoProm the current one, with VIP level 0 read from
        // key -1. For example current exp 100, next exp 300 and reputation 180 give 80/200 on the
        // bar, a fill of 0.4, and 120 still needed.
        KnightedLevel curInfo = KnightedLevel.Get(curVipLv + 1);
        KnightedLevel curInfoProm = KnightedLevel.Get((curVipLv == 0 ? -1 : curVipLv));

        if (curInfoProm != null && curInfo != null)
        {
            m_curVipName.text = curInfoProm.txt;

            // An empty name on the next level is treated as there being no next level, so the bar
            // shows full with Max.
            if (!string.IsNullOrEmpty(curInfo.txt))
            {
                int curRepuValue = 0;
                PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
                if (props != null)
                {
                    curRepuValue = props.GetBaseProp<int>(RolebaseAttribute.PriProp_Reputation);
                }

                int tempCur = curRepuValue - curInfoProm.exp;
                int tempMax = curInfo.exp - curInfoProm.exp;

                m_moneyTips.text = string.Format(TextManager.GetText_S(TextDef.VIP_UPGRADE), curInfo.exp - curRepuValue);
                m_barSpr.fillAmount = (float)tempCur / tempMax;
                m_barValue.text = string.Format("{0}/{1}", tempCur, tempMax);
            }
            else
            {
                m_moneyTips.text = TextManager.GetText_S(TextDef.OPEN_TOP_VIP);
                m_barSpr.fillAmount = 1;
                m_barValue.text = "Max";
            }
        }

        // This runs even when either level lookup fails, so the row still scrolls to the player's
        // page.
        SetPanelPos(SetPanel.Cur);
    }

    private void OnClick_Left(GameObject go)
    {
        SetPanelPos(SetPanel.Left);
    }

    private void OnClick_Right(GameObject go)
    {
        SetPanelPos(SetPanel.Right);
    }

    private void SetPanelPos(SetPanel type)
    {
        float pos = 0;
        switch (type)
        {
            case SetPanel.Cur:

                // Page n starts at n times itemWidth, so this targets the page whose index equals
                // the VIP level.
                pos = curVipLv * itemWidth;
                break;
            case SetPanel.Left:

                Vector4 visibleRect = m_uiPanel.finalClipRegion;
                // The clip centre is divided by the page width, stepped one page back and
                // truncated; a centre of 1000 gives 1.22, truncated to 1, so the target is 450.
                // The result is then kept inside the content bounds, rounded up to a whole page.
                pos = (int)(visibleRect.x / itemWidth - 1) * itemWidth;

                Bounds br = m_scrollView.bounds;
                float minLeftPos = br.min.x;

                pos = (pos < minLeftPos) ? Mathf.Ceil(minLeftPos / itemWidth) * itemWidth : pos;

                break;
            case SetPanel.Right:
                // Mirrors the left case one page forward: a centre of 900 gives 3, so 1350,
                // limited to the last whole page inside the content bounds.
                pos = (int)(m_uiPanel.finalClipRegion.x / itemWidth + 1) * itemWidth;

                float maxRightPos = m_scrollView.bounds.max.x;

                pos = (pos > maxRightPos) ? Mathf.Floor(maxRightPos / itemWidth) * itemWidth : pos;

                break;

            default:
                return;
        }

        // The SpringPanel moves the list's transform, so showing content at x pos needs the
        // transform at -pos; enabling it starts the animated move.
        m_springPanel.target = new Vector3(-pos, 0, 0);
        m_springPanel.enabled = true;
    }
}
