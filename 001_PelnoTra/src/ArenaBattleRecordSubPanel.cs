/*
 * Turns a GS2U_BattleNotes message into two views: streak notices gathered into one text label,
 * and one cloned label per match entry that belongs to the local player. SetBattleNotes first
 * destroys the previous clones, then ShowBattleNotes fills both views. Each clone is added to
 * m_battleMainInfos, and CreateLabelComponent sets m_markReposition. Update then steps that flag
 * through WAITING and RECENTER, and on the third call RefreshLabelPos stacks the labels downward
 * from a top anchor. Showing or hiding the panel also sets ArenaPanel.setCardShow to the opposite
 * value, and Awake starts the panel hidden.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Network.Messages;
using Locale;
using HUD;
using PelnoTra;

/// <summary>
/// 竞技界面
/// </summary>
public class ArenaBattleRecordSubPanel : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Vertical gap added below each label's height when RefreshLabelPos stacks the record labels.
    /// </summary>
    private const int m_labelAppendSpacing = 45;
    #endregion
    #region Variables

    #region Public Variables
    #endregion Public Variables

    #region Serialized Fields
    #endregion Serialized Fields

    #region Private Variables
    private Transform tempTran = null;

    /// <summary>
    /// Scroll view whose GameObject becomes the parent of every cloned record label, and whose
    /// position is reset after each layout pass.
    /// </summary>
    private UIScrollView m_dragableLabelComponentUIScrollView = null;
    /// <summary>
    /// Template label that is kept inactive and cloned once for each displayed match.
    /// </summary>
    private GameObject m_sampleLabel = null;
    /// <summary>
    /// Running layout cursor: ResetlabelStartPos sets it from the top anchor widget, and
    /// RefreshLabelPos moves it down as it places labels.
    /// </summary>
    private Vector3 m_labelStartPos = Vector3.zero;
    /// <summary>
    /// Clones made since the last clear, in creation order; this order is the top-to-bottom display
    /// order.
    /// </summary>
    private List<UILabel> m_battleMainInfos = new List<UILabel>();
    /// <summary>
    /// Delayed-layout flag: REPOSITION is set when a label is added, and Update moves it through
    /// WAITING and RECENTER back to DEFAULT.
    /// </summary>
    private ArenaPanel.RePositionTransition m_markReposition = ArenaPanel.RePositionTransition.DEFAULT;


    /// <summary>
    /// Single label, separate from the scroll list, that receives the whole streak text block at
    /// once.
    /// </summary>
    private UILabel m_comboKillLabel = null;
    #endregion Private Variables

    #endregion Variables

    #region Functions

    #region Public Functions
    #endregion Public Functions

    #region Private Functions

    #region Unity Functions
    /// <summary>
    /// Awake caches the transform and looks up the widgets, then closes the panel, which also sets
    /// ArenaPanel.setCardShow to true.
    /// </summary>
    void Awake()
    {
        tempTran = transform;

        InitPanelObjs();

        OnClick_CloseBattleRecordPanel(null);
    }

    void Start()
    {
        // Takes the starting cursor from the anchor widget.
        ResetlabelStartPos();
    }

    /// <summary>
    /// Update only runs while this GameObject is active, so a pending reposition waits until the
    /// panel is shown. Labels are laid out on the third Update after the last label was added, as
    /// REPOSITION, then WAITING, then RECENTER, then layout.
    /// </summary>
    void Update()
    {
        if (m_markReposition == ArenaPanel.RePositionTransition.REPOSITION)
        {
            m_markReposition = ArenaPanel.RePositionTransition.WAITING;
        }
        else if (m_markReposition == ArenaPanel.RePositionTransition.WAITING)
        {
            m_markReposition = ArenaPanel.RePositionTransition.RECENTER;
        }
        else if (m_markReposition == ArenaPanel.RePositionTransition.RECENTER)
        {
            m_markReposition = ArenaPanel.RePositionTransition.DEFAULT;
            RefreshLabelPos();
        }
    }
    #endregion Unity Functions

    /// <summary>
    /// Looks up the scroll view, the template label and the streak label by child path. It also
    /// puts a mask collider on the background and wires the close button.
    /// </summary>
    private void InitPanelObjs()
    {
        m_dragableLabelComponentUIScrollView = Common.CommonHelper.UIHelps.GetComponentInChild<UIScrollView>(tempTran, "DragableLabel_Component");
        m_sampleLabel = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "DragableLabel_Component/SampleLabel");

        if (m_sampleLabel != null)
        { 
            // The template stays hidden, and each clone is made active on its own in
            // CreateLabelComponent.
            m_sampleLabel.SetActive(false);
        }

        m_comboKillLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "DragableLabel_Component2/Label");

        Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(tempTran, "BackGround"));

        Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(Common.CommonHelper.UIHelps.GetGameObject(tempTran, "CloseBtn"), OnClick_CloseBattleRecordPanel, true);
    }

    private void InitFonts()
    {
        UILabel tittleLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(transform, "tittle/text");

        if (tittleLabel != null)
        { 
            tittleLabel.text = TextManager.GetText_S(TextDef.common_Arena_BattleRecord);
        }
    }
    #endregion Private Functions

    #region Event Handler Functions
    public void OnClick_ShowBattleRecordPanel(GameObject go)
    {
        SetShowPanelStep(true);
    }

    void OnClick_CloseBattleRecordPanel(GameObject go)
    {
        SetShowPanelStep(false);
    }

    /// <summary>
    /// Shared by the show and close handlers. Card display in ArenaPanel is turned off while this
    /// panel is visible and turned back on when it closes.
    /// </summary>
    void SetShowPanelStep(bool toShow)
    {
        gameObject.SetActive(toShow);

        ArenaPanel.setCardShow = !toShow;
    }


    /// <summary>
    /// Result of one match from the local player's view. The Active values are matches the player
    /// started, and the Inactive values are matches where the player was challenged.
    /// </summary>
    enum BattleResultType
    {
        DEFAULT = -1,
        Active_Win_RankChanged = 0,////胜利 排名改变
        Active_Win_RankNoChange = 1,////胜利 排名不变
        Active_Loose = 2,////失败
        Inactive_Win = 3,////被挑战胜利
        Inactive_Loose_RankChanged = 4,////被挑战失败,排名改变
        Inactive_Loose_RankNoChange = 5,////被挑战失败,排名不变

    }

    /// <summary>
    /// Click handler for a clone's fight-back link. It reads back the LadderMatchInfo that
    /// CreateLabelComponent stored on the link. After the cost confirmation passes, and only if
    /// ArenaPanel.CheckAresExist holds, it challenges that match's m_targetID.
    /// </summary>
    void OnClick_FightingBack(GameObject sender)
    {
        LadderMatchInfo battleInfo = Common.UICustomDataHolder.Get(sender).data as LadderMatchInfo;

        if (battleInfo != null)
        {
            ArenaPanel.ChallengeTagCostConfirm(() =>
                {
                    if (ArenaPanel.CheckAresExist())
                    {
                        ArenaPanel.Send_U2GS_ChallengeTargetByRoleID(battleInfo.m_targetID);
                    }
                }
            );
        }
    }
    #endregion Event Handler Functions

    #region Other Functions

    /// <summary>
    /// Always clears the old clones and resets the cursor, even when battleNotes is null, so a null
    /// message leaves an empty list. The streak label is only rewritten when m_lsInfo is present.
    /// </summary>
    public void SetBattleNotes(GS2U_BattleNotes battleNotes)
    {
        ClearBattleNotes();

        if (battleNotes != null)
        {
            ShowBattleNotes(battleNotes);
        }
    }

    void ShowBattleNotes(GS2U_BattleNotes battleNotes)
    {
        if (battleNotes != null)
        {
            if (battleNotes.m_lsInfo != null && m_comboKillLabel != null)
            {
                StringBuilder sb = new StringBuilder();

                // Builds one line per non-null streak entry, and each line ends with a newline.
                for (int i = 0; i < battleNotes.m_lsInfo.Count; i++)
                {
                    LadderLS lsInfo = battleNotes.m_lsInfo[i];
                    if (lsInfo != null)
                    {
                        // A terminator entry names the role and the target whose streak it ended,
                        // using the second message format.
                        if (lsInfo.m_isTerminator)
                        {
                            sb.Append(string.Format(TextManager.GetText_S(TextDef.common_Arena_ComboKillMsg2), YellowStr(lsInfo.m_roleName), GreenStr(lsInfo.m_targetName.ToString())));
                            sb.Append('\n');
                        }
                        else
                        {
                            string lsTimesLevel = string.Empty;
                            bool doubleKill = false;

                            // Streak tiers: 1–5 uses Tip1, 6–10 uses Tip2, and anything above 10
                            // uses Tip3 plus an extra Tip4 suffix. For example, m_ls_times 12
                            // gives Tip3, then the count 12, then Tip4.
                            if (lsInfo.m_ls_times <= 5)
                            {
                                lsTimesLevel = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip1));
                            }
                            else if (lsInfo.m_ls_times <= 10)
                            {
                                lsTimesLevel = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip2));
                            }
                            else
                            {
                                lsTimesLevel = GreenStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip3));
                                doubleKill = true;
                            }

                            sb.Append(string.Format(TextManager.GetText_S(TextDef.common_Arena_ComboKillMsgOptimised), YellowStr(lsInfo.m_roleName), lsTimesLevel, GreenStr(lsInfo.m_ls_times.ToString())));
                            if (doubleKill)
                            { 
                                sb.Append(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_ComboKillTip4)));
                            }
                            sb.Append('\n');
                        }
                    }
                }
                m_comboKillLabel.text = sb.ToString();
            }

            if (battleNotes.m_selfInfo != null)
            { 
                // Entries not owned by the local player return null from CreateLabelComponent and
                // leave no gap in the list.
                for (int i = 0; i < battleNotes.m_selfInfo.Count; i++)
                {
                    CreateLabelComponent(battleNotes.m_selfInfo[i]);
                }
            }
        }
    }

    void ClearBattleNotes()
    {
        // Restores the layout cursor to the top anchor, because RefreshLabelPos has moved it down
        // past the previous labels.
        ResetlabelStartPos();

        if (m_battleMainInfos != null)
        {
            //clear
            for (int i = m_battleMainInfos.Count - 1; i >= 0; i--)
            {
                UILabel curLabel = m_battleMainInfos[i];
                if (curLabel != null)
                {
                    // Destroys each clone's whole GameObject, including its fight-back child, not
                    // just the label component.
                    GameObject.Destroy(curLabel.gameObject);
                }
            }
            m_battleMainInfos.Clear();
        }
    }

    /// <summary>
    /// Returns the new label, or null when the entry is null, when its m_roleID does not match the
    /// local player's role ID (compared as strings), or when no message text or clone results. Each
    /// successful call schedules a relayout.
    /// </summary>
    UILabel CreateLabelComponent(LadderMatchInfo curInfo)
    {
        if (curInfo != null)
        {
            BattleResultType curType = BattleResultType.DEFAULT;

            bool isChallenge = false;
            bool isWin = false;
            bool hasFightBack = false;
            string showMsg = string.Empty;

            ulong curRoleID = curInfo.m_roleID;

            LocalPlayer localPlayer = HUDHelper.GetLP();
            if (localPlayer != null && localPlayer.GetProp_RoleID() == curRoleID.ToString())
            {
                isChallenge = curInfo.m_isChallenge;
                isWin = curInfo.m_isWin;

                // A match the player was challenged in and lost gets a fight-back link.
                if (!isChallenge && !isWin)
                {
                    hasFightBack = true;
                }


                if (isChallenge)
                {
                    if (isWin)
                    {
                        // Comparing m_rank1 with m_rank2 decides the rank-changed variant. Those
                        // variants also show m_rank2, for example "rank 7" when the ranks are 10
                        // and 7.
                        if (curInfo.m_rank1 != curInfo.m_rank2)
                        {
                            curType = BattleResultType.Active_Win_RankChanged;
                        }
                        else
                        {
                            curType = BattleResultType.Active_Win_RankNoChange;
                        }
                    }
                    else
                    {
                        curType = BattleResultType.Active_Loose;
                    }
                }
                else
                {
                    if (!isWin)
                    {
                        if (curInfo.m_rank1 != curInfo.m_rank2)
                        {
                            curType = BattleResultType.Inactive_Loose_RankChanged;
                            hasFightBack = true;
                        }
                        else
                        {
                            curType = BattleResultType.Inactive_Loose_RankNoChange;
                            hasFightBack = true;
                        }
                    }
                    else
                    {
                        curType = BattleResultType.Inactive_Win;
                    }
                }

                // Each message template is wrapped in white, and the opponent name and the new
                // rank are wrapped in red before formatting.
                switch (curType)
                {
                    case BattleResultType.Active_Loose:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Failed1)), RedStr(curInfo.m_targetName));
                        break;
                    case BattleResultType.Inactive_Win:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Succ1)), RedStr(curInfo.m_targetName));
                        break;
                    case BattleResultType.Active_Win_RankChanged:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Succ2)), RedStr(curInfo.m_targetName), RedStr(curInfo.m_rank2.ToString()));
                        break;
                    case BattleResultType.Active_Win_RankNoChange:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoActive_Succ1)), RedStr(curInfo.m_targetName));
                        break;
                    case BattleResultType.Inactive_Loose_RankChanged:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Failed2)), RedStr(curInfo.m_targetName), RedStr(curInfo.m_rank2.ToString()));
                        break;
                    case BattleResultType.Inactive_Loose_RankNoChange:
                        showMsg = string.Format(WhiteStr(TextManager.GetText_S(TextDef.common_Arena_MyChallengeInfoInactive_Failed1)), RedStr(curInfo.m_targetName));
                        break;
                    default:
                        break;
                }

                if (m_dragableLabelComponentUIScrollView != null && m_sampleLabel != null && !string.IsNullOrEmpty(showMsg))
                {
                    // Clones the hidden template under the scroll view. The clone must be
                    // activated, and its label enabled, before it shows.
                    GameObject addTo = NGUITools.AddChild(m_dragableLabelComponentUIScrollView.gameObject, m_sampleLabel);

                    if (addTo != null)
                    {
                        addTo.SetActive(true);

                        UILabel curLabel = addTo.GetComponent<UILabel>();
                        if (curLabel != null)
                        {
                            curLabel.enabled = true;
                            curLabel.text = showMsg;

                            if (hasFightBack)
                            {
                                // Only clones with a fight-back link use the template's AppendMsg
                                // child. The match info is attached to that child so
                                // OnClick_FightingBack can find the target.
                                UILabel appendLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(addTo, "AppendMsg");
                                if (appendLabel != null)
                                {
                                    appendLabel.enabled = true;
                                    appendLabel.text = RedStr(TextManager.GetText_S(TextDef.common_Arena_FightBack));

                                    Common.UICustomDataHolder.Get(appendLabel.gameObject).data = curInfo;

                                    Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(appendLabel.gameObject, OnClick_FightingBack, true);
                                }
                            }

                            m_battleMainInfos.Add(curLabel);

                            m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;

                            return curLabel;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Places each label at the cursor, then lowers the cursor by that label's height plus 45. With
    /// an anchor at y 200 and heights 30 and 60, the labels sit at 200 and 125, and the cursor ends
    /// at 20.
    /// </summary>
    void RefreshLabelPos()
    {
        if (m_battleMainInfos != null)
        {
            for (int i = 0; i < m_battleMainInfos.Count; i++)
            {
                UILabel curLabel = m_battleMainInfos[i];
                if (curLabel != null)
                {
                    curLabel.transform.localPosition = m_labelStartPos;

                    m_labelStartPos.y -= (curLabel.height + m_labelAppendSpacing);
                }
            }
        }

        if (m_dragableLabelComponentUIScrollView != null)
        {
            // Resets the scroll view after the labels have moved.
            m_dragableLabelComponentUIScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Copies the TopAnchorWidget's local position into the cursor. If the scroll view or the
    /// anchor is not found, the cursor keeps its current value.
    /// </summary>
    void ResetlabelStartPos()
    {
        if (m_dragableLabelComponentUIScrollView != null)
        {
            UIWidget topAnchorWidget = Common.CommonHelper.UIHelps.GetComponentInChild<UIWidget>(transform, "DragableLabel_Component/TopAnchorWidget");
            if (topAnchorWidget != null)
            {
                m_labelStartPos = topAnchorWidget.transform.localPosition;
            }
        }
    }

    /// <summary>
    /// The four helpers below wrap text in NGUI colour markup through UIHelps, one helper per
    /// colour.
    /// </summary>
    string WhiteStr(string msg)
    {
        return Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, Color.white);
    }

    string RedStr(string msg)
    {
        return Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, Color.red);
    }

    string YellowStr(string msg)
    {
        return Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, Color.yellow);
    }

    string GreenStr(string msg)
    {
        return Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, Color.green);
    }
    #endregion
    #endregion Functions
}
