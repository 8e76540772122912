/*
 * Queues UI presentation steps (NPC dialog panels, task and chapter completion effects, level-up
 * effects, force-change panels) and plays them one per due time. Callers append ShowEffectNeedInfo
 * entries, and Update is driven with the current time. Once the due time has passed, Update takes
 * the head entry and sets the next due time from that entry's wait. ShowEffect then removes the
 * head and dispatches on its type. The ids of spawned effects are kept until the loading-panel
 * signal runs StopPlayEffect, and QuitGame empties the queue and blocks appends until Init.
 */
using System;
using System.Collections.Generic;
using PelroTo.VFX;
using UnityEngine;

/// <summary>
/// One queued step; each ShowType case reads only some of these fields.
/// </summary>
public class ShowEffectNeedInfo
{
    public ShowType type;
    public Goods.EquipInfo equipInfo;
    public NewMission.ShowOneModel m_model;
    public Vector3 m_pos;
    public PelnoTra.Character character;
    public RolebaseAttribute bute;
    public ulong value;
    /// <summary>
    /// Gap after this entry is shown before the next entry may start, e.g. shown at time 10 with
    /// 0.5 means the next one waits until after 10.5.
    /// </summary>
    public float m_waitTime = 0.5f;
    public Action onBegin;
    public Action onEnd;
}

public class ShowEffectUIController
{
    private static ShowEffectUIController _instance;

    private LinkedList<ShowEffectNeedInfo> m_showTypeList = new LinkedList<ShowEffectNeedInfo>();
	private List<uint> m_lstEffectIds = new List<uint>();

    /// <summary>
    /// Time that must be passed before the next entry is taken; it starts at zero, so the first
    /// entry shows on the first Update with a positive time.
    /// </summary>
    private float m_initTime;
    private float m_waitTime = 0.5f;
    private ShowEffectNeedInfo m_ShowEffectNeedInfo;
    /// <summary>
    /// Set when Update takes the head entry and cleared at the end of ShowEffect.
    /// </summary>
    private bool m_ShowNextEffectTime = false;
    private bool isQuitGame = false;

    public static ShowEffectUIController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShowEffectUIController();
            }
            return _instance;
        }
    }

    private ShowEffectUIController()
    {
        // Opening the loading panel removes every effect started here.
        Game.Sig.scene.slot_OpenLoadingPanel += new Game.SigDef.OpenLoadingPanel(StopPlayEffect);
    }

    public void AddShowType(ShowEffectNeedInfo type)
    {
        if (isQuitGame)
        {
            return;
        }
        m_showTypeList.AddLast(type);
    }

    /// <summary>
    /// Puts the entry at the head so the next due Update shows it first; unlike AddShowType this
    /// does not check the quit flag.
    /// </summary>
    public void AddShowFisrt(ShowEffectNeedInfo type)
    {
        m_showTypeList.AddFirst(type);
    }

    /// <summary>
    /// Returns the live queue, so changes made by the caller change what is shown.
    /// </summary>
    public LinkedList<ShowEffectNeedInfo> GetShowEffectList()
    {
        return m_showTypeList;
    }

    public void QuitGame()
    {
        m_showTypeList.Clear();
        m_ShowEffectNeedInfo = null;
        isQuitGame = true;
    }

    public void Init()
    {
        isQuitGame = false;
        m_ShowNextEffectTime = false;
    }

    public void ShowEffect()
    {
        ShowEffectNeedInfo item = m_ShowEffectNeedInfo;

        // Null after QuitGame, and before the first Update has taken an entry.
        if (m_ShowEffectNeedInfo == null || isQuitGame)
        {
            return;
        }

        // Relies on Update having just taken the head, so the removed node is this entry.
        m_showTypeList.RemoveFirst();

        switch (m_ShowEffectNeedInfo.type)
        {
            case ShowType.NPCDialogBoxPanel:

                NewMission.NpcShowOnePanel nsop = Singleton<SinglePanelMgr>.Instance.GetShowOnePanel();
                
                bool isOriginalCreate = false;

                if (nsop == null)
                {
                    nsop = Singleton<SinglePanelMgr>.Instance.NPCShowOnePanel;
                    isOriginalCreate = true;
                }

                nsop.Model = item.m_model;
                nsop.m_onBegin = item.onBegin;
                nsop.m_onEnd = item.onEnd;

                // The callbacks now belong to the panel, and clearing them here drops the entry's
                // reference to them.
                item.onBegin = null;
                item.onEnd = null;

                // Only a panel returned by GetShowOnePanel is enabled here.
                if (isOriginalCreate == false)
                {
                    nsop.Enable();
                }

                break;
            case ShowType.TaskCompleted:
                uint fintskVFX = Singleton<PelroTo.VFXManager>.Instance.PlayAt("eternal/g_4", item.m_pos, 0, null, 1f, true, true);
				m_lstEffectIds.Add(fintskVFX);
				EventSound.play(EventSound.TEvent.MissionFinish);
                break;
            case ShowType.LevelUp:
                uint LevelUpVFX;
                VFXHelper.PlayEntitySlotVFX(item.character, "eternal/ef_levelup", PelroTo.SlotTool.Slot.Origin, out LevelUpVFX, true, null, 1f, 1f, false, PelroTo.ModelLODLevel.None);
				m_lstEffectIds.Add(LevelUpVFX);
				break;
            case ShowType.ChapterCompleted:
				EventSound.play(EventSound.TEvent.PhaseFinish);
                uint chaptCompleteVFX = Singleton<PelroTo.VFXManager>.Instance.PlayAt("eternal/g_8", new Vector3(0, 0, 0), PelroTo.LayerUtils.UITop, null, 1f, true, true);
				m_lstEffectIds.Add(chaptCompleteVFX);
                break;
            case ShowType.ForceChange:
                ForceChangePanel fcp = Singleton<Common.UIManager>.Instance.FindUISceneByType<ForceChangePanel>();
                if (fcp != null)
                {
                    fcp.PlayForceChange(item.character, item.bute, item.value);
                }
                break;
        }
        m_ShowNextEffectTime = false;
    }

    public void Update(float time)
    {
        if (m_showTypeList.Count > 0 && m_initTime < time)
        {
            if (!m_ShowNextEffectTime)
            {
                // Each call that gets past the time check shows exactly one entry, because
                // ShowEffect clears the flag again.
                m_ShowNextEffectTime = true;
                m_ShowEffectNeedInfo = m_showTypeList.First.Value;
                m_waitTime = m_ShowEffectNeedInfo.m_waitTime;    
                m_initTime = time + this.m_waitTime;
            }

            ShowEffect();
        }
    }

	private void StopPlayEffect()
	{
		// Ids are only removed here, so they build up across effects until a loading panel opens.
		for(int i = 0; i < m_lstEffectIds.Count; ++i)
		{
			Singleton<PelroTo.VFXManager>.Instance.Remove(m_lstEffectIds[i]);
		}
		
		m_lstEffectIds.Clear();
	}
}
