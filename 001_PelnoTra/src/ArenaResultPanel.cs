/*
 * Shows the end-of-battle result for a cross-server arena match and counts down to leaving the
 * copy map. SetInfo clears the old rows, reads the countdown from the current map's settings,
 * works out the local player's camp and shows a result line. It then starts UpdateRank, which adds
 * one row per frame from the battle list. Update lowers the countdown each frame. When it reaches
 * zero it does the same as the leave button: it closes the panel and sends a leave-copy-map
 * request.
 */
using System.Collections;
using System.Collections.Generic;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class ArenaResultPanel : UIScene
{
    /// <summary>
    /// Vertical distance, in local units, between one rank row and the next.
    /// </summary>
    private const float spaceIng = 60.0f;
    private float m_restTime;
    /// <summary>
    /// Index into m_result of the next entry to render. It is a field so that SetInfo can reset it
    /// before a new coroutine starts.
    /// </summary>
    private int loadNum;

    private GameObject m_leaveBtn;
    private UILabel m_leaveBtnLab;
    private UILabel m_battleInfoLab;
    private List<ArenaBattle> m_result;
    private UIScrollView m_scrollView;
    private GameObject m_rankListParent;
    private GameObject m_rankCloneItem;
    private UISprite m_cloneItemBG;
    /// <summary>
    /// Six labels on the row template, found by the child names "0" to "5". They take name, server,
    /// kills, force, damage and arena value, in that order.
    /// </summary>
    private UILabel[] m_rankInfoLab = new UILabel[6];

    static public ArenaResultPanel Open(GS2U_ArenaBattleList info)
    {
        ArenaResultPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaResultPanel>();
        if (panel == null)
        {
            panel = Singleton<Common.UIManager>.Instance.OpenScene<ArenaResultPanel>
                ("UI/Panel/CrossServerArena/ArenaResultPanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetInfo(info);

        return panel;
    }

    static public void Close()
    {
        ArenaResultPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaResultPanel>();
        if (panel != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        Transform anchorTrs = this.transform.FindChild("Anchor");
        m_leaveBtn = anchorTrs.FindChild("Button").gameObject;
        m_leaveBtnLab = anchorTrs.FindChild("Button/Label").GetComponent<UILabel>();
        m_battleInfoLab = anchorTrs.FindChild("Info/Value").GetComponent<UILabel>();
        m_scrollView = anchorTrs.FindChild("Rank/List").GetComponent<UIScrollView>();
        m_rankListParent = anchorTrs.FindChild("Rank/List/Grid").gameObject;
        Transform cloneTransform = anchorTrs.FindChild("Rank/RankItemClone");
        // The template is scaled to zero so the template itself is never seen in the list area.
        cloneTransform.localScale = Vector3.zero;
        m_rankCloneItem = cloneTransform.gameObject;
        m_cloneItemBG = cloneTransform.GetComponent<UISprite>();
        for (int i1 = 0, count1 = m_rankInfoLab.Length; i1 < count1; i1++)
        {
            m_rankInfoLab[i1] = cloneTransform.FindChild("" + i1).GetComponent<UILabel>();
        }
        //operate
        UIEventListener.Get(anchorTrs.FindChild("ButtonClose").gameObject).onClick += (GameObject _go) =>
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
        UIEventListener.Get(m_leaveBtn.gameObject).onClick += LeaveCopyMap;
    }

    void Update()
    {
        // deltaTime is scaled, so the countdown follows game time. The label shows the whole
        // seconds left, truncated: 9.7 shows as 9.
        m_restTime -= Time.deltaTime;
        if (m_restTime <= 0)
        {
            LeaveCopyMap(null);
            return;
        }
        m_leaveBtnLab.text = string.Format(TextManager.GetText_S(TextDef.Notice_72), ((int) m_restTime).ToString());
    }

    /// <summary>
    /// Used both by the leave button and when the countdown ends. It closes the panel first, then
    /// asks the server to leave.
    /// </summary>
    void LeaveCopyMap(GameObject go)
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        U2GS_LeaveCopyMap leave = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(leave);
    }

    void UpdateLeaveTime()
    {
        // The countdown is taken from the map's finish_time only when the active map is a
        // cross-server arena copy map; otherwise m_restTime keeps its current value.
        Scene scene = WorldState.activeScene;
        Mapsetting mapItem = Mapsetting.Get(scene.mapId);
        if (mapItem != null)
        {
            if (mapItem.type == MapType.COPY_MAP && mapItem.subtype == CopyMapType.CrossServerArena)
            {
                m_restTime = mapItem.finish_time;
            }
        }
    }

    private IEnumerator UpdateRank(int myCamp)
    {
        // Each row is made by writing one entry into the template's labels and background colour
        // and then cloning the template, so the clone carries that entry's values. A green
        // background marks the local player's camp and red marks any other camp.
        if (m_result != null)
        {
            int index = 0;
            while (loadNum < m_result.Count)
            {
                ArenaBattle temp = m_result[loadNum];
                if (temp != null)
                {
                    m_cloneItemBG.color = myCamp != temp.m_camp ? Color.red : Color.green;
                    m_rankInfoLab[0].text = temp.m_name;
                    m_rankInfoLab[1].text = ServerStrings.ParseNotice(temp.m_servername);
                    m_rankInfoLab[2].text = temp.m_killnum.ToString();
                    m_rankInfoLab[3].text = temp.m_force.ToString();
                    m_rankInfoLab[4].text = temp.m_hurt.ToString();
                    m_rankInfoLab[5].text = temp.m_arenaVal.ToString();

                    GameObject subObject = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
                    if (subObject != null)
                    {
                        // index counts only rows actually placed, so skipped null entries leave no
                        // gaps. Row n sits at y = -60n; for example, the third row is at -120.
                        subObject.transform.localPosition = new Vector3(0, -index * spaceIng, 0);
                        index++;
                        // Adding one row per frame spreads the cloning of a long list over several
                        // frames.
                        yield return new WaitForEndOfFrame();
                    }
                }
                loadNum++;
            }
        }
        // Reset after all rows exist so the scroll view fits the full content.
        m_scrollView.ResetPosition();
    }

    private void ClearItemInfo()
    {
        Transform tf = m_rankListParent.transform;
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // runs and every child gets removed.
        for (int i = 0; i < tf.childCount; i++)
        {
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
    }

    private void SetInfo(GS2U_ArenaBattleList info)
    {
        if (info != null)
        {
            ClearItemInfo();
            UpdateLeaveTime();
            loadNum = 0;
            // myCamp starts at 2 and is replaced by the local player's camp when the local role id
            // is found in the list. The result text then compares it with info.m_res.
            int myCamp = 2;
            ulong id = LPersistentData.lpRoleId;
            ArenaBattle mySelf = info.m_bList != null ? info.m_bList.Find(t => { return t.m_id == id; }) : null;
            if (mySelf != null)
            {
                myCamp = mySelf.m_camp;
            }
            m_battleInfoLab.text = TextManager.GetText_S(myCamp == info.m_res ? TextDef.Notice_18 : TextDef.Notice_12);
            // The list is kept by reference, and UpdateRank reads from it while the rows are being
            // added.
            m_result = info.m_bList;
            if (m_result != null)
            {
                StartCoroutine(UpdateRank(myCamp));
            }
        }
    }
}
