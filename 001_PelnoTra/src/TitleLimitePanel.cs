/*
 * Lists every title-table entry whose type1 equals 3, sorted by rank, as clones of a template item
 * laid out two per row. It shows the selected entry's description, remaining time and a
 * dress/undress button. State comes from TitleSystemPanel.s_limiyeInfo, keyed by title id, and
 * from the local player's LimiteTitle attribute, mirrored in dressTitleId. When that id changes,
 * through the attribute signal or the static ChangeLimiteTitle, the old and new items refresh
 * their labels, and a selected item also refreshes the detail area. The button only sends a
 * request; the display changes only when dressTitleId is updated through those paths.
 */
using System;
using System.Collections.Generic;
using PelnoTra;
using Network;
using Network.Messages;
using UICommon;
using UnityEngine;

/// <summary>
/// 全服限时称号子面板
/// </summary>
public class TitleLimitePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so the static ChangeLimiteTitle reaches only a live
    /// panel.
    /// </summary>
    static TitleLimitePanel titleLimitePanel;
    /// <summary>每行最大个数</summary>
    const int maxLineCount = 2;
    /// <summary>宽度间距</summary>
    const int weightSpac = 345;
    /// <summary>高度间距</summary>
    const int heightSpac = 125;

    UILabel m_timeLab;
    UILabel m_descLab;
    UILabel m_dresBtnLab;
    GameObject m_dresBtnObj;

    GameObject m_selectObj;
    GameObject m_parentObj;
    GameObject m_cloneObj;
    UISprite m_cloneBg;
    UISprite m_titlePic;
    UILabel m_titleState;

    Color selectColor = Color.green;
    Color noGetColor = new Color(1, 0, 0);
    Color getColor = new Color(0, 1, 0);
    Color dressColor = new Color(1, 0.8f, 0);

    /// <summary>
    /// Assigning a different id refreshes the item for the old id first, then the one for the new
    /// id; assigning the same id does nothing.
    /// </summary>
    int dressTitleId
    {
        get { return m_dressTitleId; }
        set
        {
            if (m_dressTitleId != value)
            {
                int oldId = m_dressTitleId;
                m_dressTitleId = value;
                ChangeState(oldId);
                ChangeState(m_dressTitleId);
            }
        }
    }

    /// <summary>
    /// Whether the selected title is the dressed one; SelectTitle sets it and the dress button
    /// reads it to choose between undressing and dressing.
    /// </summary>
    bool isDressEd = false;
    int m_dressTitleId = 0;
    int titleCount = 0;
    /// <summary>
    /// End time from the selected title's info, or 0 when it has none; Update redraws the time
    /// label from it every frame.
    /// </summary>
    long endTime = 0;

    void Awake()
    {
        titleLimitePanel = this;

        Transform tfDetail = base.transform.FindChild("Detail");
        m_timeLab = tfDetail.FindChild("Time/Info").GetComponent<UILabel>();
        m_descLab = tfDetail.FindChild("Desc/Info").GetComponent<UILabel>();
        m_dresBtnObj = tfDetail.FindChild("DressButton").gameObject;
        m_dresBtnLab = tfDetail.FindChild("DressButton/Name").GetComponent<UILabel>();

        m_parentObj = base.transform.FindChild("List/Grid").gameObject;
        Transform tfItem = base.transform.FindChild("List/Grid/Item");
        m_cloneObj = tfItem.gameObject;
        m_cloneBg = tfItem.GetComponent<UISprite>();
        m_titlePic = tfItem.FindChild("Pic").GetComponent<UISprite>();
        m_titleState = tfItem.FindChild("State").GetComponent<UILabel>();

        UIEventListener.Get(m_dresBtnObj).onClick = (_go) =>
        {
            // Undressing sends id 0. Dressing parses the selected item's name, which InitTitleInfo
            // set to the title id, and sends it only when it differs from the dressed id.
            if (m_selectObj == null) return;
            //佩戴或取消
            if (isDressEd)
            {
                U2GS_ChangeLimiteTitleState msg = new U2GS_ChangeLimiteTitleState();
                msg.m_titleID = 0;
                Networker.Instance.SendMessage(msg);
            }
            else
            {
                //佩戴
                UInt16 sltTitleId = 0;
                // If the name does not parse, sltTitleId stays 0.
                UInt16.TryParse(m_selectObj.name, out sltTitleId);
                if (sltTitleId != dressTitleId)
                {
                    U2GS_ChangeLimiteTitleState msg = new U2GS_ChangeLimiteTitleState();
                    msg.m_titleID = sltTitleId;
                    Networker.Instance.SendMessage(msg);
                }
            }
        };

        //加载称号数据，筛选出限时称号
        InitAllTitle();

        //加载自己的称号id
        Game.Sig.property.slot_AttributeChange_int += OnLpAttrChanged_int;
    }

    void Update()
    {
        if (endTime > 0)
        {
            // This runs every frame, so it overwrites the time text that SelectTitle wrote.
            m_timeLab.text = BaseTips.GetTimeDesc(endTime, 0);
        }
        else
        {
            m_timeLab.text = Locale.TextManager.GetText_S(Locale.TextDef.TITLE_021);
        }
    }

    void OnDestroy()
    {
        titleLimitePanel = null;

        // Unsubscribing keeps the signal from calling into a destroyed panel.
        Game.Sig.property.slot_AttributeChange_int -= OnLpAttrChanged_int;
    }

    void OnLpAttrChanged_int(Character owner, RolebaseAttribute attr, int value, bool relativeValue)
    {
        // Only LimiteTitle changes on the local player are mirrored; other characters and
        // attributes are ignored.
        if ((owner != null) && owner.IsLocal())
        {
            if (attr == RolebaseAttribute.LimiteTitle)
            {
                dressTitleId = value;
            }
        }
    }

    void ChangeState(int titleId)
    {
        // Items are named by title id, so for id 0 or any id without an item the lookup returns
        // null and nothing happens.
        Transform targetTrans = m_parentObj.transform.FindChild(titleId.ToString());

        if (targetTrans != null)
        {
            //更新数据
            Network.Messages.TitleInfo curInfo = null;
            TitleSystemPanel.s_limiyeInfo.TryGetValue(titleId, out curInfo);
            UILabel lab = targetTrans.FindChild("State").GetComponent<UILabel>();
            if (lab != null)
            {
                GetStateDesc(curInfo, lab);
            }

            //处理选中
            if (targetTrans.gameObject == m_selectObj)
            {
                // The selected object is passed back in, so SelectTitle refreshes the detail area
                // and button and leaves the highlight as it is.
                SelectTitle(targetTrans.gameObject, Database.TitleSystem.Get(titleId), curInfo);
            }
        }
    }

    void InitAllTitle()
    {
        // The dressed id is read first so the state labels written while items are built already
        // mark the dressed title.
        InitDressTitleId();

        List<int> keyList = Database.TitleSystem.GetKeys();
        List<Database.TitleSystem> limitedList = new List<Database.TitleSystem>();

        int condition = 3;
        for (int i = 0; i < keyList.Count; ++i)
        {
            Database.TitleSystem ts = Database.TitleSystem.Get(keyList[i]);
            if (ts != null && ts.type1 == condition)
            {
                limitedList.Add(ts);
            }
        }

        // Ascending rank, so lower rank values come first, and the first title in this order
        // becomes the initial selection.
        limitedList.Sort((Database.TitleSystem a, Database.TitleSystem b) =>
        {
            return a.rank - b.rank;
        });

        // The template is activated so its clones start active, then hidden again so only the
        // clones show.
        m_cloneObj.SetActive(true);
        titleCount = 0;
        for (int i = 0; i < limitedList.Count; ++i)
        {
            InitTitleInfo(limitedList[i], i == 0);
        }
        m_cloneObj.SetActive(false);

        base.transform.FindChild("List").GetComponent<UIScrollView>().ResetPosition();
    }

    void InitDressTitleId()
    {
        Scene scene = WorldState.activeScene;
        LocalPlayer lp = scene != null ? scene.GetLocalPlayer() : null;
        if (lp != null && lp.props != null)
        {
            dressTitleId = lp.props.GetBaseProp<int>(RolebaseAttribute.LimiteTitle);
        }
    }

    void InitTitleInfo(Database.TitleSystem info, bool isFist)
    {
        if (info == null)
        {
            return;
        }

        // The template's picture and state label are filled before cloning, so the new clone
        // copies them.
        UIResourPath.SetAllSprite(ResourceType.Tittle, m_titlePic, info.param);
        m_titlePic.MakePixelPerfect();

        Network.Messages.TitleInfo infoMsg = null;
        TitleSystemPanel.s_limiyeInfo.TryGetValue(info.id, out infoMsg);
        GetStateDesc(infoMsg, m_titleState);

        GameObject item = NGUITools.AddChild(m_parentObj, m_cloneObj);
        if (item != null)
        {
            item.name = info.id.ToString();

            if (isFist)
            {
                SelectTitle(item, info, infoMsg);
            }

            //设置新item位置
            item.transform.localPosition = new Vector3(titleCount % maxLineCount * weightSpac, -titleCount / maxLineCount * heightSpac, 0);
            // Example: the fourth item (titleCount 3) goes to x = 3 % 2 * 345 = 345 and y = -3 / 2
            // * 125 = -125, the second column of the second row.
            ++titleCount;

            // The handler keeps the infoMsg looked up when the item was built, while ChangeState
            // looks the info up again.
            UIEventListener.Get(item).onClick = (_go) =>
            {
                SelectTitle(_go, info, infoMsg);
            };
        }
    }

    void GetStateDesc(Network.Messages.TitleInfo info, UILabel lab)
    {
        if (lab == null)
        {
            return;
        }

        string desc = string.Empty;
        // Three cases: no info shows the TITLE_021 text in noGetColor, info for the dressed id
        // shows the TITLE_027 text in dressColor, and any other info leaves an empty label in
        // noGetColor.
        Color color = noGetColor;

        if (info == null)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.TITLE_021);
            color = noGetColor;
        }
        else if (info.m_titleID == dressTitleId)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.TITLE_027);
            color = dressColor;
        }

        lab.text = desc;
        lab.color = color;
    }

    void SelectTitle(GameObject obj, Database.TitleSystem infoDb, Network.Messages.TitleInfo infoMsg)
    {
        if (infoDb != null)
        {
            m_descLab.text = infoDb.describe;
            m_timeLab.text = GetTimeDesc(infoDb.id);
        }

        // The button shows only for titles with info; without info, endTime becomes 0 and
        // isDressEd keeps its previous value.
        m_dresBtnObj.SetActive(infoMsg != null);
        if (infoMsg != null)
        {
            endTime = infoMsg.m_endTime;
            isDressEd = infoMsg.m_titleID == dressTitleId;
            m_dresBtnLab.text = isDressEd ? Locale.TextManager.GetText_S(Locale.TextDef.LimitTitle_Cancel) : Locale.TextManager.GetText_S(Locale.TextDef.LimitTitle_Dress);
        }
        else
        {
            endTime = 0;
        }

        // The detail area above is refreshed even when obj is already selected; only the highlight
        // change is skipped.
        if (m_selectObj == obj)
        {
            return;
        }

        if (m_selectObj != null)
        {
            m_selectObj.GetComponent<UISprite>().color = Color.white;
        }

        m_selectObj = obj;
        obj.GetComponent<UISprite>().color = selectColor;
    }

    string GetTimeDesc(int titleId)
    {
        string result = string.Empty;
        Network.Messages.TitleInfo title = null;
        TitleSystemPanel.s_limiyeInfo.TryGetValue(titleId, out title);
        if (title != null && title.m_endTime > 0)
        {
            result = BaseTips.GetTimeDesc(title.m_endTime, 0);
        }
        else
        {
            result = Locale.TextManager.GetText_S(Locale.TextDef.TITLE_021);
        }
        return result;
    }

    /// <summary>
    /// Only the id is used; when no panel is open the call does nothing.
    /// </summary>
    public static void ChangeLimiteTitle(int id, Network.Messages.TitleInfo info)
    {
        if (titleLimitePanel != null)
        {
            titleLimitePanel.dressTitleId = id;
        }
    }
}
