/*
 * Drives the cycle (loop) task screen: accepting the task, showing the accepted task's kill
 * progress and rewards, a step progress bar, reward item slots, claiming the cycle reward, and
 * sending the player to the task. Awake caches the child widgets, captures the bar's full width
 * and the remaining-count text template, and wires the buttons. Each OnEnable calls InitPanel,
 * which rebuilds all display state from MissionManager and the local player's loop-task progress
 * property. SetProgressPercent stores m_proPercent and the cached mission id; the go-to handler
 * later reads both. Accepting and claiming only send network requests; nothing here refreshes the
 * panel.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using UnityEngine;
using Network.Messages;
using Locale;
using Network;

namespace NewMission
{
    public class CycleMissionPanel: UIScene
    {
        /// <summary>
        /// Number of steps in one cycle. Progress at or above it hides the accept button and shows
        /// the claim button, and it is the divisor in SetProgressPercent. It is static, so changing
        /// it affects every instance.
        /// </summary>
        public static int m_CycleMissionLen = 10;
        /// <summary>
        /// Full bar width, read in Awake before any resize, so each SetProgressPercent call scales
        /// from the full length rather than from the last width.
        /// </summary>
        private float m_proBarOrgLength = 0;
        private Transform m_Offset;
        private Transform m_GotoBtn;
        private UISprite m_ProgressBar;
        private Transform m_GetRewardBtn;
        private Transform m_rewardItem;
        private Transform m_btnReceivingTask;
        private UILabel m_txtKillMission;
        private UILabel m_txtMissisonReward;
        private UILabel m_txtProgress;
        private UILabel m_txtSurplusCount;
        private Mission m_circularMission = null;
        private int m_MissionId = 0;
        /// <summary>
        /// Localized reward labels; position i in a task's m_lstRewardNum is printed with
        /// rewardNum[i], so reward lists map one-to-one onto these five slots.
        /// </summary>
        private String[] rewardNum = new string[5];
        /// <summary>
        /// Limit compared with MissionManager.CycleMissisonCount. The remaining count shown is
        /// m_CountLen minus that count, e.g. 2 - 1 = 1.
        /// </summary>
        private int m_CountLen = 2;
        /// <summary>
        /// Holds the label's original text, which InitPanel uses as a format string. ClearPanel
        /// puts it back before each format, because the formatted result no longer contains the
        /// placeholder.
        /// </summary>
        private string m_strCount = String.Empty;
        /// <summary>
        /// Progress as a fraction of m_CycleMissionLen (0 when hidden). The go-to handler refuses
        /// to act on instance maps when it equals 1.
        /// </summary>
        private float m_proPercent = 0;
        /// <summary>
        /// Minimum seconds between two accept requests, measured from m_initTime.
        /// </summary>
        private float m_waitTime = 0.5f;
        private bool isComplete = false;
        public bool isDisable = false;
        private float m_initTime;
        void Awake()
        {
            m_Offset = transform;
            m_ProgressBar = m_Offset.FindChild("ProgressBar").GetComponent<UISprite>();
            // Captured before SetProgressPercent ever changes the width.
            m_proBarOrgLength = m_ProgressBar.width;
            m_GetRewardBtn = m_Offset.FindChild("GetRewardBtn");
            if (m_GetRewardBtn != null)
                UIEventListener.Get(m_GetRewardBtn.gameObject).onClick = btnGetMissisonRewardHanlder;
            // Kept hidden until InitPanel decides from the loop progress whether a reward can be
            // claimed.
            m_GetRewardBtn.gameObject.SetActive(false);
            m_rewardItem = m_Offset.FindChild("rewardItem");
            m_txtKillMission = m_Offset.FindChild("txtKillMission_0").GetComponent<UILabel>();
            m_txtMissisonReward = m_Offset.FindChild("txtMissisonReward_0").GetComponent<UILabel>();
            m_txtProgress = m_Offset.FindChild("txtProgress").GetComponent<UILabel>();
            m_GotoBtn = m_Offset.FindChild("GotoBtn");
            m_txtSurplusCount = m_Offset.FindChild("txtSurplusCount").GetComponent<UILabel>();
            // Must be read here, before InitPanel overwrites the label with formatted text.
            m_strCount = m_txtSurplusCount.text;
            m_btnReceivingTask = m_Offset.FindChild("btnReceivingTask");
            UIEventListener.Get(m_GotoBtn.gameObject).onClick = btnDomissionHandler;
            UIEventListener.Get(m_btnReceivingTask.gameObject).onClick = btnGetMissionHandler;
            rewardNum[0] = TextManager.GetText_S(TextDef.GangWar_Credit);
            rewardNum[1] = TextManager.GetText_S(TextDef.Iteam_Exp);
            rewardNum[2] = TextManager.GetText_S(TextDef.Ore_BindGold);
            rewardNum[3] = TextManager.GetText_S(TextDef.Arena_CashInfo);
            rewardNum[4] = TextManager.GetText_S(TextDef.NurtureGame_UnitReward);
            // The load finishes later. The texture is kept only if UIManager still has a
            // CycleMissionPanel and the result is a Texture2D. Otherwise it is unloaded, so a late
            // load is not left unreferenced.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (retObject) =>
                {
                    CycleMissionPanel tpanel = UIManager.Instance.FindUISceneByType<CycleMissionPanel>();
                    UnityEngine.Texture2D texture = retObject as UnityEngine.Texture2D;
                    if (tpanel != null && texture != null)
                    {
                        UITexture headIcon = m_Offset.FindChild("bakimage").GetComponent<UITexture>();
                    
                        headIcon.mainTexture = texture;
                        base.m_dynaUsedTextures.Add(texture);
                        headIcon.width = 854;
                        headIcon.height = 496;
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                });
        }

        private void btnGetMissionHandler(GameObject go)
        {
            // Debounce: with m_initTime 10.0, a click at 10.3 is ignored and one at 10.5 passes.
            // m_initTime is updated only when a request is actually sent, so rejected clicks don't
            // restart the window.
            if (Time.time - m_initTime < m_waitTime)
                return;
            // While any new-year mission is accepted, the cycle task cannot be accepted; a prompt
            // is shown instead.
            if (MissionManager.Instance.GetNewYearMissions().Count > 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NewMission_CantDoThisTask), null);
                return;
            }
            m_initTime = Time.time;
            // The request carries no data. The button state is not changed here and only updates
            // on the next InitPanel.
            U2GS_RequestAcceptLoopTask msg = new U2GS_RequestAcceptLoopTask();
            Networker.Instance.SendMessage(msg);
        }

        protected  void OnEnable()
        {
            // Runs every time the panel is shown, so buttons, texts and reward slots reflect the
            // current mission state.
            InitPanel(); 
            isDisable = true;
        }
        private void ClearPanel()
        {
            m_txtKillMission.text = string.Empty;
            m_txtMissisonReward.text = string.Empty;
            m_txtSurplusCount.text = m_strCount;
        }
        public void InitPanel()
        {
            ClearPanel();
            // Fills the restored template with the remaining accepts, e.g. a count of 0 gives 2.
            m_txtSurplusCount.text = string.Format(m_txtSurplusCount.text,m_CountLen - MissionManager.Instance.CycleMissisonCount); 
            List<Mission> missionlist = MissionManager.Instance.GetAcceptedCirularMissions();
            // With no active scene only the texts are cleared; buttons, bar and reward slots keep
            // their previous state.
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                PelnoTra.LocalPlayer p = scene.GetLocalPlayer();
                int currentLoopProcess = p.props.GetBaseProp<int>(RolebaseAttribute.PriProp_LoopTaskProcess);
                // The accept button is hidden when the cycle is full, a cycle mission is already
                // accepted, or the limit is used up. Example: progress 3, none accepted, count 1
                // shows it.
                if (currentLoopProcess >= m_CycleMissionLen || missionlist.Count > 0 || MissionManager.Instance.CycleMissisonCount >= m_CountLen)
                {
                    m_btnReceivingTask.gameObject.SetActive(false);
                }
                else
                {
                    m_btnReceivingTask.gameObject.SetActive(true);
                    // When a cycle task can be accepted, no cycle task is running, so the cycle
                    // trace panel is closed and the epic mission trace is loaded in its place.
                    CycleTracePanel panel = SinglePanelMgr.Instance.TryGetCycleTracePanel();
                    if (panel != null)
                    {
                        panel.CloseTracePanel(null);
                    }
                    MissionManager.Instance.MissUI.LoadEpicMissionTrace();
                }
                if (missionlist.Count > 0)
                {
                    // Only the first accepted circular mission is shown. Its id is cached for
                    // btnDomissionHandler.
                    m_circularMission = missionlist[0];
                    m_MissionId = m_circularMission.GetMissionId();
                    SetKillMonsterProgress(m_circularMission);
                    m_GotoBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_GotoBtn.gameObject.SetActive(false);
                }
                // The claim button is shown only while progress is at or above the cycle length,
                // and hidden otherwise.
                if (currentLoopProcess >= m_CycleMissionLen)
                {
                    m_GetRewardBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_GetRewardBtn.gameObject.SetActive(false);
                }
                // Passes the raw step count, not a fraction; SetProgressPercent divides by the
                // cycle length itself.
                SetProgressPercent(currentLoopProcess);
                int localPlayerLevel = p.props.GetBaseProp<int>(RolebaseAttribute.Level);
                // Reward slots come from the daily task row for the player's level; with no row,
                // the slots keep their old contents.
                Dailytask dailytask = Dailytask.Get(localPlayerLevel);
                if (dailytask != null)
                {
                    // Bounded by both the slot count and the item list. Slots past the list length
                    // are not cleared and keep any earlier children.
                    for (int i = 0; i < m_rewardItem.childCount && i < dailytask.ShowItemList.Count; ++i)
                    {
                        Transform rewardGridParentTm = m_rewardItem.GetChild(i);
                        for (int j = 0; j < rewardGridParentTm.childCount; ++j)
                        {
                            // Destroy is deferred to the end of the frame, so childCount and
                            // GetChild(j) stay stable while this loop runs.
                            GameObject.Destroy(rewardGridParentTm.transform.GetChild(j).gameObject);
                        }
                        Item item = null;
                        GoodGrid itemGrid = null;
                        // Only ids below 30000 are looked up as items. Other ids, and ids with no
                        // Item row, leave the slot empty after its clearing.
                        bool validItem = dailytask.ShowItemList[i] < 30000;

                        if (validItem)
                        {
                            item = Item.Get(dailytask.ShowItemList[i]);
                        }
                        if (validItem && item != null)
                        {
                            itemGrid = GoodGrid.Create(item, 1);
                        }
                        if (itemGrid == null)
                            continue;
                        itemGrid.gameObject.name = dailytask.ShowItemList[i].ToString();
                        // Icon depth 10 over background depth 9 keeps the icon drawn above its
                        // frame.
                        UISprite icon = itemGrid.transform.Find("Icon").GetComponent<UISprite>();
                        icon.depth = 10;
                        UISprite bg = itemGrid.transform.Find("BG").GetComponent<UISprite>();
                        bg.depth = 9;
                        Transform itemGridTm = itemGrid.transform;
                        // Reparented first, then local position, rotation and scale are reset so
                        // the grid sits exactly on the slot. The layer is copied from the slot so
                        // the grid renders with it.
                        itemGridTm.parent = rewardGridParentTm;
                        itemGridTm.localPosition = Vector3.zero;
                        itemGridTm.localRotation = Quaternion.identity;
                        itemGridTm.localScale = Vector3.one;
                        itemGrid.gameObject.layer = rewardGridParentTm.gameObject.layer;
                    }
                }
            }
        }
        /// <summary>
        /// Sends the player toward the cached cycle mission. It checks in order: no new-year
        /// mission, an active scene, a player controller with a blackboard, and no auto-run already
        /// active for this mission.
        /// </summary>
        private void btnDomissionHandler(GameObject go)
        {
            if (MissionManager.Instance.GetNewYearMissions().Count > 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NewMission_CantDoThisTask), null);
                return;
            }
            if (m_circularMission != null)
            {
                PelnoTra.Scene scene = WorldState.activeScene;
                if (scene == null)
                    return;
                PelroTo.ActionCmdController controller = scene.GetLocalPlayerController();
                if (controller == null)
                    return;
                PelnoTra.PlayerBT.Blackboard blackboard = (controller as PelnoTra.PlayerController).blackboard;
                if (blackboard == null) return;
                if (blackboard.IsDuringAutoMiss(m_MissionId))
                    return;
                // On a map whose type is not 0, it only proceeds if the mission's target is an
                // instance or plane instance and progress is below full. For example, at 10/10
                // m_proPercent is 1 and the click does nothing.
                if (IsCopyOrPlaneMap())
                {
                    if (m_proPercent == 1 || !IsCurrentMissCopyOrPlaneMap())
                    {
                        return;
                    }
                }
                // First tries to submit the mission if its conditions are already met, then starts
                // acting on it.
                Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_MissionId);
                if (mission != null)
                {
                    CircularMission circularMission = mission as CircularMission;
                    circularMission.SubmitMissionIfCan();

                }
                // On instance maps the control pad's auto-attack is started. Elsewhere,
                // auto-attack, the current action, skills and combat are cleared before
                // ActOnClickTraceButton is asked to act on the mission.
                if (IsCopyOrPlaneMap())
                {
                    MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                    ControlPadPanel control = mainPanel == null ? null : mainPanel.m_controlSkill;
                    control.BeginAutoAttack();
                }
                else
                {
                    if (blackboard.autoAttack)
                    {
                        blackboard.Erase_AutoAttack();

                    }
                    blackboard.controller.StopAction();
                    blackboard.Write_BreakSkillFlag(true);
                    blackboard.EraseCombat();
                    MissionManager.Instance.ActOnClickTraceButton(m_MissionId);
                }
            }
        }
        private bool IsCopyOrPlaneMap()
        {
            // Any map type other than 0 counts as a copy or plane map. WorldState.activeScene must
            // be non-null here; the callers check it first.
            return Mapsetting.Get(WorldState.activeScene.mapId).type != 0;
        }
        private  bool IsCurrentMissCopyOrPlaneMap()
        {
            // Returns false when the mission is no longer accepted.
            Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_MissionId);
            if (mission != null)
            {
                return mission.GetMissTargetType() == EnumOfMissTargetType.PlanesInstance ||
                    mission.GetMissTargetType() == EnumOfMissTargetType.Instance;
            }
             
            return false;
        }
        private void btnGetMissisonRewardHanlder(GameObject go)
        {
            // Sends the claim request and closes the daily panel if it is open; this panel itself
            // is not updated here.
            U2GS_RequestGetLoopTaskReward msg = new U2GS_RequestGetLoopTaskReward();
            Networker.Instance.SendMessage(msg);
            Daily.DailyPanel panel = UIManager.Instance.FindUISceneByType<Daily.DailyPanel>();
            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }
        /// <summary>
        /// Builds texts like task_content + "(3/10)" from the target's current and aimed counts.
        /// Rewards with amount 0 are skipped: amounts [100, 0, 50] give "label0 : 100  label2 : 50
        /// ". With no TaskNew row, nothing changes.
        /// </summary>
        public void SetKillMonsterProgress(Mission mission)
        {
            TaskNew taskNew = Database.TaskNew.Get(mission.GetMissionId());
            if (taskNew != null)
            {
                string str = "(" + mission.MissTargetType.GetTargetCurrentCount() + "/" + mission.MissTargetType.GetTargetAimCount() + ")";
                m_txtKillMission.text = taskNew.task_content + str;

                string rewardStr = string.Empty;
                for (int i = 0; i < taskNew.m_lstRewardNum.Count; ++i)
                {
                    if (taskNew.m_lstRewardNum[i] != 0)
                    {
                        rewardStr += rewardNum[i] + " : " + taskNew.m_lstRewardNum[i].ToString() + "  ";
                    }
                }
                m_txtMissisonReward.text = rewardStr;

            }
        }
        /// <summary>
        /// percent is a step count. With length 10 and a full width of 300, a value of 4 gives
        /// label "4/10", width 120 and m_proPercent 0.4.
        /// </summary>
        public void SetProgressPercent(float percent)
        {
            m_txtProgress.text = percent + "/" + m_CycleMissionLen;
            // At zero progress the bar is hidden rather than drawn with no width. m_proPercent
            // is then set to 0.
            if (percent == 0)
            {
                m_ProgressBar.gameObject.SetActive(false);
                m_proPercent = 0;
            }
            else
            {
                m_ProgressBar.gameObject.SetActive(true);
                // The cast truncates toward zero; a width of 3.75 gives 3.
                m_ProgressBar.width = (int)(m_proBarOrgLength * (percent / m_CycleMissionLen));
                m_proPercent = percent/m_CycleMissionLen;
            }
        }
        public void SetContent(Mission cycleMisson)
        {

        }
        protected override void OnPreDestroy()
        {
            // Drops the mission reference so a destroyed panel holds no mission object.
            m_circularMission = null;
            isDisable = false;

        }
        void OnDisable()
        {
            isDisable = false;
        }
    }
}
