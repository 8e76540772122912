/*
 * Builds the skill panel's data, keeps per-skill marks across sessions, and links server skill
 * signals to the SkillPanel UI. The active, passive and transform display lists come from
 * SkillManager prototypes, filtered by the local player's career or by stored transform IDs, with
 * numeric placeholders filled into their descriptions. SkillMark records are saved in PlayerPrefs
 * under role ID followed by skill ID, written by reflection as '$'-terminated values and read back
 * once per login, guarded by m_readSkillMark. QuitGameDestoryMsg removes the handlers
 * EnterGameCreateMsg adds, and ClearAllData resets state so the next entry reads prefs again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

using Common;
using Common.GameManager;

using Game;
using UnityEngine;
using UniLuax;
using Locale;

using Texts = Locale.TextManager;
using Manager = Singleton<SinglePanelMgr>;
using Database;
using Network.Messages;

/// <summary>
/// 用来管理技能面板
/// </summary>
class SkillPanelLogic
{
    /// <summary>
    /// AssignField starts at this public field index, so field i takes values[i - 1]. BuildString
    /// skips only the field named skillID, so the two line up only when index 0 of GetFields is
    /// skillID.
    /// </summary>
    int readPrefsBeginIndex = 1;
    /// <summary>
    /// Set once ReadSkillPrefs finds a non-empty skill table and player props. Initialize and
    /// OnInitSkill read prefs only while it is false, and ClearAllData clears it.
    /// </summary>
    bool m_readSkillMark = false;

    /// <summary>
    /// 技能栏与预设体的映射
    /// </summary>
    Dictionary<byte, GameObject> m_slotPrefabs = new Dictionary<byte, GameObject>();
    /// <summary>
    /// Hands out the live dictionary rather than a copy, so ClearData empties what callers hold.
    /// </summary>
    public Dictionary<byte, GameObject> slotPrefabs { get { return m_slotPrefabs; } }

    /// <summary>
    /// Marks in memory. AddSkillMask removes duplicates only by Contains, so callers look up by
    /// skillID with GetSkillMask first, as ReadSkillPrefs and AttributeChange do.
    /// </summary>
    List<SkillMark> m_skillMark = new List<SkillMark>();

    /// <summary>
    /// 储存变身技能的id
    /// </summary>
    List<uint> m_transformSkillList = new List<uint>();

    /// <summary>
    /// 技能面板上的技能数据
    /// </summary>
    public List<SkillProtoShow> skillActive
    {
        get
        {
            // Each read builds new SkillProtoShow objects. FindActiveSkill has already sorted them
            // by skill ID, ReplaceDesc fills the placeholders, then they are sorted by base level.
            // List.Sort is not stable, so skills of equal base level need not stay in ID order.
            List<SkillProtoShow> list = FindActiveSkill();
            if (null != list)
            {
                list.TrimExcess();
                ReplaceDesc(list);
                list.Sort(SortByBaseLevel);
            }
            return list;
        }
    }

    /// <summary>
    /// 技能面板上的技能数据
    /// </summary>
    public List<SkillProtoShow> skillPassive
    {
        get
        {
            // Same pipeline as skillActive, but FindPassiveSkill applies no ID sort first, so only
            // the base-level order holds.
            List<SkillProtoShow> list = FindPassiveSkill();

            if (null != list)
            {
                list.TrimExcess();
                ReplaceDesc(list);
                list.Sort(SortByBaseLevel);
            }
            return list;
        }
    }
    public List<SkillProtoShow> skillTransform
    {
        get
        {
            // Unlike the other two lists, this one ignores career and uses only the stored
            // transform skill IDs.
            List<SkillProtoShow> list = FindTransformSkill();
            if (null != list)
            {
                list.TrimExcess();
                ReplaceDesc(list);
                list.Sort(SortByBaseLevel);
            }
            return list;
        }
    }

    public void AddTransformSkill(uint skillId)
    {
        if(!m_transformSkillList.Contains(skillId))
        {
            m_transformSkillList.Add(skillId);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        // If there is no active scene or local player yet, nothing is read and the flag stays
        // false. OnInitSkill then tries again when the skill list signal arrives.
        if(!m_readSkillMark)
        {
            ReadSkillPrefs();
        }
    }

    /// <summary>
    /// 结束初始化
    /// </summary>
    public void UnInitialize()
    {
        
    }

    /// <summary>
    /// 进入游戏绑定事件
    /// </summary>
    public void EnterGameCreateMsg()
    {
        // Every handler attached here is detached in QuitGameDestoryMsg. Calling this twice
        // without quitting would run each handler twice per signal.
        Sig.skill.slot_SkillInfoList += OnInitSkill;
        Sig.skill.slot_SkillInfo += OnChangeSkill;
        Sig.skill.slot_InitPassiveSkillSlotInfo += OnInitPassiveSkillSlot;
        Sig.skill.slot_InitInitiativeSkillSlotInfo += OnInitInitiativeSkillSlot;
        Sig.skill.slot_InitTransformSkillSlotInfo -= OnInitTransformSkillSlot;
        Sig.skill.slot_ChangeSInkillSlotInfo += OnChangeInSkillSlot;
        Sig.skill.slot_ChangeSPakillSlotInfo += OnChangePaSkillSlot;
        Sig.skill.slot_ChangeTransformSkillSlotInfo += OnChangeTransformSkillSlot;
        Sig.property.slot_AttributeChange_int += AttributeChange;
        Sig.skill.slot_InitiativeHangUpSkillSlot += InitHangUpSkillSlot;
        Sig.skill.slot_OpenSkillSlot += OpenSkillSlot;

        // Any transform level change makes the panel rebuild its transform skills. The level
        // values and isInit are not inspected.
        Sig.player.slot_TransformLevelChanged += OnChangeTransformLevel;
    }

    public void EnterToLoginInitData()
    {
        // Entering and leaving login both reset all data, so marks from one role never carry over
        // to the next.
        ClearAllData();
    }

    public void BackToLoginClearData()
    {
        ClearAllData();
    }

    /// <summary>
    /// Clears the prefab map and the marks, and resets the read flag so the next Initialize or
    /// OnInitSkill reloads marks from PlayerPrefs.
    /// </summary>
    void ClearAllData()
    {
        ClearData();
        if (null != m_skillMark)
        {
            m_skillMark.Clear();
        }
        m_readSkillMark = false;
    }
    /// <summary>
    /// 退出游戏销毁消息
    /// </summary>
    public void QuitGameDestoryMsg()
    {
        Sig.skill.slot_SkillInfoList -= OnInitSkill;
        Sig.skill.slot_SkillInfo -= OnChangeSkill;
        Sig.skill.slot_InitPassiveSkillSlotInfo -= OnInitPassiveSkillSlot;
        Sig.skill.slot_InitInitiativeSkillSlotInfo -= OnInitInitiativeSkillSlot;
        Sig.skill.slot_InitTransformSkillSlotInfo -= OnInitTransformSkillSlot;
        Sig.skill.slot_ChangeSInkillSlotInfo -= OnChangeInSkillSlot;
        Sig.skill.slot_ChangeSPakillSlotInfo -= OnChangePaSkillSlot;
        Sig.skill.slot_ChangeTransformSkillSlotInfo -= OnChangeTransformSkillSlot;
        Sig.property.slot_AttributeChange_int -= AttributeChange;
        Sig.skill.slot_InitiativeHangUpSkillSlot -= InitHangUpSkillSlot;
        Sig.skill.slot_OpenSkillSlot -= OpenSkillSlot;

        Sig.player.slot_TransformLevelChanged -= OnChangeTransformLevel;
    }

    /// <summary>
    /// Does nothing when there is no active scene or local player.
    /// </summary>
    void ReadSkillPrefs()
    {
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                ReadSkillPrefs(lp);
            }
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        if (null != m_slotPrefabs)
        {
            m_slotPrefabs.Clear();
        }
    }
    /// <summary>
    /// 初始化主动技能挂起栏
    /// </summary>
    public void InitHangUpSkillSlot(PelnoTra.Character owner)
    {
        // Signals for characters other than the local player are ignored.
        if (owner.IsLocalPlayer())
        {
            SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
            if (null != skillPanel)
            {
                skillPanel.InitHangUpSkillSlot();
            }
        }
    }

    /// <summary>
    /// 找到主动技能
    /// </summary>
    List<SkillProtoShow> FindActiveSkill()
    {
        // Walks SkillType values 0 through 11 and keeps those SkillManager calls active. Each
        // FindJobAndSkill call rescans the whole prototype table, so this can mean up to 12 scans.
        // The result is sorted by skill ID.
        List<SkillProtoShow> list = new List<SkillProtoShow>();
        for (int i = 0; i < 12; ++i)
        {
            SkillType skillType = (SkillType)i;
            if (Singleton<SkillManager>.Instance.IsActiveSkill(skillType))
            {
                list.AddRange(FindJobAndSkill(skillType));
            }
        }

        if (list.Count != 0)
        {
            list.Sort(SortSkillPro);
        }
        return list;
    }

    /// <summary>
    /// Ascending by m_baseLevel. A null on either side compares as equal.
    /// </summary>
    int SortByBaseLevel(SkillProtoShow a, SkillProtoShow b)
    {
        if (a != null && b != null)
        {
            if (a.m_baseLevel < b.m_baseLevel)
            {
                return -1;
            }
            else if (a.m_baseLevel > b.m_baseLevel)
            {
                return 1;
            }
        }
        return (0);
    }

    /// <summary>
    /// A null prototype, or one that is hidden or flagged m_noUse, makes CreatShowAccordingClient
    /// return null, and that ID is skipped.
    /// </summary>
    List<SkillProtoShow> FindTransformSkill()
    {
        List<SkillProtoShow> list = new List<SkillProtoShow>();
        for (int i = 0; i < m_transformSkillList.Count; i++)
        {
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(m_transformSkillList[i]);
            SkillProtoShow proShow = CreatShowAccordingClient(skillProto);
            if (proShow != null)
            {
                list.Add(proShow);
            }
        }
        return list;
    }

    /// <summary>
    ///  找到被动技能
    /// </summary>
    List<SkillProtoShow> FindPassiveSkill()
    {
        // The complement of FindActiveSkill over the same 12 type values, so every type lands in
        // exactly one of the two lists.
        List<SkillProtoShow> list = new List<SkillProtoShow>();
        for (int i = 0; i < 12; ++i)
        {
            SkillType type = (SkillType)i;
            if (!Singleton<SkillManager>.Instance.IsActiveSkill(type))
            {
                list.AddRange(FindJobAndSkill(type));
            }
        }
        return list;

    }

    /// <summary>
    /// 设置技能的prefs值
    /// </summary>
    void SetSkillPrefs()
    {
        // Writes only while the current tick scene's state is World. If the scene or state cannot
        // be resolved, it does not return early and goes on to write. The key is the role ID
        // digits followed by the skill ID digits: role 1234 and skill 56 give "123456", the same
        // key ReadSkillPrefs builds. PlayerPrefs.Save runs once, after every mark is written.
        Common.GameManager.IGameScene tickScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (null != tickScene)
        {
            GameStateBase gameState = tickScene.GetCurrentState() as GameStateBase;
            if (null != gameState)
            {
                GameStateId stateId = gameState.GetStateId();
                if (stateId != GameStateId.World)
                {
                    return;
                }
            }
        }

        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                string lpId = lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();

                for (int i = 0; i < m_skillMark.Count; i++)
                {
                    string str = BuildString(m_skillMark[i]);
                    if (!string.IsNullOrEmpty(str))
                    {
                        StringBuilder stbuilder = StringUtils.newStringBuilder;
                        stbuilder.Append(lpId);
                        stbuilder.Append(m_skillMark[i].skillID);
                        string key = stbuilder.ToString();
                        PlayerPrefs.SetString(key, str);
                    }
                }
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Writes one mark with the same key scheme but does not flush. Callers call SetPrefsSave
    /// afterwards to persist.
    /// </summary>
    public void SetSkillPrefs(PelnoTra.LocalPlayer localPlayer, SkillMark skillMark)
    {
        if (localPlayer != null && localPlayer.props != null && skillMark != null)
        {
            string lpId = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
            string lpName = localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);

            string str = BuildString(skillMark);
            if (!string.IsNullOrEmpty(str))
            {
                StringBuilder stbuilder = StringUtils.newStringBuilder;
                stbuilder.Append(lpId);
                stbuilder.Append(skillMark.skillID);
                string key = stbuilder.ToString();
                PlayerPrefs.SetString(key, str);
            }

        }
    }

    public void SetPrefsSave()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 将对象的字段拼接成字符串
    /// </summary>
    string BuildString<T>(T t)
    {
        // Joins the ToString of each public field except skillID, each followed by '$', in
        // GetFields order. A mark whose only other field holds -1 gives "-1$". It returns null for
        // a type with no public fields and "" when skillID is the only one, and callers skip both.
        Type type = t.GetType();
        StringBuilder stbuild = StringUtils.newStringBuilder;
        FieldInfo[] fields = type.GetFields();
        if (fields.Length > 0)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i].Name != "skillID")
                {
                    stbuild.Append(fields[i].GetValue(t).ToString() + "$");
                }
            }
            return stbuild.ToString();
        }
        return null;
    }

    /// <summary>
    /// Linear search that returns the first mark with this ID, or null when none matches.
    /// </summary>
    public SkillMark GetSkillMask(int skillID)
    {
        for (int i = 0; i < m_skillMark.Count; i++)
        {
            if (m_skillMark[i].skillID == skillID)
            {
                return m_skillMark[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 添加skillMask，不重复添加
    /// </summary>
    public void AddSkillMask(SkillMark skillMark)
    {
        if (!m_skillMark.Contains(skillMark))
        {
            m_skillMark.Add(skillMark);
        }
    }

    /// <summary>
    /// 读取技能面板的prefs值
    /// </summary>
    void ReadSkillPrefs(PelnoTra.LocalPlayer lp)
    {
        // For each SkillInfo in the player's base skill table that has no mark yet, this loads the
        // saved string and turns it back into a SkillMark. The flag is set before the loop, so it
        // stays set even when no key exists for any skill. A skill gets a mark here only if its
        // saved string held at least one '$'-terminated value.
        if (lp != null)
        {
            DataTable dt = lp.skills.baseInfo;
            if (null != dt)
            {
                if (dt.GetArrayCount() > 0)
                {
                    if (null != lp.props)
                    {
                        m_readSkillMark = true;

                        string lpId = lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                        string lpName = lp.props.GetBaseProp<string>(RolebaseAttribute.Name);

                        for (int i = 0; i < dt.GetArrayCount(); i++)
                        {
                            Network.Messages.SkillInfo skillInfo = null;
                            if (dt.TryGet<Network.Messages.SkillInfo>(i, out skillInfo))
                            {
                                if (GetSkillMask((int)skillInfo.m_id) == null)
                                {
                                    SkillMark skillMask = new SkillMark();
                                    skillMask.skillID = (int)skillInfo.m_id;
                                    // Same key layout as the writers, role ID then skill ID with
                                    // no separator.
                                    string key = string.Format("{0}{1}", lpId, skillMask.skillID);
                                    string str = PlayerPrefs.GetString(key);

                                    List<string> values = new List<string>();
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        // Splits on '$'. Text after the last '$' is dropped and
                                        // empty segments are kept: "5$0.5$" gives ["5", "0.5"],
                                        // and "$3$" gives ["", "3"].
                                        int index = str.IndexOf("$");
                                        while (index != -1)
                                        {
                                            string temp = str.Substring(0, index);
                                            values.Add(temp);
                                            if (index + 1 > str.Length)
                                            {
                                                break;
                                            }
                                            str = str.Substring(index + 1);
                                            index = str.IndexOf("$");
                                        }
                                        if (values.Count > 0)
                                        {
                                            AssignField(skillMask, values);
                                            AddSkillMask(skillMask);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 主动技能栏的改变
    /// </summary>
    public void OnChangeInSkillSlot(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
    {
        // The code check limits this to the local player. The arguments are passed to the panel in
        // a new order: index, skillID, oldIndex, oldID, mark.
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (lp.code == code)
                {
                    SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
                    if (null != skillPanel)
                    {
                        skillPanel.reLoadSkillSlotItem(SkillTypeMark.Active, index, skillID, oldIndex, oldID, mark);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reloads whatever the owner of the change, since the handler gets no character to compare.
    /// </summary>
    private void OnChangeTransformLevel(int oldLevel, int newLevel, bool isInit)
    {
        SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
        if (null != skillPanel)
        {
            skillPanel.ReLoadTransformSkill();
        }
    }

    /// <summary>
    /// 被动技能栏的改变
    /// </summary>
    public void OnChangePaSkillSlot(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID)
    {
        // Same path as OnChangeInSkillSlot, but tagged as a passive slot.
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (lp.code == code)
                {
                    SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
                    if (null != skillPanel)
                    {
                        skillPanel.reLoadSkillSlotItem(SkillTypeMark.Passive, index, skillID, oldIndex, oldID, mark);
                    }
                }
            }
        }
    }

    public void OnChangeTransformSkillSlot(ulong code, uint index, uint mark, uint oldIndex,
    uint oldID, uint skillID)
    {
        // Same path as OnChangeInSkillSlot, but tagged as a transform slot.
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (lp.code == code)
                {
                    SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
                    if (null != skillPanel)
                    {
                        skillPanel.reLoadSkillSlotItem(SkillTypeMark.TransformSkill, index, skillID, oldIndex, oldID, mark);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets int, float and string fields from values by position. Fields of any other type are left
    /// alone but still use up their position in values. An int or float that fails to parse is
    /// written as 0, and a field with no matching value keeps its current value. With fields
    /// (skillID, x:int, y:float) and values ["3", "abc"], x becomes 3 and y becomes 0.
    /// </summary>
    public void AssignField<T>(T t, List<string> values)
    {
        if (null != t)
        {
            if (null != values)
            {
                Type type = t.GetType();
                FieldInfo[] fields = type.GetFields();
                if (fields.Length <= 0)
                {
                    return;
                }
                for (int i = readPrefsBeginIndex; i < fields.Length; i++)
                {
                    int index = i - readPrefsBeginIndex;
                    if (!fields[i].IsPrivate)
                    {
                        FieldInfo field = fields[i];
                        Type fieldType = field.FieldType;
                        if (fieldType == typeof(int))
                        {
                            int intVar = 0;
                            if (values.Count > index)
                            {
                                int.TryParse(values[index], out intVar);
                                fields[i].SetValue(t, intVar);
                            }
                        }
                        else if (fieldType == typeof(float))
                        {
                            float floatVar = 0f;
                            if (values.Count > index)
                            {
                                float.TryParse(values[index], out floatVar);
                                fields[i].SetValue(t, floatVar);
                            }
                        }
                        else if (fieldType == typeof(string))
                        {
                            if (values.Count > index)
                            {
                                fields[i].SetValue(t, values[index]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On a Level change for the local player, value is taken as the new level whatever
    /// relativeValue says. Each prototype of the player's class whose base level equals it and
    /// which has no mark yet gets a new mark with newMark -1. These marks are held in memory only
    /// until a SetSkillPrefs call writes them.
    /// </summary>
    public void AttributeChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.Level)
            {
                Dictionary<uint, SkillProtoClient> skillProtos = Singleton<SkillManager>.Instance.skillProtos;
                if (skillProtos != null)
                {
                    int characterCarrer = character.props.GetBaseProp<int>(RolebaseAttribute.Career);
                    // Career 5 is matched against skill class 16, the same mapping FindJobAndSkill
                    // applies.
                    if (characterCarrer == 5)
                    {
                        characterCarrer = 16;
                    }
                    foreach (SkillProtoClient skillpro in skillProtos.Values)
                    {
                        if (skillpro.m_baseLevel == value && (int)skillpro.m_skillClass == characterCarrer &&
                            GetSkillMask((int)skillpro.m_skillID) == null)
                        {
                            SkillMark skillMask = new SkillMark();
                            skillMask.skillID = (int)skillpro.m_skillID;
                            skillMask.newMark = -1;
                            AddSkillMask(skillMask);
                        }
                    }
                }
            }
        }
    }

    public void ShowGetSkillTip(uint skillId)
    {
        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
        // Only skills with m_hidden equal to 0 are passed to the guide panel.
        if (skillProto != null && skillProto.m_hidden == 0)
        {
            Singleton<PanelLogicManager>.Instance.guidePanelLogic.AddSkillGuild(skillId);
        }
    }

    /// <summary>
    /// 初始化被动技能栏
    /// </summary>
    public void OnInitPassiveSkillSlot(ulong code)
    {

    }

    /// <summary>
    /// 初始化主动技能栏
    /// </summary>
    public void OnInitInitiativeSkillSlot(ulong code)
    {

    }

    /// <summary>
    /// 初始化变身技能栏
    /// </summary>
    public void OnInitTransformSkillSlot(ulong code)
    {

    }

    public void OnInitSkill(PelnoTra.Character owner)
    {
        // Lets prefs load when the skill list arrives if Initialize read nothing earlier. The
        // owner argument is not checked.
        if (!m_readSkillMark)
        {
            ReadSkillPrefs();
        }
    }

    public void OnChangeSkill(ulong code, uint skillID)
    {
        // Passes the changed skill ID to the panel only when the signal's code matches the local
        // player.
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (lp.code == code)
                {
                    SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
                    if (null != skillPanel)
                    {
                        skillPanel.reLoadChangedSKill(skillID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据数据表数据生成显示用的技能数据
    /// </summary>
    SkillProtoShow CreatShowAccordingClient(SkillProtoClient skillProto)
    {
        // Returns null for a null prototype, for a nonzero m_hidden, or when m_noUse is set.
        // Otherwise it copies the display fields into a new SkillProtoShow, so later edits to the
        // description do not touch the prototype's own field.
        SkillProtoShow skillShow = null;
        if (skillProto != null)
        {
            if (skillProto.m_hidden == 0 && !skillProto.m_noUse)
            {
                skillShow = new SkillProtoShow();
                skillShow.m_skillID = skillProto.m_skillID;
                skillShow.m_skillIcon = skillProto.m_skillIcon;
                skillShow.m_skillName = skillProto.m_skillName;
                skillShow.m_skillDesc = skillProto.m_skillDesc;
                skillShow.m_skillType = skillProto.m_skillType;
                skillShow.m_hidden = skillProto.m_hidden;
                skillShow.m_baseLevel = skillProto.m_baseLevel;
                skillShow.m_skillData = skillProto.m_skillData;

            }
        }
        return skillShow;
    }
    /// <summary>
    /// 根据技能职业和种类筛选并生成技能数据
    /// </summary>
    public List<SkillProtoShow> FindJobAndSkill(SkillType type)
    {
        // First collects every prototype whose class matches the player's career, with career 5
        // treated as 16, then drops those of other types. The result is an empty list, not null,
        // when there is no scene or local player.
        List<SkillProtoShow> obj = new List<SkillProtoShow>();
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                Dictionary<uint, SkillProtoClient> protoList = Singleton<SkillManager>.Instance.skillProtos;
                int career = lp.props.GetBaseProp<int>(RolebaseAttribute.Career);

                if (career == 5)
                {
                    career = 16;
                }

                foreach (uint value in protoList.Keys)
                {
                    SkillProtoClient skilltem = Singleton<SkillManager>.Instance.GetSkillProto(value);
                    if ((uint)(int)skilltem.m_skillClass == career)
                    {
                        SkillProtoShow skillShow = CreatShowAccordingClient(skilltem);
                        if (skillShow != null)
                        {
                            obj.Add(skillShow);
                        }
                    }
                }
                if (obj.Count != 0)
                {
                    // Walks backwards so that RemoveAt never shifts an entry that has not been
                    // checked yet.
                    for (int i = obj.Count; i > 0; --i)
                    {
                        if (obj[i - 1].m_skillType != type)
                        {
                            obj.RemoveAt(i - 1);
                        }
                    }
                }
            }

        }
        return obj;
    }

    /// <summary>
    /// 替换描述文字中的数值
    /// </summary>
    void ReplaceDesc(List<SkillProtoShow> skillProList)
    {
        // Fills placeholders from each skill's own m_skillData at the player's current level,
        // since level is left at 0.
        if (skillProList != null)
        {
            if (skillProList.Count > 0)
            {
                for (int i = 0; i < skillProList.Count; i++)
                {
                    string str = skillProList[i].m_skillDesc;
                    skillProList[i].m_skillDesc = NewReplaceString(str, skillProList[i].m_skillData);
                }
            }
        }
    }

    /// <summary>
    /// 替换数值
    /// </summary>
    static public string NewReplaceString(string descString, DataTable SkillData, int level = 0, int nextLv = 0)
    {
        // The nth brace pair, found as the first '{' and first '}' in the current text, is filled
        // from row n of SkillData. The loop ends once a pass leaves no braces. With row 0 as type
        // 1, value 5, digit 2 and level 4, "Heals {b} HP" becomes "Heals 11 HP". When nextLv is
        // nonzero and differs from level, the next-level value follows in green colour markup. A
        // null or empty description returns "".
        int index = 0;
        if (!string.IsNullOrEmpty(descString))
        {
            int beginIndex = descString.IndexOf("{");
            int endIndex = descString.IndexOf("}");
            while (beginIndex != -1 && endIndex != -1)
            {
                string expression = descString.Substring(beginIndex + 1, endIndex - beginIndex - 1);
                string expressionBack = expression.Clone() as string;
                int numLite = AnalyticalString(expression, index, SkillData, level);
                expressionBack = "{" + expressionBack + "}";
                StringBuilder sb = StringUtils.newStringBuilder;
                sb.Append(descString.Substring(0, beginIndex));
                sb.Append(numLite.ToString());
                if (nextLv != 0 && nextLv != level)
                {
                    sb.Append("[00ff00](" + Texts.GetText_S(TextDef.SkillDesc_upgrade));
                    sb.Append(AnalyticalString(expression, index, SkillData, nextLv));
                    sb.Append(")[-]");
                }
                sb.Append(descString.Substring(endIndex + 1, descString.Length - endIndex - 1));
                string newStyleString = sb.ToString();
                descString = newStyleString;

                beginIndex = descString.IndexOf("{");
                endIndex = descString.IndexOf("}");
                index++;
            }
            return descString;
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads row index of skillData as [type, value, digit]. The level is the local player's Level
    /// unless lv is greater than 0. Only the names "a" (the value times 100, truncated) and "b"
    /// (truncated) give a nonzero result. Other names, other types, or no local player give 0.
    /// </summary>
    static private int AnalyticalString(string expression, int index, DataTable skillData, int lv = 0)
    {
        int result = 0;
        float number = 0f;
        if (null != skillData)
        {
            DataTable dt = null;
            if (skillData.TryGet(index, out dt))
            {
                float type;
                float value, digit = 0;
                if (dt.TryGet(0, out type) &&
                    dt.TryGet(1, out value) &&
                    dt.TryGet(2, out digit))
                {
                    if (WorldState.activeScene != null)
                    {
                        PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
                        if (lp != null)
                        {
                            int characterLevel = lp.props.GetBaseProp<int>(RolebaseAttribute.Level);

                            if (lv > 0)
                            {
                                characterLevel = lv;
                            }
                            if (type == 1)
                            {
                                // Both numbers are rounded to thousandths so that level growth is
                                // added in integers: value 5 and digit 2 at level 4 give 5000 + 3
                                // * 2000 = 11000, that is 11.0.
                                int v1 = (int)(value * 1000 + 0.5f);
                                int v2 = (int)(digit * 1000 + 0.5f);
                                v1 += (characterLevel - 1) * v2;
                                number = v1 / 1000.0f;
                            }
                            else if (type == 2)
                            {
                                // Type 2 adds to value the IndexGrowth column for this level
                                // chosen by digit. A digit outside 1 to 20 adds 0, and a level
                                // with no IndexGrowth entry leaves number at 0.
                                IndexGrowth indexGrowth = IndexGrowth.Get(characterLevel);
                                if (indexGrowth != null)
                                {
                                    float temp = 0;
                                    switch ((int)digit)
                                    {

                                        case 1:
                                            temp = indexGrowth.Index1;
                                            break;
                                        case 2:
                                            temp = indexGrowth.Index2;
                                            break;
                                        case 3:
                                            temp = indexGrowth.Index3;
                                            break;
                                        case 4:
                                            temp = indexGrowth.Index4;
                                            break;
                                        case 5:
                                            temp = indexGrowth.Index5;
                                            break;
                                        case 6:
                                            temp = indexGrowth.Index6;
                                            break;
                                        case 7:
                                            temp = indexGrowth.Index7;
                                            break;
                                        case 8:
                                            temp = indexGrowth.Index8;
                                            break;
                                        case 9:
                                            temp = indexGrowth.Index9;
                                            break;
                                        case 10:
                                            temp = indexGrowth.Index10;
                                            break;
                                        case 11:
                                            temp = indexGrowth.Index11;
                                            break;
                                        case 12:
                                            temp = indexGrowth.Index12;
                                            break;
                                        case 13:
                                            temp = indexGrowth.Index13;
                                            break;
                                        case 14:
                                            temp = indexGrowth.Index14;
                                            break;
                                        case 15:
                                            temp = indexGrowth.Index15;
                                            break;
                                        case 16:
                                            temp = indexGrowth.Index16;
                                            break;
                                        case 17:
                                            temp = indexGrowth.Index17;
                                            break;
                                        case 18:
                                            temp = indexGrowth.Index18;
                                            break;
                                        case 19:
                                            temp = indexGrowth.Index19;
                                            break;
                                        case 20:
                                            temp = indexGrowth.Index20;
                                            break;
                                    }
                                    number = value + temp;
                                }
                            }
                        }
                        if (type == 1 || type == 2)
                        {
                            // "a" reads the number as a fraction shown as a percentage: 0.25
                            // becomes 25.
                            if (string.Equals(expression, "a"))
                            {
                                number *= 100;
                                result = (int)number;
                            }
                            else if (string.Equals(expression, "b"))
                            {
                                result = (int)number;
                            }
                        }
                    }
                }
            }
        }

        return result;
    }
    /// <summary>
    /// 替换描述文字中的数值
    /// </summary>
    void ReplaceDesc(List<SkillProtoShow> skillProList, PelnoTra.Character character)
    {
        if (skillProList != null)
        {
            if (skillProList.Count > 0)
            {
                for (int i = 0; i < skillProList.Count; i++)
                {
                    string str = skillProList[i].m_skillDesc;
                    skillProList[i].m_skillDesc = ReplaceString(str, character);
                }
            }
        }
    }

    /// <summary>
    /// 替换lua表达式的值
    /// </summary>
    static public string ReplaceString(string descString)
    {
        // Returns null, not "", when there is no local player. The two-argument overload returns
        // "" for empty input.
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                return ReplaceString(descString, lp);
            }
        }
        return null;
    }

    /// <summary>
    /// 替换lua表达式的值
    /// </summary>
    static public string ReplaceString(string descString, PelnoTra.Character character)
    {
        // Takes the text between the first '{' and the first '}', evaluates it, and replaces every
        // copy of that exact brace pair in one step with string.Replace, so repeated placeholders
        // are filled together.
        if (!string.IsNullOrEmpty(descString))
        {
            int beginIndex = descString.IndexOf("{");
            int endIndex = descString.IndexOf("}");
            while (beginIndex != -1 && endIndex != -1)
            {
                string expression = descString.Substring(beginIndex + 1, endIndex - beginIndex - 1);
                string expressionBack = expression.Clone() as string;
                int numLite = AnalyticalString(expression, character);
                expressionBack = "{" + expressionBack + "}";
                string newStyleString = descString.Replace(expressionBack, numLite.ToString());
                descString = newStyleString;

                beginIndex = descString.IndexOf("{");
                endIndex = descString.IndexOf("}");

            }
            return descString;
        }
        return string.Empty;
    }

    /// <summary>
    /// 解析lua表达式
    /// </summary>
    static private int AnalyticalString(string expression, PelnoTra.Character character)
    {
        // Attribute names wrapped in braces become Lua locals. "{Level}*10" for a level-30
        // character becomes the chunk "local Level = 30 return Level*10", which gives 300.
        string sourceString = expression.Clone() as string;
        string targetString = expression.Clone() as string;
        List<string> valueList = new List<string>();

        StringBuilder stb = StringUtils.newStringBuilder;
        int result = 0;
        int beginIndex = sourceString.IndexOf("{");
        int endIndex = sourceString.IndexOf("}");
        while (beginIndex != -1 && endIndex != -1)
        {
            string numLit = sourceString.Substring(beginIndex + 1, endIndex - beginIndex - 1);
            valueList.Add(numLit);
            string numLite = "{" + numLit + "}";
            targetString = targetString.Replace(numLite, numLit);
            sourceString = sourceString.Substring(endIndex + 1);
            beginIndex = sourceString.IndexOf("{");
            endIndex = sourceString.IndexOf("}");
        }

        for (int i = 0; i < valueList.Count; i++)
        {
            // Enum.Parse is case-sensitive and throws for a name that is not a RolebaseAttribute
            // member.
            object temp = Enum.Parse(typeof(RolebaseAttribute), valueList[i]);
            if (temp != null)
            {
                int characterAttribution = 0;
                // With no character, every attribute is declared as 0.
                if (character != null)
                {
                    characterAttribution = character.props.GetBaseProp<int>((RolebaseAttribute)(int)temp);
                }
                stb.Append(string.Format("local {0} = {1}", valueList[i], characterAttribution) + " ");
            }
        }
        // With no braced names, Lua is not called and the result is 0.
        if (stb.Length != 0)
        {
            string valueString = stb + string.Format("return {0}", targetString);
            result = LuaDatabase.sharedInstance.QueryStringValue<int>(valueString);
        }
        return result;
    }

    /// <summary>
    /// Ascending by skill ID. Unlike SortByBaseLevel it does not accept null entries.
    /// </summary>
    int SortSkillPro(SkillProtoShow a, SkillProtoShow b)
    {
        if (a.m_skillID < b.m_skillID)
        {
            return (-1);
        }
        else if (a.m_skillID > b.m_skillID)
        {
            return (1);
        }

        return (0);
    }

    /// <summary>
    /// 发送添加请求
    /// </summary>
    public bool SendAddSkillToSlot(uint skillId, uint slotIndex)
    {
        // Returns true only when a request went out, not when the server has accepted it; the
        // outcome comes back through the slot-change signals. A skill in cooldown is refused with
        // a prompt. So is one whose nonzero conflict group already has a skill in the matching
        // table, with the prompt naming that skill.
        bool isSend = false;
        if (WorldState.activeScene != null)
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                if (!lp.skills.IsSkillInCD((int)skillId))
                {
                    SkillProtoClient item = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                    if (item.m_confictGroup != 0)
                    {
                        DataTable dt = null;
                        // Active skill types are checked against the initiative slot table and all
                        // others against the passive one.
                        if (Singleton<SkillManager>.Instance.IsActiveSkill(item.m_skillType))
                        {
                            dt = lp.skills.initiative;
                        }
                        else
                        {
                            dt = lp.skills.passive;
                        }
                        SkillProtoClient skillConflict = lp.skills.IsAlreadyExistGroup(dt, item);
                        if (skillConflict != null)
                        {
                            string des = string.Format(Texts.GetText_S(TextDef.SkillConflictHint), skillConflict.m_skillName);
                            Manager.Instance.MessagePanel(MsgType.SystemPrompt, des);
                            return isSend;
                        }

                    }
                    Network.Messages.U2GS_ChangeSkillSlotRequest u2gs_cssr = new Network.Messages.U2GS_ChangeSkillSlotRequest();
                    Network.Messages.SkillSlotInfo ssi = new Network.Messages.SkillSlotInfo();

                    ssi.m_skillID = skillId;
                    u2gs_cssr.m_skillType = (sbyte)item.m_skillType;
                    ssi.m_index = slotIndex;
                    // Change type 0 adds a skill; SendReomveSkillFromSlot uses 1 to remove it.
                    u2gs_cssr.m_changeType = 0;
                    u2gs_cssr.m_changeSkillInfo = ssi;

                    Network.Networker.Instance.SendMessage(u2gs_cssr);

                    isSend = true;
                }
                else
                {
                    string des = Locale.TextManager.GetText_S(TextDef.SkillConflictCD);
                    Manager.Instance.MessagePanel(MsgType.SystemPrompt, des);
                }
            }
        }
        return isSend;
    }
    /// <summary>
    /// 发送移除技能请求
    /// </summary>
    public bool SendReomveSkillFromSlot(uint skillId, uint slotIndex)
    {
        // Like SendAddSkillToSlot but with no conflict-group check. It also refuses while the
        // player is in combat, and that check comes before the cooldown check.
        bool isSend = false;
        PelnoTra.Scene scene = WorldState.activeScene;
        if (null != scene)
        {
            PelnoTra.LocalPlayer localPlayer = scene.GetLocalPlayer();
            if (null != localPlayer)
            {
                if (!localPlayer.props.IsInCombatState())
                {
                    if (!localPlayer.skills.IsSkillInCD((int)skillId))
                    {
                        SkillProtoClient item = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                        Network.Messages.U2GS_ChangeSkillSlotRequest u2gs_cssr = new Network.Messages.U2GS_ChangeSkillSlotRequest();
                        Network.Messages.SkillSlotInfo ssi = new Network.Messages.SkillSlotInfo();

                        ssi.m_skillID = skillId;
                        u2gs_cssr.m_skillType = (sbyte)item.m_skillType;
                        ssi.m_index = slotIndex;
                        u2gs_cssr.m_changeType = 1;
                        u2gs_cssr.m_changeSkillInfo = ssi;

                        Network.Networker.Instance.SendMessage(u2gs_cssr);

                        isSend = true;
                    }
                    else
                    {
                        string des = Locale.TextManager.GetText_S(TextDef.SkillConflictCD);
                        Manager.Instance.MessagePanel(MsgType.SystemPrompt, des);
                    }
                }
                else
                {
                    string des = Locale.TextManager.GetText_S(TextDef.FightState);
                    Manager.Instance.MessagePanel(MsgType.SystemPrompt, des);
                }
            }
        }
        return isSend;
    }

    void OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner)
    {
        // Slot-opening signals for characters other than the local player are ignored.
        if (null != owner)
        {
            if (owner.IsLocalPlayer())
            {
                SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.GetSkillPanel();
                if (null != skillPanel)
                {
                    skillPanel.OpenSkillSlotItem(type, slotIndex);
                }
            }
        }
    }

}
