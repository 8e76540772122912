/*
 * Drives the head-up display entries for scene entities. A dictionary keyed by entity code holds
 * one EntryGens per entity, and each tick, routed from HUDTicker into OnUpdate, runs HUDUpdate
 * over every entry to position it, play its queued combat messages, age it, and free or destroy
 * it. Entries are recycled: CheckRole rekeys an entry flagged isFree to the new code and calls
 * AddGens only when no free entry exists. Game signals subscribed in Start refresh marks, titles,
 * colours and PK state through the HUDTextMonoBehaviour singleton, while static helpers turn
 * attack results into CombatMsg batches queued on the target's entry. Static scratch fields such
 * as tempMainScene, retCode and tempEntryGens must be set before the cached dictionary callbacks
 * that read them run.
 */
using System;
using System.Collections.Generic;
using Game;
using PelnoTra;
using HUD;
using NewMission;
using UnityEngine;
using Network.Messages;
using Common.CommonHelper;
using PelroTo;
using static Common.CommonHelper.ContainerUtils;

public class HUDPlayer : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake together with Instance below, so both point at the most recently awakened
    /// HUDPlayer; neither is cleared in this class.
    /// </summary>
    public static HUDPlayer instance = null;
    void Awake()
    {
        instance = this;

        // OnUpdate is hooked into the ticker only when a HUDTicker instance already exists at
        // Awake time; without one, no entry is ever updated or aged.
        _HUDTicker = HUDTicker.instance;
        if (_HUDTicker != null)
        {
            _HUDTicker.tickingFunc = OnUpdate;
        }
        // Builds the cached delegates that OnUpdate, GetFreeFromPool, OnSceneChanged, OnChangeMap
        // and the refresh helpers pass to the dictionary; they must exist before any of those run,
        // or the dictionary receives null callbacks.
        DictForEachFunc();

        // The panel is required: AddGens builds every EntryGens on it, and Start skips all signal
        // subscriptions when it is missing.
        m_uiPanel = gameObject.GetComponent<UIPanel>();
        m_uiPanel.depth = -2;

        // UIPanel.Sort runs at most once per timer period (msr_sortInterval, 1); OnUpdate sorts
        // only when this timer reports over time and a sort has been requested.
        m_sortPanelTimer = new Common.CommonHelper.Clocks(msr_sortInterval, false);
        m_sortPanelTimer.SetAlarm();

        Instance = this;

        // SubPanel and Anchor are looked up by child name, and the combat-message data is created
        // only when SubPanel exists.
        EntryGens.subPanel = UIHelps.GetComponentInChild<UIPanel>(transform, "SubPanel");
        anchor = cachedTransform.FindChild("Anchor");
        if (EntryGens.subPanel != null)
        {
            EntryGens.CreateBaseCombatMsg(30, false);
        }

        // Caches the icon path of the item behind the MagicCrystal wealth type in the static
        // ms_darkLaneResShow; when the record is missing, the field keeps its previous value,
        // which starts out empty.
        Database.Item rd = Database.Item.Get(ItemSet.GetWealthyItemId(WealthType.MagicCrystal));
        if (rd != null)
        {
            ms_darkLaneResShow = rd.iconPath.ToString();
        }
    }

    /// <summary>
    /// Caches the transform on first access, so later reads skip the component lookup.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (m_cacheTran == null)
            {
                m_cacheTran = transform;
            }
            return m_cacheTran;
        }
    }

    /// <summary>
    /// Subscribes every signal handler, but returns before subscribing any when Awake found no
    /// UIPanel; this component then reacts to no game events. Each += here has a matching -= in
    /// OnDestroy, so any new subscription must be added to both.
    /// </summary>
    void Start()
    {
        if (m_uiPanel == null)
        {
            return;
        }

        Sig.scene.slot_ChangeMap += OnChangeMap;
        Sig.scene.slot_EnterScene += OnSceneChanged;
        Sig.player.slot_PlayerTargetChanged += OnPlayerTargetChanged;
        Sig.player.slot_PlayerEntityInited += OnPlayerEntityInited;
        Sig.monster.slot_MonsterEntityInited += OnMonsterEntityInited;

        Sig.Team.slot_TeamMemberChanged += OnTeamMemberChanged;

        Sig.buff.slot_GetPKProtectBuff += OnGetPKProtectBuff;
        Sig.buff.slot_EndPKProtectBuff += OnEndPKProtectBuff;

        Sig.mission.slot_AddNewAcceptTask += OnAddNewAcceptTask;
        Sig.mission.slot_AddNewCompleteTask += OnAddNewCompleteTask;
        Sig.mission.slot_SyncTaskWithServer += OnSyncTaskWithServer;
        Sig.mission.slot_MissionCompleted += OnMissionCompleted;
        Sig.mission.slot_NewTaskAccepted += OnNewTaskAccepted;

        Sig.scene.slot_RoleDead += OnRoleDead;
        Sig.player.slot_PlayerRevived += OnPlayerRevived;
        Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
        Sig.property.slot_AttributeChange_str += OnAttributeChangeStr;

        Sig.skill.slot_ExchangeSkill += OnExchangeSkill;

        Sig.GameData.slot_LPersistentData_Cleared += OnLPersistentData_Cleared;
    }
    private const float msr_sortInterval = 1f;
    private HUDTicker _HUDTicker = null;
    public UIPanel m_uiPanel = null;
    private Transform m_cacheTran;
    public Transform anchor;
    /// <summary>
    /// Owns every HUD entry, keyed by entity code. Entries flagged isFree stay in it, so CheckRole
    /// can rekey and reuse them.
    /// </summary>
    public DictionaryOptimised_NormalType<ulong, EntryGens> m_entryGenDict = new DictionaryOptimised_NormalType<ulong, EntryGens>();
    public Entity m_lastTargetEntity = null; //上一目标
    public Entity m_myEntity = null;         //自己
    /// <summary>
    /// Per-entry result of HUDUpdate, reset at the start of each call.
    /// </summary>
    private bool m_toRemoveEntryGens = false;
    /// <summary>
    /// Snapshot of WorldState.activeScene taken once per OnUpdate, so every HUDUpdate call in that
    /// pass sees the same scene.
    /// </summary>
    private PelnoTra.Scene _HUDUpdate_scene = null;
    /// <summary>
    /// Runs once per ticker tick. It first snapshots the scene, camera info and frame delta into
    /// fields that HUDUpdate reads. It then hands HUDUpdate to the dictionary's predicate Remove,
    /// so entries that HUDUpdate reports as destroyed are dropped in the same pass.
    /// </summary>
    public void OnUpdate()
    {
        if (m_entryGenDict == null)
        {
            return;
        }

        // delta time
        _HUDUpdate_scene = WorldState.activeScene;
        _cameraInfo = HUDTextMonoBehaviour.cameraInfo;
        _deltaTime = Time.deltaTime;

        m_entryGenDict.Remove(_HUDUpdate);


        // HUDUpdate only ORs sort requests into _toSortPanel; the actual sort happens here at most
        // once per period, and the alarm is re-armed whether or not a sort ran.
        if(m_sortPanelTimer != null && m_sortPanelTimer.OverTime())
        {
            if(_toSortPanel)
            {
                _toSortPanel = false;
                UIPanel.Sort();
            }
            m_sortPanelTimer.SetAlarm();
        }

        // The counter drops after the entry pass. A value of 3 set by AddLocalPlayer therefore
        // forces MarkUIChanged on every entry for the next three ticks: 3, then 2, then 1. On the
        // fourth tick the counter is 0 and nothing is forced.
        if (_forceMarkUIChangedCounter > 0)
        {
            _forceMarkUIChangedCounter -= 1;
        }
    }

    /// <summary>
    /// Removing a handler that Start never added, as happens when the panel was missing, leaves the
    /// delegate unchanged. Clear then empties the dictionary and stops the ticker.
    /// </summary>
    void OnDestroy()
    {
        Sig.scene.slot_ChangeMap -= OnChangeMap;
        Sig.scene.slot_EnterScene -= OnSceneChanged;

        Sig.player.slot_PlayerTargetChanged -= OnPlayerTargetChanged;
        Sig.player.slot_PlayerEntityInited -= OnPlayerEntityInited;
        Sig.monster.slot_MonsterEntityInited -= OnMonsterEntityInited;

        Sig.Team.slot_TeamMemberChanged -= OnTeamMemberChanged;

        Sig.buff.slot_GetPKProtectBuff -= OnGetPKProtectBuff;
        Sig.buff.slot_EndPKProtectBuff -= OnEndPKProtectBuff;

        Sig.mission.slot_AddNewAcceptTask -= OnAddNewAcceptTask;
        Sig.mission.slot_AddNewCompleteTask -= OnAddNewCompleteTask;
        Sig.mission.slot_SyncTaskWithServer -= OnSyncTaskWithServer;
        Sig.mission.slot_MissionCompleted -= OnMissionCompleted;
        Sig.mission.slot_NewTaskAccepted -= OnNewTaskAccepted;

        Sig.scene.slot_RoleDead -= OnRoleDead;
        Sig.player.slot_PlayerRevived -= OnPlayerRevived;
        Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Sig.property.slot_AttributeChange_str -= OnAttributeChangeStr;

        Sig.skill.slot_ExchangeSkill -= OnExchangeSkill;

        Sig.GameData.slot_LPersistentData_Cleared -= OnLPersistentData_Cleared;

        Clear();
    }

    /// <summary>
    /// Moves the entry stored under oldCode to newCode, so a pooled entry can serve another entity.
    /// Equal codes return early, because the remove-then-add sequence would otherwise run on a
    /// single key. After the move, RefreshTargetBar sets the new entity's head text and health with
    /// ForceToHide.
    /// </summary>
    public void ReplaceKey(ulong oldCode, ulong newCode)
    {
        if (oldCode == newCode)
        {
            return;
        }

        if (m_entryGenDict != null)
        {
            // 先保存原信息
            EntryGens oldData = null;
            // The lookup has to come before Remove, or the entry object is lost.
            m_entryGenDict.TryGetValue(oldCode, out oldData);

            // 删除原信息
            m_entryGenDict.Remove(oldCode);

            m_entryGenDict.Add(newCode, oldData);

            RefreshTargetBar(newCode);
        }
    }

    /// <summary>
    /// Finds the position of the code through the shared equality callback; returns -1 when the
    /// dictionary is missing.
    /// </summary>
    public int GetKeyIndex(uint code)
    {
        if (m_entryGenDict != null)
        {
            return m_entryGenDict.GetKeyIndex(m_entryGenDictForEachFunc_getKeyIndex, code);
        }
        return -1;
    }

    /// <summary>
    /// The uint code widens to the ulong key. The entry is dropped from the dictionary without
    /// RealDestroy being called on it.
    /// </summary>
    public void Remove(uint code)
    {
        if (m_entryGenDict != null)
        {
            // 删除
            m_entryGenDict.Remove(code);
        }
    }

    public void RemoveAt(int index)
    {
        if (m_entryGenDict != null)
        {
            // 删除
            m_entryGenDict.RemoveAt(index);
        }
    }

    /// <summary>
    /// Destroys the entry at the given position and then removes that position; the removal happens
    /// even when no entry was found there.
    /// </summary>
    public void RealDestroyAt(int index)
    {
        EntryGens gen = null;
        if (m_entryGenDict != null && m_entryGenDict.TryGetElement(index, ref gen))
        {
            if (gen != null)
            {
                gen.RealDestroy();
            }
        }
        this.RemoveAt(index);
    }

    /// <summary>
    /// Empties the dictionary without calling RealDestroy on each entry, then releases shared label
    /// and combat-message data (argument -1) and stops the ticker, after which OnUpdate stops being
    /// driven.
    /// </summary>
    public void Clear()
    {
        if (m_entryGenDict != null)
        {
            m_entryGenDict.Clear();
        }

        SimpleHUDLabel.ReleaseDatas();
        EntryGens.ReleaseDatas(-1);

        if (_HUDTicker != null)
        {
            _HUDTicker.StopTicker();
        }
    }

    /// <summary>
    /// Returns an entry for code, preferring reuse. GetFreeFromPool finds a key whose entry is
    /// flagged isFree, ReplaceKey moves that entry to code, and the entry is marked in use with
    /// tempCode set. Example: with entries {7: free, 9: busy}, CheckRole(12) moves the entry from
    /// key 7 to key 12 and returns it. Without a free entry, AddGens creates one, which can be null
    /// when there is no panel.
    /// </summary>
    public EntryGens CheckRole(ulong code)
    {
        EntryGens data = null;
        ulong? freeCode = GetFreeFromPool();

        if (m_entryGenDict == null)
        {
            m_entryGenDict = new DictionaryOptimised_NormalType<ulong, EntryGens>();
        }

        if (freeCode != null)
        {
            ReplaceKey(freeCode.Value, code);
            m_entryGenDict.TryGetValue(code, out data);
        }

        if (data != null)
        {
            // 针对一瞬间切的场景 减少UI消耗 提高效率
            data.isFree = false;
            data.tempCode = code;
        }
        else
        {
            data = AddGens(code);
        }

        return data;
    }

    /// <summary>
    /// 增加HUDInfo的同时，也增加EntryGens
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public EntryGens AddGens(ulong code)
    {
        // The display name comes from the Character with this code in the world state, and the new
        // entry is then registered under code.
        string name = HUDHelper.GetNameFromEntity(HUDHelper.GetEntityFromWorldState<Character>(code));

        if (m_uiPanel != null)
        {
            EntryGens eg = new EntryGens(m_uiPanel, name);
            eg.Create(code);

            if (m_entryGenDict != null)
            {
                m_entryGenDict.Add(code, eg);
            }

            return eg;
        }
        return null;
    }

    #region DictForEach
    private System.Action<ulong, EntryGens> m_entryGenDictForEachFunc_reFreshMonsterQuestMark = null;
    private System.Action<ulong, EntryGens> m_entryGenDictForEachFunc_recursivelyAddMarkedPlayer = null;
    private Func<ulong, EntryGens, bool> _HUDUpdate = null;
    static ulong? retCode = null;
    private static Func<ulong, EntryGens, bool> m_entryGenDictForEachFunc_getFreeFromPool = null;
    private static Func<ulong, ulong, bool> m_entryGenDictForEachFunc_getKeyIndex = null;
    private static Func<ulong, EntryGens, bool> m_entryGenDictForEachFunc_onSceneChanged = null;
    private Func<ulong, EntryGens, bool> func_freeGen = null;
    #endregion
    /// <summary>
    /// Clears the static retCode and lets the cached callback write the code of a free entry into
    /// it. Null means no entry is flagged isFree or the dictionary is missing.
    /// </summary>
    private ulong? GetFreeFromPool()
    {
        retCode = null;
        if (m_entryGenDict != null)
        {
            m_entryGenDict.ForEach(m_entryGenDictForEachFunc_getFreeFromPool);
        }
        return retCode;
    }

    /// <summary>
    /// Unlike TryGetEntryGens, this falls back to CheckRole when no entry exists. Whatever it
    /// returns is marked not free, which stops HUDUpdate from reclaiming it.
    /// </summary>
    public EntryGens TryGetValueSpecial(ulong code)
    {
        EntryGens outGen = null;

        if (m_entryGenDict != null)
        {
            m_entryGenDict.TryGetValue(code, out outGen);
        }

        if (outGen == null)
        {
            outGen = CheckRole(code);
        }

        if (outGen != null)
        {
            outGen.isFree = false;
        }

        return outGen;
    }

    /// <summary>
    /// Plain lookup with no side effects; returns null when the code is absent.
    /// </summary>
    public EntryGens TryGetEntryGens(ulong code)
    {
        EntryGens gen = null;

        if (m_entryGenDict != null)
        {
            m_entryGenDict.TryGetValue(code, out gen);
        }

        return gen;
    }
    private static HUDTextMonoBehaviour hudInterFace
    {
        get
        {
            return Singleton<HUDTextMonoBehaviour>.Instance;
        }
    }
    public static HUDPlayer Instance = null;

    static HUDPlayer hudPlayer
    {
        get
        {
            return hudInterFace.JS;
        }
    }

    /// <summary>
    /// Static views for static code; each returns null when the HUDPlayer or its dictionary is
    /// missing.
    /// </summary>
    static List<ulong> savedEntities
    {
        get
        {
            if (hudPlayer != null)
            {
                if (hudPlayer.m_entryGenDict != null)
                {
                    return hudPlayer.m_entryGenDict.keys;
                }
            }
            return null;
        }
    }

    static Dictionary<ulong, EntryGens> savedEntryGens
    {
        get
        {
            if (hudPlayer != null)
            {
                if (hudPlayer.m_entryGenDict != null)
                {
                    return hudPlayer.m_entryGenDict.values;
                }
            }
            return null;
        }
    }

    static UIPanel uiPanel
    {
        get
        {
            return hudPlayer.m_uiPanel;
        }
    }

    void RefreshTargetBar(ulong targetCode)
    {
        // Health starts at 1/1, so NPCs and characters without props give a full ratio. For the
        // others, max health is raised to at least current health: a max of 100 with current 150
        // becomes 150/150.
        int curHp = 1;
        int maxHp = 1;
        Character crt = HUDHelper.GetEntityFromCode(targetCode) as Character;
        if (crt != null)
        {
            if (!(crt is Npc))
            {
                if (crt.props != null)
                {
                    maxHp = (int)(crt.props.GetBattleProp(AllBattleProp.Maxhp));
                    curHp = crt.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                    maxHp = Math.Max(maxHp, curHp);
                }
            }

            hudInterFace.SetHeadText(crt, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ForceToHide);
            hudInterFace.SetHeadHp(crt, MathLib.CalculateRatio(curHp, maxHp), HUDTextMonoBehaviour.HUDSubComponentShowMethod.ForceToHide);
        }
    }

    /// <summary>
    /// Written as a side effect of IsPlayerPKAssault and read straight after it in
    /// OnPlayerEntityInited.
    /// </summary>
    private static PKFlag curPlayerMode = PKFlag.Error; // 在IsPlayerPKAssault中赋值
    public static ulong myCode = 0uL;
    public static ulong? tagCode = null;
    #region 战报相关部分
    /// <summary>
    /// Current HUD presentation mode, recomputed on map and scene changes by SetHUDShowTypeByMap.
    /// </summary>
    public static HUDShowType ms_hudShowType = HUDShowType.None;
    public static string ms_darkLaneResShow = string.Empty;//暗国显示贴图名
    /// <summary>
    /// Static scratch state shared by SetCombatMsg_AttackResult and AdjustCombatMsgList;
    /// ResetCombatMsgSettingData clears it before each message is built.
    /// </summary>
    private static string combatResultPicNames = string.Empty;
    private static HUDHelper.HUDColorType combatAlphaColorType = HUDHelper.HUDColorType.COLOR_WHITE;
    private static uint attResults = 0;//战况枚举

    private static void ResetCombatMsgSettingData()
    {
        combatResultPicNames = string.Empty;
        combatAlphaColorType = HUDHelper.HUDColorType.COLOR_WHITE;
        attResults = 0;
    }

    /// <summary>
    /// The first string is prefixed to damage text from the local system pet; the second is
    /// stripped from result names when there is no damage.
    /// </summary>
    private const string msr_mandp_aheadStr = "op";
    private const string msr_hit_aheadStr = "ab";
    /// <summary>
    /// 清理战报
    /// </summary>
    /// <param name="combatMsgPool"></param>
    /// <param name="userEntity"></param>
    /// <param name="targetEntity"></param>
    /// <param name="attackResult"></param>
    /// <param name="curPos"></param>
    /// <param name="combatResultPicNames"></param>
    /// <param name="damageBack"></param>
    private static void AdjustCombatMsgList(ref List<CombatMsg> combatMsgPool, Entity userEntity, Entity targetEntity, List<uint> attackResult, int curPos, string combatResultPicNames, int damageBack, int index)
    {
        // Builds one CombatMsg for position curPos, but only when the name is non-empty and
        // attackResult is non-null. estimateLength counts the results from curPos to the end: with
        // 3 results and curPos 1 it is 2, doubled to 4 when a user entity and nonzero damageBack
        // add a reflected message. With index above -1, only the message whose curPos equals index
        // is kept; -1 keeps all.
        if (!string.IsNullOrEmpty(combatResultPicNames) && attackResult != null)
        {
            uint estimateLength = (uint)Mathf.Clamp(attackResult.Count - curPos, 0, attackResult.Count);
            if (userEntity != null && damageBack != 0)
            {
                estimateLength *= 2;
            }

            CombatMsg combatMsg = new CombatMsg();

            CombatMsg.FillData(ref combatMsg, estimateLength, targetEntity, combatResultPicNames, attResults, combatAlphaColorType, userEntity, damageBack);
            if (combatMsgPool != null)
            {
                if (index > -1)
                {
                    if (curPos == index)
                    {
                        combatMsgPool.Add(combatMsg);
                    }
                }
                else
                {
                    combatMsgPool.Add(combatMsg);
                }
            }
        }
    }
    /// <summary>
    /// 将战报列表添加至战报生成器
    /// </summary>
    /// <param name="combatMsgPool"></param>
    /// <param name="targetCode"></param>
    private static void AddCombatMsgListToGen(List<CombatMsg> combatMsgPool, ulong targetCode)
    {
        // Empty batches are dropped. A non-empty batch is added as one list to the target's entry,
        // which TryGetValueSpecial reuses or creates and marks in use.
        if (combatMsgPool != null && combatMsgPool.Count > 0)
        {
            HUDPlayer hudPlayer = HUDPlayer.hudPlayer;
            if (hudPlayer != null)
            {
                HUD.EntryGens hudEntryGens = hudPlayer.TryGetValueSpecial(targetCode);
                if (hudEntryGens != null)
                {
                    hudEntryGens.isFree = false;
                    hudEntryGens.m_allCombatMsgs.Add(combatMsgPool);
                }
            }
        }
    }

    /// <summary>
    /// 设置战报数据
    /// </summary>
    /// <param name="userEntity">发起者</param>
    /// <param name="targetEntity">受击者</param>
    /// <param name="attackResult">战况列表</param>
    /// <param name="damageHp">伤害列表</param>
    /// <param name="damageBack">反伤</param>
    public static void SetCombatMsg_AttackResult(Entity userEntity, Entity targetEntity, List<uint> attackResult, List<int> damageHp, int damageBack, int index = -1)
    {
        // Nothing is shown without a target. A non-null damageHp drives the loop, pairing each
        // damage with the result at the same position, and an empty damageHp shows nothing even
        // when attackResult has entries. Only when damageHp is null are the results shown on their
        // own.
        if (targetEntity != null)
        {
            Pet pet = userEntity as Pet;
            // Damage from the local player's system pet gets its own prefix and the orange colour
            // below.
            bool isMandP = (pet != null && pet.IsLocal() && pet.petType == Pet.PetType.SystemPet);
            List<CombatMsg> combatMsgPool = new List<CombatMsg>();
            if (damageHp != null)
            {
                if (damageHp.Count > 0)
                {
                    for (int i = 0; i < damageHp.Count; ++i)
                    {
                        // Scratch data is reset for each damage value, so a name or colour never
                        // carries over into the next message.
                        ResetCombatMsgSettingData();
                        if (attackResult != null && i < attackResult.Count)
                        {
                            combatResultPicNames = HUDHelper.CombineCombatAlphabet(attackResult[i]);
                            attResults = attackResult[i];
                        }
                        int dropHp = damageHp[i];
                        // Positive values are shown red. Negative values are shown by magnitude,
                        // green on the local player and in the help colour otherwise. Example: -50
                        // on the local player appends 50 in green, and 120 on anyone appends 120
                        // in red.
                        if (dropHp != 0)    //伤害
                        {
                            bool isDropHp = (dropHp > 0);//判断是加血还是减血
                            combatResultPicNames += isDropHp ? dropHp.ToString() : Math.Abs(dropHp).ToString();
                            combatAlphaColorType = isDropHp ? HUDHelper.HUDColorType.COLOR_RED : ((targetEntity.code == myCode || targetEntity.IsLocal()) ? HUDHelper.HUDColorType.COLOR_GREEN : HUDHelper.HUDColorType.COLOR_HELPSAY);
                            if (isMandP)
                            {
                                if (!string.IsNullOrEmpty(combatResultPicNames))
                                {
                                    combatResultPicNames = msr_mandp_aheadStr + combatResultPicNames;
                                }
                                combatAlphaColorType = HUDHelper.HUDColorType.COLOR_ORANGE;
                            }
                        }
                        else
                        {
                            // With zero damage only the result name remains, with the hit
                            // substring removed.
                            combatResultPicNames = combatResultPicNames.Replace(msr_hit_aheadStr, string.Empty);
                            combatAlphaColorType = (targetEntity.code == myCode || targetEntity.IsLocal()) ? HUDHelper.HUDColorType.COLOR_GREEN : HUDHelper.HUDColorType.COLOR_HELPSAY;
                        }

                        AdjustCombatMsgList(ref combatMsgPool, userEntity, targetEntity, attackResult, i, combatResultPicNames, damageBack, index);
                    }
                    // All messages from this call are queued on the target's entry as one batch.
                    AddCombatMsgListToGen(combatMsgPool, targetEntity.code);
                }
            }
            else if (attackResult != null)
            {
                // Results-only path: every result gets the stripped name and the no-damage colour.
                for (int i = 0; i < attackResult.Count; i++)
                {
                    ResetCombatMsgSettingData();
                    combatResultPicNames = HUDHelper.CombineCombatAlphabet(attackResult[i]);
                    attResults = attackResult[i];
                    combatAlphaColorType = (targetEntity.code == myCode || targetEntity.IsLocal()) ? HUDHelper.HUDColorType.COLOR_GREEN : HUDHelper.HUDColorType.COLOR_HELPSAY;
                    combatResultPicNames = combatResultPicNames.Replace(msr_hit_aheadStr, string.Empty);

                    AdjustCombatMsgList(ref combatMsgPool, userEntity, targetEntity, attackResult, i, combatResultPicNames, damageBack, index);
                }

                AddCombatMsgListToGen(combatMsgPool, targetEntity.code);
            }
        }
    }
    #endregion

    /// <summary>
    /// Chooses the quest mark for a monster. A non-quest monster always gets the unselected-mark
    /// call with false. A selected, living quest monster gets the selected mark. An unselected,
    /// living one still gets the selected mark while it is on the hate list. Dead quest monsters
    /// get the matching mark kind with the false flag.
    /// </summary>
    public static void SetHUD_MonsterSelect(Monster monster, bool selected = true)
    {
        if (monster == null)
        {
            return;
        }

        if (HUDPlayer.IsQuestTag(monster))
        {
            if (selected == true)
            {
                if (!monster.IsDead())
                {
                    hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_SELECTED);
                }
                else
                {
                    hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_SELECTED, false);
                }
            }
            else //selected == false
            {
                if (!monster.IsDead())
                {
                    // 需要判断当前仇恨目标已经在hUI界面
                    if (HUDManager.IsInHateList(monster.code))
                    {
                        hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_SELECTED);
                    }
                    else
                    {
                        hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_NOSELECTED);
                    }
                }
                else
                {
                    hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_NOSELECTED, false);
                }
            }

        }
        else
        {
            hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_NOSELECTED, false);
        }
    }

    #region HUD核心驱动部分
    #region DeltaTime,CameraInfomation,SortPanel,ForceMarkUIChanged
    float _deltaTime = 0f;
    HUD.HUDCameraInfo _cameraInfo = null;

    private bool _toSortPanel = false;
    private Common.CommonHelper.Clocks m_sortPanelTimer;

    private bool _isFreeState = false;
    /// <summary>
    /// 强刷UI渲染
    /// </summary>
    private int _forceMarkUIChangedCounter = 0;
    #endregion
    /// <summary>
    /// Per-entry step of OnUpdate; true is the drop signal for the dictionary's predicate Remove,
    /// returned for null entries and for entries destroyed here. There are three outcomes. With no
    /// scene or no entity, the entry goes into free state. An entity with camera info, game object,
    /// transform and body is updated. An entity missing any of those is left untouched this tick
    /// and kept.
    /// </summary>
    bool HUDUpdate(ulong code, EntryGens gen)
    {
        if (gen == null)
        {
            return true;
        }

        m_toRemoveEntryGens = false;

        // 是否是空闲状态
        PelnoTra.Scene scene = this._HUDUpdate_scene;
        _isFreeState = scene == null;

        if (scene != null)
        {
            Entity entity = scene.FindEntity(code);
            if (entity == null)
            {
                _isFreeState = true;
            }
            else if (_cameraInfo != null && entity.gameObject != null && entity.transform != null && entity.body != null)
            {
                _isFreeState = false;
                // An entry already flagged isFree whose life has ended is destroyed instead of
                // updated.
                m_toRemoveEntryGens = gen.isFree && gen.GenLifeEnd(_deltaTime);
                if (!m_toRemoveEntryGens)
                {
                    // Any entry whose position update reports a change requests a panel sort,
                    // which OnUpdate later flushes on its timer.
                    _toSortPanel |= hudInterFace.UpdateHandlePos(ref _cameraInfo, gen, entity);
                    gen.PlayCombatMsg(_deltaTime);
                    gen.UpdateCurve();

                    if (_forceMarkUIChangedCounter > 0)
                    {
                        gen.MarkUIChanged();
                    }

                    // 生命周期迭代
                    if (gen.GenLifeEnd(_deltaTime))
                    {
                        // Entries for entities that must stay visible get a fresh life. All others
                        // are flagged free, to be reused by CheckRole or destroyed once their free
                        // life also ends.
                        if (HUDCanNotRelease(entity))
                        {
                            // 加码，重新计时
                            gen.ResetLifeTime();
                        }
                        else
                        {
                            gen.FreeHUD();
                        }
                    }
                }
            }
        }

        // 空闲的HUD处理
        if (_isFreeState)
        {
            // When the entity is gone from the scene, a busy entry is only freed this tick, and a
            // free entry is destroyed once its life ends.
            m_toRemoveEntryGens = FreeStateGenToRemove(gen, gen.isFree);
        }

        if (m_toRemoveEntryGens)
        {
            gen.RealDestroy();
        }

        return m_toRemoveEntryGens;
    }

    /// <summary>
    /// isFree is read before FreeHUD runs, so an entry freed by this call survives this tick and
    /// can only be removed on a later one.
    /// </summary>
    private bool FreeStateGenToRemove(EntryGens gen, bool isFree)
    {
        if (!isFree)
        {
            gen.FreeHUD();
        }
        return isFree && gen.GenLifeEnd(_deltaTime);
    }
    #endregion

    #region 逻辑部分
    #region 仇恨目标
    bool InTreatList(ulong entityCode)
    {
        return HUDManager.IsInHateList(entityCode);
    } 
    #endregion

    #region 任务MONSTER部分
    /// <summary>
    /// Only monsters with props qualify. The mission manager decides from the props id cast to int,
    /// and the mission it reports is discarded.
    /// </summary>
    public static bool IsQuestTag(Entity entity)
    {
        if (entity is Monster && entity.props != null)
        {
            NewMission.Mission mission = null;

            return MissionManager.Instance.IsMissionMonsterForHUD((int)(entity as Monster).props.id, out mission);
        }

        return false;
    }
#endregion
    /// <summary>
    /// Clears the marks on existing monster entries first, then re-emits MonsterEntityInited for
    /// every monster in the world, so that OnMonsterEntityInited re-applies quest marks to the ones
    /// that still qualify.
    /// </summary>
    private void RecursivelyAddQuestMonster()
    {
        ReFreshMonsterQuestMark();

        // add all quest monster
        List<Monster> monsterList = HUDHelper.GetEntitiesFromWorldState<Monster>();
        if (monsterList != null)
        {
            // 再重新添加一次
            for (int i = 0; i < monsterList.Count; i++)
            {
                Sig.monster.emit_MonsterEntityInited(monsterList[i]);
            }
        }
    }
    /// <summary>
    /// Static scratch scene read by the cached callbacks. Each user sets it from
    /// WorldState.activeScene and clears it when done, so helpers that call one another reset it in
    /// turn.
    /// </summary>
    static PelnoTra.Scene tempMainScene = null;

    /// <summary>
    /// Calls SetPlayerMarkClose on entries belonging to players in the active scene. It then
    /// re-emits PlayerEntityInited for every player and lastly for the local player, so
    /// OnPlayerEntityInited rebuilds their HUD. It returns early without an active scene, which the
    /// callback depends on because it does not check tempMainScene.
    /// </summary>
    private void RecursivelyAddMarkedPlayer()
    {
        tempMainScene = WorldState.activeScene;
        if (tempMainScene == null)
        {
            return;
        }

        if (m_entryGenDict != null)
        {
            if (m_entryGenDict.Count > 0)
            {
                m_entryGenDict.ForEach(m_entryGenDictForEachFunc_recursivelyAddMarkedPlayer);
            }
        }

        List<Player> playerList = tempMainScene.FindAll<Player>();
        if (playerList != null)
        {
            for (int i = 0; i < playerList.Count; ++i)
            {
                Player p = playerList[i];
                if (p != null)
                {
                    Sig.player.emit_PlayerEntityInited(p);
                }
            }
        }

        Sig.player.emit_PlayerEntityInited(tempMainScene.GetLocalPlayer());

        tempMainScene = null;
    }

    #region  PK相关
    private bool IsPlayerPKProtected(Player player)
    {
        if (player != null && player.buffCache != null)
        {
            if (player.buffCache.FindBuffByType(BuffEffectType.BuffEffectPKProtect) != null)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsPlayerPKAssault(Player player)
    {
        // Returns true only for SoleMode or BeastMode and records that flag in curPlayerMode; any
        // other mode leaves curPlayerMode unchanged.
        if (player != null && player.props != null)
        {
            PKFlag flag = (PKFlag)player.props.GetBaseProp<int>(RolebaseAttribute.PKMode);
            if (flag == PKFlag.SoleMode || flag == PKFlag.BeastMode)
            {
                curPlayerMode = flag;//获取玩家保存的PK模式
                return true;
            }
        }
        return false;
    }

    #endregion PK相关

    private bool isMyTarget(ulong modCode, ulong? targetCode)
    {
        if (targetCode != null && modCode == targetCode.Value)
        {
            return true;
        }

        return false;
    }

    private bool isMe(ulong modCode)
    {
        if (modCode == myCode)
        {
            return true;
        }

        return false;
    }

    private bool HUDCanNotRelease(Entity entity)
    {
        if (entity != null)
        {
            // Entries for these entities get a fresh life instead of being freed: the local
            // player, NPCs, pets, remote players, world objects, hate-list members, the current
            // target and quest monsters.
            if (isMe(entity.code) || entity is Npc || entity is Pet || entity is RemotePlayer || entity is PelroTo.Object || InTreatList(entity.code) || isMyTarget(entity.code, tagCode) || HUDPlayer.IsQuestTag(entity))
            {
                return true;
            }
        }

        return false;
    }
#endregion

    /// <summary>
    /// Every entry is flagged free through func_freeGen, which keeps non-null entries and drops
    /// null ones, so the pool survives for reuse. The show type is then recomputed and applied only
    /// if it changed, the local player is re-added, and shared label and combat data are released
    /// (argument 30).
    /// </summary>
    void OnChangeMap(Database.Mapsetting mapsetting)
    {
        if (m_entryGenDict != null)
        {
            //切场景的时候释放掉玩家和npc ui
            m_entryGenDict.Remove(func_freeGen);
        }

        if (SetHUDShowTypeByMap(mapsetting, ref ms_hudShowType))
        {
            ResetHUDCompShowByType(ms_hudShowType);
        }

        AddLocalPlayer(null);
         SimpleHUDLabel.ReleaseDatas();
         EntryGens.ReleaseDatas(30);
    }

    /// <summary>
    /// Prunes entries against the new scene. An in-use entry whose entity is absent is destroyed
    /// and dropped, and free entries are kept for reuse. With no active scene, every entry is
    /// dropped without RealDestroy. It then updates myCode, reapplies a changed show type, rebuilds
    /// quest monster and player marks, and re-adds the local player.
    /// </summary>
    void OnSceneChanged(int mapid)
    {
        tempMainScene = WorldState.activeScene;
        if (m_entryGenDict != null)
        {
            //切场景的时候释放掉玩家和npc ui
            m_entryGenDict.Remove(m_entryGenDictForEachFunc_onSceneChanged);
        }

        LocalPlayer lp = tempMainScene != null ? tempMainScene.GetLocalPlayer() : null;
        if (lp != null)
        {
            myCode = lp.code;
        }

        Database.Mapsetting mapdata = Database.Mapsetting.Get(mapid);
        if (SetHUDShowTypeByMap(mapdata, ref ms_hudShowType))
        {
            ResetHUDCompShowByType(ms_hudShowType);
        }

        //测试需求，切换场景需要重新显示任务怪物图标
        RecursivelyAddQuestMonster();
        RecursivelyAddMarkedPlayer();
        AddLocalPlayer(lp);
        tempMainScene = null;
    }

    private void OnPlayerTargetChanged(ulong targetCode)
    {
        tagCode = targetCode;
    }

    private void OnPlayerEntityInited(Player player)
    {
        // Rebuilds a player's PK protection, PK mode, name colour, dark land info, limited title
        // and head title, then the head text of each of its pets. The conditional evaluates
        // IsPlayerPKAssault before it reads curPlayerMode, so the mode it passes is the freshly
        // recorded one.
        if (player != null)
        {
            hudInterFace.SetPKProtected(player, IsPlayerPKProtected(player));

            hudInterFace.SetPKMode(player, IsPlayerPKAssault(player)
                ? curPlayerMode : PKFlag.PeaceMode);

            hudInterFace.SetHeadTextColor(player.code);
            hudInterFace.RefreshDarkLandInfo(player);

            hudInterFace.InitLimiteTitle(player);

            string title = string.Empty;
            // A dark land title replaces the normal head title whenever IsDarkLandAndDarkLandTitle
            // reports one.
            if (true == HUDTextMonoBehaviour.IsDarkLandAndDarkLandTitle(player, ref title))
            {
                hudInterFace.SetSpecialHeadTitle(player, title);
            }
            else
            {
                hudInterFace.SetHeadTitle(player);
            }

            // 玩家的PET
            List<Pet> petList =  player.petList;
            if (petList != null)
            {
                for (int k = 0; k < petList.Count; k++)
                {
                    hudInterFace.SetHeadText(petList[k], HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
                }
            }
        }
    }

    private void OnMonsterEntityInited(Monster monster)
    {
        if (monster != null && HUDPlayer.IsQuestTag(monster))
        {
            hudInterFace.SetMonsterMark(monster, ModMarkType.MARK_QUESTMONSTER_NOSELECTED);
        }
    }

    /// <summary>
    /// 组队成员的信息发生变化，会导致队伍中其他玩家名字的颜色改变，因此组队成员发生变化时，重刷组队队员的ui显示色（绿色）和非组队队员的色（红色）
    /// </summary>
    /// <param name="teamInfo"></param>
    public void OnTeamMemberChanged(TeamManager.TeamInfo teamInfo, ulong whoChanged)
    {

        // With no team, or at most one member, every player's marks are rebuilt instead; otherwise
        // only members found in the world state are refreshed.
        if (teamInfo == null || teamInfo.m_members == null || teamInfo.m_members.Count <= 1)
        {
            // 添加本地玩家的信息
            RecursivelyAddMarkedPlayer();
            return;
        }

        List<TeamManager.TeamMember> teamMemberList = teamInfo.m_members;

        if (teamMemberList != null)
        {
            for (int i = 0; i < teamMemberList.Count; i++)
            {
                TeamManager.TeamMember mem = teamMemberList[i];
                if (mem != null)
                {
                    Player player = HUDHelper.GetEntityFromWorldState<Player>(mem.m_code);
                    if (player != null)
                    {
                        OnPlayerEntityInited(player);
                    }
                }
            }
        }
    }

    private void OnGetPKProtectBuff(Character owner)
    {
        // Both the start and the end of protection refresh the name colour after changing the
        // mark.
        if (owner != null)
        {
            hudInterFace.SetPlayerMark(owner, ModMarkType.MARK_PLAYER_PKPROTECTED);
            hudInterFace.SetHeadTextColor(owner.code);
        }
    }

    private void OnEndPKProtectBuff(Character owner)
    {
        if(owner != null)
        {
            hudInterFace.SetPlayerMark(owner, ModMarkType.MARK_PLAYER_PKPROTECTED, false);
            hudInterFace.SetHeadTextColor(owner.code);
        }
    }

    public void OnAddNewCompleteTask(int missionID)
    {
        // A mission ID of 0 is ignored.
        if (missionID == 0)
        {
            return;
        }

        ReFreshMonsterQuestMark();
    }

    private void OnAddNewAcceptTask(int missionID)
    {
        // Accepting or syncing tasks re-scans all monsters, while completing a task or mission
        // only clears existing monster marks.
        RecursivelyAddQuestMonster();
    }

    private void OnSyncTaskWithServer()
    {
        RecursivelyAddQuestMonster();
    }

    private void OnMissionCompleted()
    {
        ReFreshMonsterQuestMark();
    }

    private void OnNewTaskAccepted()
    {
        RecursivelyAddQuestMonster();
    }

    private void OnRoleDead(Character character, Character.DeadInfo deadMsg)
    {
        // With a null character, the dead actor is found through deadMsg, and only its entry's
        // monster, PK, protection and boss marks are reset. With a character, its entry's monster
        // and boss marks are reset, and PK mode, protection and name colour go through
        // hudInterFace.
        if (character == null) //怪物死亡
        {
            if (m_entryGenDict != null)
            {
                // 尸体消失，不需要后续HUD
                if (m_entryGenDict.TryGetValue(deadMsg.m_deadActorCode, out tempEntryGens))
                {
                    tempEntryGens.SetMonsterMark(ModMarkType.MARK_DEFAULT);
                    tempEntryGens.SetPKMode(PKFlag.PeaceMode);
                    tempEntryGens.SetPKProtected(false);
                    tempEntryGens.SetBossMark(false);
                }
            }
        }
        else
        {
            // 怪物死亡也会调用一次

            // 尸体消失，不需要后续HUD
            if (m_entryGenDict != null && m_entryGenDict.TryGetValue(character.code, out tempEntryGens))
            {
                tempEntryGens.SetMonsterMark(ModMarkType.MARK_DEFAULT);
                tempEntryGens.SetBossMark(false);
            }

            hudInterFace.SetPKMode(character, PKFlag.PeaceMode);
            hudInterFace.SetPKProtected(character, false);
            hudInterFace.SetHeadTextColor((Entity)character);
        }
    }
    /// <summary>
    /// Static scratch for the dictionary lookups in OnRoleDead.
    /// </summary>
    static EntryGens tempEntryGens = null;
    private void OnPlayerRevived(Player player)
    {
        OnPlayerEntityInited(player);
    }

    static System.Action<ulong, EntryGens> m_entryGenDictForEachFunc_onAttributeChangeInt = null;
    private void OnAttributeChangeInt(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Attributes not listed below are ignored. Titles are matched by range, so Title1 through
        // Title5 must stay contiguous in RolebaseAttribute.
        if (owner == null)
        {
            return;
        }

        // A camp change on the local player recolours the name of every entry; for anyone else
        // only their own name is recoloured.
        if (type == RolebaseAttribute.Camp)
        {
            if (owner.IsLocal())
            {
                if (m_entryGenDict != null)
                {
                    //更新已有的UI，检索方式很暴力，感觉这里应该能优化掉的，但是暂时没有想到什么好的办法
                    m_entryGenDict.ForEach(m_entryGenDictForEachFunc_onAttributeChangeInt);
                }
            }
            else //这段逻辑目前只有怪物和佣兵（别人的佣兵）强制的
            {
                if (m_entryGenDict != null)
                {
                    hudInterFace.SetHeadTextColor(owner.code);
                }
            }
        }
        else if (type >= RolebaseAttribute.Title1 && type <= RolebaseAttribute.Title5)
        {
            hudInterFace.SetHeadTitle(owner);
        }
        else if (type == RolebaseAttribute.MagicCrystal)
        {
            hudInterFace.RefreshDarkLandInfo(owner);
        }
        else if (type == RolebaseAttribute.LimiteTitle)
        {
            // A limited title value of 0 hides the title; any other value shows it under system
            // settings.
            int limitId = value;
            hudInterFace.SetLimiteTitle(owner, limitId, limitId != 0, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
        }
        else if (type == RolebaseAttribute.DarknessCamp)
        {
            string title = string.Empty;
            Player player = owner as Player;

            // The local player's dark camp is copied into lpDarknessCamp before the title is
            // chosen.
            if (player.IsLocalPlayer())
            {
                lpDarknessCamp = player.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
            }

            if (true == HUDTextMonoBehaviour.IsDarkLandAndDarkLandTitle(player, ref title))
            {
                hudInterFace.SetSpecialHeadTitle(player, title);
            }
            else
            {
                hudInterFace.SetHeadTitle(owner);
            }
        }
    }

    private void OnAttributeChangeStr(Character owner, RolebaseAttribute type, string value)
    {
        // Name or guild changes rebuild the local player completely; other characters are redrawn
        // only when an entry already exists for them.
        if (type == RolebaseAttribute.GuildName || type == RolebaseAttribute.Name)
        {
            if (owner.IsLocal())
            {
                AddLocalPlayer(null);
            }
            else if (m_entryGenDict != null)
            {
                if (m_entryGenDict.ContainsKey(owner.code))
                {
                    hudInterFace.SetHeadText(owner, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
                }
            }
        }
    }

    private void OnExchangeSkill(bool toSubtitude)
    {
        // The substitute branch shortens the curve time to 0.5, sets overPower, and scales camera
        // shake by the configured trans_shake_add, or by 1.5 when that record is missing. The
        // other branch restores 1, false and 1, and OnLPersistentData_Cleared uses it to reset to
        // defaults.
        if (toSubtitude)
        {
            HUDHelper.curveTime = 0.5f;
            EntryGens.overPower = true;
            if (trans_shake_add != null)
            {
                PelnoTra.Scene.cameraShakeGlobalPowerScale = trans_shake_add.Value;
            }
            else
            {
                PelnoTra.Scene.cameraShakeGlobalPowerScale = 1.5f;
            }
        }
        else
        {
            HUDHelper.curveTime = 1f;
            EntryGens.overPower = false;
            PelnoTra.Scene.cameraShakeGlobalPowerScale = 1f;
        }
    }

    private void OnLPersistentData_Cleared()
    {
        OnExchangeSkill(false);
    }

    static float? m_trans_shake_add = null;
    public static float? trans_shake_add
    {
        get
        {
            // Loaded on first read from the global setup record and cached. If the record is
            // missing, the value stays null and the lookup repeats on every read.
            if (m_trans_shake_add == null)
            {
                Database.GlobalSetup rd = Database.GlobalSetup.Get("trans_shake_add");
                if (rd != null)
                {
                    m_trans_shake_add = rd.setpara.Get<float>(0);
                }
            }
            return m_trans_shake_add;
        }
    }


    #region 所有需要刷新HUD外显的事件响应函数
    public void RefreshRemotePlayers()
    {
        // Re-emits PlayerEntityInited for each player in the world state, so OnPlayerEntityInited
        // rebuilds their HUD.
        List<Player> playerList = HUDHelper.GetEntitiesFromWorldState<Player>();

        if (playerList != null)
        {
            for (int i = 0; i < playerList.Count; i++)
            {
                Sig.player.emit_PlayerEntityInited(playerList[i]);
            }
        }
    }

    public void RefreshPets()
    {
        List<Pet> petList = HUDHelper.GetEntitiesFromWorldState<Pet>();
        if (petList != null)
        {
            for (int i = 0; i < petList.Count; i++)
            {
                hudInterFace.SetHeadText(petList[i], HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
            }
        }
    }

    public void ReFreshMonsterQuestMark()
    {
        // Resets the mark on each entry that belongs to a monster in the active scene; quest marks
        // come back separately through the MonsterEntityInited signal. tempMainScene is cleared on
        // exit, which is why callers that need it afterwards set it again.
        tempMainScene = WorldState.activeScene;
        if (tempMainScene == null)
        {
            return;
        }

        if (m_entryGenDict != null)
        {
            if (m_entryGenDict.Count > 0)
            {
                m_entryGenDict.ForEach(m_entryGenDictForEachFunc_reFreshMonsterQuestMark);
            }
        }
        tempMainScene = null;
    }
    #endregion

    public bool SetHUDShowTypeByMap(Database.Mapsetting map, ref HUDShowType showType)
    {
        // Only T_PLAY maps with a dark land, dark land preparation or cross-server battle subtype
        // give a type other than None, and a null map gives None. The result is always written,
        // and the return value says whether it changed. Example: moving from DarkLand to a
        // DarkLandPrePare map keeps DarkLand, so false is returned and callers skip
        // ResetHUDCompShowByType.
        bool isChanged = false;
        HUDShowType type = HUDShowType.None;

        if (map != null)
        {
            if (map.type == (int)Database.Mapsetting.mType.T_PLAY)
            {
                switch ((Database.TPlaySubType)map.subtype)
                {
                    case Database.TPlaySubType.DarkLand:
                        type = HUDShowType.DarkLand;
                        break;
                    case Database.TPlaySubType.DarkLandPrePare:
                        type = HUDShowType.DarkLand;
                        break;
                    case Database.TPlaySubType.CrossServerBattle:
                        type = HUDShowType.CrossServerBattle;
                        break;
                    default:
                        break;
                }
            }
        }

        if (type != showType)
        {
            isChanged = true;
        }

        showType = type;

        return isChanged;
    }

    private void ResetHUDCompShowByType(HUDShowType showType)
    {
        // None and CrossServerBattle both restore the default target type table; only DarkLand
        // applies the special layout.
        if (showType == HUDShowType.None)
        {
            hudInterFace.ReInitHUDTargetTypeDict();
        }
        else if (showType == HUDShowType.DarkLand)
        {
            SetDarkLandCompShow();
        }
        else if (showType == HUDShowType.CrossServerBattle)
        {
            hudInterFace.ReInitHUDTargetTypeDict();
        }
    }

    private void DictForEachFunc()
    {
        // Creates each callback once and keeps it in a field, so later ForEach and Remove calls
        // reuse the same delegate instead of converting a method or lambda again. Static fields
        // are shared by all instances, so only the first HUDPlayer to wake creates them. Predicate
        // callbacks return true for entries to drop or, in getFreeFromPool, for the free entry
        // found.
        if (_HUDUpdate == null)
        { 
            _HUDUpdate = HUDUpdate;
        }

        if (m_entryGenDictForEachFunc_onAttributeChangeInt == null)
        {
            m_entryGenDictForEachFunc_onAttributeChangeInt = (_code, _gen) =>
            {
                hudInterFace.SetHeadTextColor(_code);
            };
        }

        if (m_entryGenDictForEachFunc_reFreshMonsterQuestMark == null)
        {
            m_entryGenDictForEachFunc_reFreshMonsterQuestMark = (_code, _gen) =>
            {
                if (_gen != null && tempMainScene != null)
                {
                    if (tempMainScene.Find<Monster>(_code) != null)
                    {
                        _gen.SetMonsterMark(ModMarkType.MARK_DEFAULT);
                    }
                }
            };
        }

        if (m_entryGenDictForEachFunc_recursivelyAddMarkedPlayer == null)
        {
            m_entryGenDictForEachFunc_recursivelyAddMarkedPlayer = (_code, _gen) =>
            {
                if (_gen != null)
                {
                    if (tempMainScene.Find<Player>(_code) != null)
                    {
                        _gen.SetPlayerMarkClose();
                    }
                }
            };
        }

        if (m_entryGenDictForEachFunc_getFreeFromPool == null)
        {
            m_entryGenDictForEachFunc_getFreeFromPool = (_code, _gen) =>
            {
                if (_gen != null)
                {
                    if (_gen.isFree)
                    {
                        retCode = _code;
                        return true;
                    }
                }
                return false;
            };
        }

        if (m_entryGenDictForEachFunc_getKeyIndex == null)
        {
            m_entryGenDictForEachFunc_getKeyIndex = (_key1, _key2) =>
            {
                if (_key1 == _key2)
                {
                    return true;
                }
                return false;
            };
        }

        if (m_entryGenDictForEachFunc_onSceneChanged == null)
        {
            m_entryGenDictForEachFunc_onSceneChanged = (_code, _gen) =>
            {
                // Null entries and a missing scene drop the entry. An entry without an entity is
                // destroyed only while in use, because an entity may be created after its entry.
                if (_gen == null || tempMainScene == null)
                {
                    return true;
                }
                Entity et = tempMainScene.FindEntity(_code);
                if (et == null && !_gen.isFree)    // 不一定所有GEN都没有ENTITY,有的ENTITY会比GEN后创建
                {
                    _gen.RealDestroy();
                    return true;
                }
                return false;
            };
        }

        if (func_freeGen == null)
        {
            func_freeGen = (_code, _gen) =>
            {
                // Frees every non-null entry and keeps it for reuse; only null entries are
                // dropped.
                if (_gen != null)
                {
                    _gen.FreeHUD();
                    return false;
                }
                return true;
            };
        }
    }

    public void AddLocalPlayer(PelnoTra.LocalPlayer lp = null)
    {
        // Uses the given local player or fetches one, rebuilds its HUD, and shows its system pet's
        // name while the pet is awake. The counter is set to 3 even with no local player, forcing
        // a UI refresh on all entries for the next three ticks.
        LocalPlayer localPlayer = lp == null ? HUDHelper.GetLP() : lp;
        if (localPlayer != null)
        {
            OnPlayerEntityInited(localPlayer);
            Pet specialPet = localPlayer.FindSystemPet();
            if (specialPet != null && !specialPet.isSleep)
            {
                hudInterFace.SetHeadText(specialPet, HUDTextMonoBehaviour.HUDSubComponentShowMethod.ControlBySystemSetting);
            }
        }
        _forceMarkUIChangedCounter = 3;
    }

    public static int lpDarknessCamp = 0;

    public static void CheckCamp()
    {
        // Copies the local camp from the dark land server data into lpDarknessCamp; without that
        // data the value stays unchanged.
        DarkLandLogic darkLandLogic = Singleton<PanelLogicManager>.Instance.darkLandLogic;
        if (darkLandLogic != null)
        {
            GS2U_SelfDarkness selfDarkness = darkLandLogic.SelfDarkNess;
            if (selfDarkness != null && selfDarkness.m_self != null)
            {
                byte selfCamp = selfDarkness.m_self.m_camp;
                lpDarknessCamp = selfCamp;
            }
        }
    }

    /// <summary>
    /// 刷新暗域场景中显示特殊信息
    /// </summary>
    void SetDarkLandCompShow()
    {
        // A positive server camp, or failing that a dark land title on the local player, turns on
        // the dark land layout, which deactivates the name component on every player and pet bar
        // type listed. Otherwise the default table is restored.
        bool hasDarkCamp = false;
        DarkLandLogic darkLandLogic = Singleton<PanelLogicManager>.Instance.darkLandLogic;
        if (darkLandLogic != null)
        {
            GS2U_SelfDarkness selfDarkness = darkLandLogic.SelfDarkNess;
            if (selfDarkness != null && selfDarkness.m_self != null)
            {
                byte selfCamp = selfDarkness.m_self.m_camp;
                hasDarkCamp = selfCamp > 0 ? true : false;
                lpDarknessCamp = selfCamp;
            }
        }

        //Hud不依赖于服务器数据，需要新判断
        if (hasDarkCamp == false)
        {
            LocalPlayer lp = HUDHelper.GetLP();
            string title = null;
            if (lp != null)
            {
                if (true == HUDTextMonoBehaviour.IsDarkLandAndDarkLandTitle(lp, ref title))
                {
                    hasDarkCamp = true;
                }
            }
        }

        if (hasDarkCamp == true)
        {
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.PlayerBar, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.LocalPlayerBar, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.RemotePlayerBar, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.PetBar, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.SummPetBar_Local, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.SummPetBar_Remote, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.SystemPetBar_Local, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
            hudInterFace.AddOrDelDeActiveFlagToComponent(HUDTargetType.SystemPetBar_Remote, true, EntryGens.SetHUDActiveType.PLAYER_NAME);
        }
        else
        {
            hudInterFace.ReInitHUDTargetTypeDict();
        }
    }


    #region
    /// <summary>
    /// 形象的战报上飘窗体-用于继承
    /// </summary>
    public class CombatMsg
    {
        public uint m_estimateLength = 0;
        /// <summary>
        /// Stays up unless FillData finds body positions for both user and target.
        /// </summary>
        public Vector2 m_direction = Vector2.up;
        public Entity m_targetEntity;
        public string m_combatResultPicNames;
        public HUDHelper.HUDColorType m_combatAlphaColorType;
        public CombatMsgDir m_combatMsgDir;
        /// <summary>
        /// 反伤新增成员
        /// 这是一个二段飘字，所以使用的时候，还是将CombatMsg拆分成两个，分别飘两次的方式
        /// </summary>
        public Entity m_userEntity;
        public int m_damageBack = 0;
        /// <summary>
        /// Static, so a call to ResetDatas on any message resets it for all of them.
        /// </summary>
        public static Color m_dmgBackColor = Color.red;
        public uint m_attResults = 0;     //战况枚举

        public static void FillData(ref CombatMsg combatMsg, uint estimateLength, Entity targetEntity, string combatResultPicNames, uint attResults, HUDHelper.HUDColorType combatAlphaColorType, Entity userEntity, int damageBack)
        {
            // Copies the arguments into the message. The direction becomes the limited screen
            // angle from user to target only when both body positions are found, so messages with
            // no user keep the upward default.
            if (combatMsg != null)
            {
                combatMsg.m_estimateLength = estimateLength;
                combatMsg.m_targetEntity = targetEntity;
                combatMsg.m_combatResultPicNames = combatResultPicNames;
                combatMsg.m_combatAlphaColorType = combatAlphaColorType;
                combatMsg.m_userEntity = userEntity;
                combatMsg.m_damageBack = damageBack;
                combatMsg.m_attResults = attResults;

                Vector3 userBodyPos = Vector3.zero;
                Vector3 targetBodyPos = Vector3.zero;
                if (HUDHelper.GetModelBodyPos(userEntity, ref userBodyPos) && HUDHelper.GetModelBodyPos(targetEntity, ref targetBodyPos))
                {
                    combatMsg.m_direction = EasyMath.MathTools.WorldPosToScreenDegree_Limited(userBodyPos, targetBodyPos);
                }
            }
        }

        public void ResetDatas()
        {
            // Clears the per-message data for reuse; m_direction and m_combatMsgDir keep their
            // values.
            m_estimateLength = 0;
            m_targetEntity = null;
            m_combatResultPicNames = string.Empty;
            m_combatAlphaColorType = HUDHelper.HUDColorType.COLOR_WHITE;
            m_userEntity = null;
            m_damageBack = 0;
            m_dmgBackColor = Color.red;
            m_attResults = 0;
        }

        public static void AddToHud(CombatMsg combatMsg, ref Entry_CombatMsg firstMsg, ref Entry_CombatMsg secondMsg)
        {
            // Shows the main text on the target in the direction derived from m_direction. With
            // nonzero reflected damage and a user, a second text goes on the user in the opposite
            // direction. Positive values are green for a local user and in the help colour
            // otherwise; negative values are red by magnitude, so -30 shows 30 in red on the user.
            if (combatMsg != null)
            {
                CombatMsgDir combatDir = HUDHelper.RelativePositionInfo(combatMsg.m_direction);
                firstMsg = hudInterFace.AddHudArrayText(combatMsg.m_targetEntity, combatMsg.m_combatResultPicNames, combatMsg.m_combatAlphaColorType, 0, combatMsg.m_attResults, combatDir);
                if (combatMsg.m_damageBack != 0 && combatMsg.m_userEntity != null)
                {

                    int damageBack = combatMsg.m_damageBack;                   //反伤的伤害值
                    string combatResultPicNames = string.Empty;                //反伤的伤害Sprite的名字
                    bool isAddBlood = (damageBack > 0);//判断是加血还是减血
                    combatResultPicNames = isAddBlood ? damageBack.ToString() : Math.Abs(damageBack).ToString();
                    HUDHelper.HUDColorType combatAlphaColorType = isAddBlood ? (combatMsg.m_userEntity.IsLocal() ? HUDHelper.HUDColorType.COLOR_GREEN : HUDHelper.HUDColorType.COLOR_HELPSAY) : HUDHelper.HUDColorType.COLOR_RED; //反伤的颜色

                    CombatMsgDir combatDirBack = HUDHelper.RelativePositionInfo(-combatMsg.m_direction);

                    //最后压入一个反伤的飘窗信息
                    secondMsg = hudInterFace.AddHudArrayText(combatMsg.m_userEntity, combatResultPicNames, combatAlphaColorType, 0, combatMsg.m_attResults, combatDirBack);
                }
            }
        }
    }

    #endregion
}
