/*
 * Tracks the kill and gather targets of the current instance stage, shows them as rows, and
 * broadcasts an overall completion fraction. Server progress messages arrive through
 * ProcessChanged, which opens or reuses the single panel and assigns the process property. The
 * setter emits the fraction, then marks scene mission objects as usable or not when a stage has
 * just started or is finished, then rebuilds the rows. Rebuilding reuses grid children by index
 * and starts a coroutine that waits for the main panel's layout and places this panel above a
 * skill button. m_process is the state that every query and refresh reads.
 */
using UnityEngine;
using System;
using Database;
using PelnoTra;
using Network.Messages;
using System.Collections;
using System.Collections.Generic;
using Common;
using Locale;
using Game;
using Daily;

/// <summary>
/// 副本杀怪进度面板
/// </summary>
public class CopyProcessPanel : UIScene
{
    /// <summary>
    /// 目标类型
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// 怪物
        /// </summary>
        Monster = 1,
        /// <summary>
        /// 任务物
        /// </summary>
        MissionObj = 2,
    }

    /// <summary>
    /// Loaded once, on the first refresh that has schedule rows, and cached in m_itemPrefab for
    /// later refreshes.
    /// </summary>
    private const string KItemPrefab = "UI/Panel/Copy/ProcessItem";

    /// <summary>
    /// 当前进度
    /// </summary>
    private GS2U_CopyMapProcess m_process = null;
    /// <summary>
    /// 子项预设体
    /// </summary>
    private GameObject m_itemPrefab = null;
    /// <summary>
    /// 宽度
    /// </summary>
    private int m_width = 0;
    /// <summary>
    /// 高度
    /// </summary>
    private int m_cellHeight = 0;
    /// <summary>
    /// 行数
    /// </summary>
    private int m_row = 0;
    /// <summary>
    /// 是否正在重设面板位置
    /// </summary>
    private bool m_isInReposition = false;
    /// <summary>
    /// The setter sets this to false when the active map has no Copy data. While no scene is active
    /// it keeps its last value. When false, the setter skips the row rebuild and UpdateProcess
    /// skips repositioning.
    /// </summary>
    private bool m_displayProcess = true;

    /// <summary>
    /// 初始化类型
    /// </summary>
    public CopyProcessPanel()
        : base()
    { }

	/// <summary>
    /// 打开面板
    /// </summary>
    /// <returns>面板脚本</returns>
    static public CopyProcessPanel Open()
    {
        // At most one panel of this type is expected. An existing one is reused instead of opening
        // a second.
        CopyProcessPanel script = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
        if (script == null)
        {
            script = Singleton<UIManager>.Instance.OpenScene<CopyProcessPanel>
                ("UI/Panel/Copy/CopyProcessPanel", false, true, true);
        }
        else
        {
            script.gameObject.SetActive(true);
        }
        // Whichever path was taken, the panel always ends visible here; callers get the script of
        // a shown panel.
        script.gameObject.SetActive(true);
        return script;
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    static public void Close()
    {
        CopyProcessPanel script = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
        if (script != null)
        {
            Singleton<UIManager>.Instance.CloseScene(script);
        }
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    /// <param name="msg">更新协议</param>
    static public void ProcessChanged(GS2U_CopyMapProcess msg)
    {
        // Any progress message opens the panel if it is closed. The assignment then runs all of
        // the setter's side effects.
        CopyProcessPanel script = Open();
        script.process = msg;
    }

    /// <summary>
    /// 获取当前副本进度数据
    /// </summary>
    /// <returns>进度数据实例</returns>
    static public GS2U_CopyMapProcess GetProcess()
    {
        CopyProcessPanel script = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
        if (script != null)
        {
            // Returns null when the panel is not open, even if progress was received earlier,
            // because the data lives only on the panel instance.
            return script.process;
        }
        return null;
    }

    public GS2U_CopyMapProcess process
    {
        get
        {
            return m_process;
        }

        set
        {
            m_process = value;

            // The totals add up every row of the current stage, so a stage with several targets
            // counts as one pooled fraction.
            if (null != m_process && null != m_process.m_scheduleList)
            {
                int curNum = 0;
                int goalNum = 0;
                for (int i = 0; i < m_process.m_scheduleList.Count; i++)
                {
                    curNum += m_process.m_scheduleList[i].m_curNumber;
                    goalNum += m_process.m_scheduleList[i].m_allNumber;
                }
                // The finished stages give whole shares and the current stage adds a partial
                // share. For example, with allSchedule 4, curSchedule 2 and rows totalling 3 of 6,
                // the result is 1/4 + 1/4 * 0.5 = 0.375.
                Game.Sig.Copy.emit_ProcessChanged((float)(m_process.m_curSchedule - 1) / m_process.m_allSchedule
                    + 1.0f / m_process.m_allSchedule * ((float)curNum / goalNum));
            }
            else if (null != m_process && null ==  m_process.m_scheduleList)
            {
                // 表示最后怪物已杀 进度达到100%
                if (m_process.m_curSchedule > m_process.m_allSchedule)
                {
                    // With no rows, nothing is emitted unless curSchedule has passed allSchedule,
                    // so listeners keep their previous value.
                    Game.Sig.Copy.emit_ProcessChanged((float)1);
                }
            }
            else
            {
                // A null process resets listeners to zero progress.
                Game.Sig.Copy.emit_ProcessChanged((float)0);
            }

            // Runs only at stage edges: when no row has progress yet, or when every row has
            // reached its goal. Both checks return false for a null list, so a final message
            // without rows never reaches this block.
            if (null != m_process && (true == IsSubScheduleIni(m_process.m_scheduleList) || true == IsSubScheduleComplete(m_process.m_scheduleList)))
            {
                Game.SigDef.EnterScene enterSceneCall = null;
                // The mapid argument is not used; the map is always read from the active scene.
                enterSceneCall = delegate(int mapid)
                    {
                        int mapId = WorldState.activeScene.mapId;
                        List<KeyValuePair<int, int>> copyConditionList = Database.Mapsetting.Get(mapId).m_lstCopySubCondition;
                        
                        // curSchedule counts from 1, so stage 1 maps to index 0 of the map's
                        // sub-condition list. Out-of-range stages are skipped.
                        if (m_process.m_curSchedule - 1 >=0 && m_process.m_curSchedule - 1 < copyConditionList.Count)
                        {
                            KeyValuePair<int, int> copyCondition = copyConditionList[m_process.m_curSchedule - 1];
                            int subScheduleId = copyCondition.Key;

                            Database.CopymapScheduleSettle copySubSettle = Database.CopymapScheduleSettle.Get(subScheduleId);
                            if (copySubSettle != null)
                            {
                                CopyProcessPanel copyProcessScript = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
                                for (int i = 0; i < copySubSettle.m_lstCopyScheduleCollection.Count; ++i)
                                {
                                    // Each collection key is treated as a mission object id. Its
                                    // scene objects become usable only if the current rows include
                                    // it as a gather target.
                                    copyProcessScript.SetExistingMissObj(copySubSettle.m_lstCopyScheduleCollection[i].Key);
                                }
                            }
                        }
				        // Removing the handler here makes a deferred call run only once. When the
				        // handler was called directly it was never added, and the removal does
				        // nothing.
				        Game.Sig.scene.slot_EnterScene -= enterSceneCall;
                        return;
                    };
		        // Without an active scene there are no entities to update yet, so the work waits
		        // for the next EnterScene.
		        if (WorldState.activeScene == null) {
			        Game.Sig.scene.slot_EnterScene += enterSceneCall;
		        } else {
			        enterSceneCall(0);
		        }
            }

            // 更新进度
            if (WorldState.activeScene != null)
            {
                Database.Copy.CopyData data = Database.Copy.GetCopy(WorldState.activeScene.mapId);
                // Only maps that have Copy data show the progress rows.
                m_displayProcess = data != null;
            }
            if (m_displayProcess)
            {
                UpdateProcess();
            }
        }
    }

    void Awake()
    {
        UpdateProcess();
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    private void UpdateProcess()
    {
        
        // Without this child the grid and row count are left untouched, but repositioning can
        // still start.
        Transform grid = transform.FindChild("Anchor/Grid");
        if (grid != null)
        {
            // 隐藏全部子项
            m_row = 0;
            // Every row is hidden first, so rows left over from a longer earlier list stay hidden.
            // m_row is rebuilt to count only the visible rows.
            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }

            if (null != m_process && null != m_process.m_scheduleList)
            {
                // 以列表方式创建每项进度
                if (m_itemPrefab == null)
                {
                    m_itemPrefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(KItemPrefab);
                }

                for (int i = 0; i < m_process.m_scheduleList.Count; i++)
                {
                    GameObject item = null;
                    // Existing children are reused by position and new ones are added only past
                    // the current child count, so the grid never shrinks.
                    if (i < grid.childCount)
                    {
                        // 使用现有子项
                        item = grid.GetChild(i).gameObject;
                    }
                    else
                    {
                        // 添加新子项
                        item = NGUITools.AddChild(grid.gameObject, m_itemPrefab);
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                    }

                    // 激活子项并刷新内容
                    item.SetActive(true);
                    // Naming rows by index keeps the grid's name-based ordering in list order.
                    item.name = i.ToString();
                    SetupProcessItem(item.transform, m_process.m_scheduleList[i]);
                    m_row++;
                }
            }

            // The cell size is cached for UpdatePosition, which sizes the panel from m_row times
            // the cell height.
            UIGrid gridScript = grid.GetComponent<UIGrid>();
            if (gridScript)
            {
                m_width = (int)gridScript.cellWidth;
                m_cellHeight = (int)gridScript.cellHeight;
                gridScript.repositionNow = true;
            }
        }

        // The flag stops a second coroutine from starting while one is still waiting. It stays set
        // until that coroutine reaches its end.
        if (m_displayProcess && !m_isInReposition)
        {
            // 位置调整
            m_isInReposition = true;
            Root.coro.StartCoroutine(UpdatePosition());
        }
    }

    /// <summary>
    /// 初始化子项
    /// </summary>
    /// <param name="item">子项</param>
    /// <param name="proc">进度信息</param>
    private void SetupProcessItem(Transform item, CopyObj proc)
    {
        if (item != null && proc != null)
        {
            // 完成度
            UILabel label = item.FindChild("Process").GetComponent<UILabel>();
            if (label != null)
            {
                // The current count is clamped to the goal, so 7 of 5 shows as "5/5".
                label.text = (proc.m_curNumber <= proc.m_allNumber ? proc.m_curNumber : proc.m_allNumber) + "/" + proc.m_allNumber;
            }

            // 对象
            label = item.FindChild("Target").GetComponent<UILabel>();
            if (label != null)
            {
                if (proc.m_targetType == (byte)EntityType.Monster)
                {
                    // 怪物
                    Database.Monster monster = Database.Monster.Get((int)proc.m_targetID);
                    label.text =  TextManager.GetText_S(TextDef.KUI_COPY_KILL_MONSTER_TARGEET) + (monster != null ? monster.ShowName : "Error");
                }
                else if (proc.m_targetType == (byte)EntityType.MissionObj)
                {
                    // 任务物
                    Database.Object obj = Database.Object.Get((int)proc.m_targetID);
                    label.text =  TextManager.GetText_S(TextDef.KUI_COPY_GATHER_TARGEET) + (obj != null ? obj.name : "Error");
                }
                else
                {
                    // An unknown type leaves the label's previous text in place and only logs.
                    ULogFile.sharedInstance.LogError("Invalid process, target type undefined." + proc.m_targetType);
                }
            }
        }
    }

    /// <summary>
    /// 更新面板位置
    /// </summary>
    /// <returns>协程</returns>
    private IEnumerator UpdatePosition()
    {
        YieldInstruction wait = new WaitForSeconds(0.1f);
        MainPanel mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
        // Polls every 0.1 seconds until the main panel exists, then until its activity panel
        // exists.
        while (mp == null)
        {
            yield return wait;
            mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
        }
        ActivityPanel panel = mp.activityPanel;
        while (panel == null)
        {
            yield return wait;
            panel = mp.activityPanel;
        }

        UIAnchor anchor = null;
        Transform parent = panel.transform.parent;
        // Walks up from the activity panel's parent to the nearest UIAnchor.
        while (parent != null)
        {
            anchor = parent.GetComponent<UIAnchor>();
            if (anchor != null)
            {
                break;
            }
            parent = parent.parent;
        }
        // Waits until that anchor is disabled before reading any positions.
        while (anchor != null && anchor.enabled)
        {
            yield return wait;
        }

        GameObject go = mp.transform.FindChild("Right/Skill_6/Button").gameObject;
        if (go != null)
        {
            float scale = UIRoot.GetPixelSizeAdjustment(this.gameObject);
            Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
            float heightPerCell = m_cellHeight / scale;
            // The panel is raised by its row count less half a cell. For example, with cellHeight
            // 40, scale 1 and 3 rows, the screen y grows by 40 * 2.5 = 100.
            pos.y += heightPerCell * (m_row - 0.5f);
            Transform btnBG = go.transform.FindChild("Bg");
            UISprite spr = btnBG == null ? null : btnBG.GetComponent<UISprite>();
            if (spr != null)
            {
                // This shifts left by half the grid width and back right by the button
                // background's width. It then lifts by half that background's height.
                pos.x -= m_width * (0.5f) - spr.width;
                pos.y += spr.height / scale * (0.5f);

                // When the button is hidden, the panel drops by one background height to take its
                // place.
                if (go.activeSelf == false)
                {
                    pos.y -= spr.height / scale;
                }
            }
            transform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
        }
        // Cleared only here, so a later refresh can reposition again.
        m_isInReposition = false;
    }

    /// <summary>
    /// Returns true when no row has progress. An empty list also gives true, and null gives false.
    /// </summary>
    static public bool IsSubScheduleIni(List<CopyObj> copyObj)
    {
        if (null == copyObj)
        {
            return false;
        }
        for (int i = 0; i < copyObj.Count; ++i)
        {
            if (0 != copyObj[i].m_curNumber)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true when every row's current count has reached its goal. An empty list also gives
    /// true, and null gives false.
    /// </summary>
    static public bool IsSubScheduleComplete(List<CopyObj> copyObj)
    {
        if (null == copyObj)
        {
            return false;
        }
        for (int i = 0; i < copyObj.Count; ++i)
        {
            if (copyObj[i].m_allNumber > copyObj[i].m_curNumber)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns every mission object in the active scene whose id matches. The list can be empty.
    /// Returns null when no scene is active.
    /// </summary>
    static public List<MissionObject> GetMissionObjectInActiveScene(int missionObjId)
    {
        Scene scene = WorldState.activeScene;
        if (null != scene)
        {
            List<MissionObject> objList = scene.entities.FindAll<MissionObject>();
            if( objList != null )
            {
                return objList.FindAll(t => t.id == missionObjId);
            }
        }
        return null;
    }

    /// <summary>
    /// Sets usability on all scene instances of one mission object id from the current process.
    /// </summary>
    public void SetExistingMissObj(int missObjId)
    {
        List<MissionObject> missObjList = GetMissionObjectInActiveScene(missObjId);
        if (null != missObjList)
        {
            for (int i = 0; i < missObjList.Count; ++i)
            {
                // The result does not depend on i, so all instances with this id get the same
                // state.
                if (true == IsCopyUseObject(missObjId))
                {
                    missObjList[i].SetCanUse();
                }
                else
                {
                    missObjList[i].SetCanNotUse();
                }
            }
        }
    }

    /// <summary>
    /// True only when a row of the current process targets a mission object with this id.
    /// </summary>
    public bool IsCopyUseObject(int objId)
    {
        if (null != m_process && null != m_process.m_scheduleList)
        {
            for (int i = 0; i < m_process.m_scheduleList.Count; ++i)
            {
                CopyObj proc = m_process.m_scheduleList[i];
                if (proc.m_targetType == (int)EntityType.MissionObj && proc.m_targetID == objId)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
