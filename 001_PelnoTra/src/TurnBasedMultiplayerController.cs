/*
 * Plays back a server-simulated turn-based pet battle on the client. Initialize loads a
 * battlefield prefab and maps each camp's numbered spawn points into m_slots; a parallel m_groups
 * list holds the actor code standing on each point, with 0 meaning empty, and CreateActor fills
 * those slots. Reports arrive through AddBattleMsg into m_msgList. After a three-second countdown,
 * Tick turns one report at a time into text commands queued per actor in m_cmds, then gives each
 * idle actor its next command. Once the turn is flagged over and everything is idle, EndBattle
 * notifies the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using UnityEngine;
using MountAndPet;
using Database;
using PelnoTra;
using Network;
using Network.Messages;
using PelnoTra.TurnBasedActor;

[ExecuteInEditMode]
public class RoundBattleSequence
{
    public ulong code = 0UL;
    public TurnBattleInit initData = null;
}

public class TurnBasedMultiplayerController : MonoBehaviour
{
    #region Private Const Field
    /// <summary>表演消息等待超时时间，秒为单位</summary>
    private const float m_requestMsgWaitTimeConst = 3f;

    private const int m_countDownTimeConst = 3;

    /// <summary>单次请求消息量</summary>
    private const int m_requestMsgNum = 7;

    /// <summary>持续请求消息最小阈值</summary>
    private const int m_minMsgNumToRequestMsg = 2;

    /// <summary>
    /// Subtracted from the sum of both body radii in Move, so an attacker stops half a unit inside
    /// touching distance; the worked example is in Move.
    /// </summary>
    private const float m_moveRadiusCorrect = 0.5f;

    /// <summary>战场 prefab 资源路径</summary>
    private const string m_battleFieldPath = "Prefab/TBMBattleField";
    #endregion Private Const Field

    #region Private Field
    /// <summary>
    /// Every actor by instance code. Tick updates each entry here, including actors created
    /// directly by CreateMonster or CreatePet without a slot.
    /// </summary>
    private Dictionary<ulong, Character> m_actors;

    /// <summary>
    /// Pending command strings per actor code. FetchCmd takes them from the front, so one actor's
    /// commands play in the order they were queued.
    /// </summary>
    private Dictionary<ulong, ListString> m_cmds;

    /// <summary>
    /// m_groups 根据阵营与位置查找角色唯一编码（instance code）
    /// 如: m_groups[阵营][站位] = actor.code
    /// </summary>
    private List<ulong>[] m_groups;

    /// <summary>
    /// m_slots 根据阵营与位置查找对应的坐标点
    /// 如: m_slots[阵营][站位] = 坐标点对象
    /// </summary>
    private List<Transform>[] m_slots;

    /// <summary>从战报列表取出的消息</summary>
    private List<TrunBattleResult> m_msgList = new List<TrunBattleResult>();

    private Scene m_scene = null;

    private Transform m_battlefield = null;

    /// <summary>
    /// Local offset of the battlefield prefab under this object's transform.
    /// </summary>
    private Vector3 m_battleFiledPos = new Vector3(-9, -1.6f, -250f);

    public bool initialized = false;
    #endregion Private Field;
    /// <summary>
    /// The actor that most recently started a command. CheckCmdDone waits on it before translating
    /// the next report, and IsBattleEnd requires it to be set.
    /// </summary>
    private Character m_nowRunMan = null;

    /// <summary>已发送等待战报时间</summary>
    private float m_requestMsgWaitTime;

    /// <summary>模拟战斗是否已经看完战斗结果</summary>
    private bool m_isHandleEnd = false;

    /// <summary>客户端本场战斗开始时间</summary>
    private double m_countDownTime = 0;

    /// <summary>本轮战斗表演是否完成</summary>
    public bool m_thisTurnOver = false;

    /// <summary>
    /// Set from outside through missleEnd. While it is false and an actor is current, no further
    /// report is translated and the battle cannot end.
    /// </summary>
    private bool m_missleEnd = true;

    /// <summary>
    /// Starts at 0 and Uninitialize never resets it, so codes keep rising across battles.
    /// </summary>
    private uint m_codeGen = 0;
    #region Public Static Field and Property

    /// <summary>技能与返回结果分割符</summary>
    public static string inSkillRetMark = "$";

    /// <summary>技能返回结果之间的分割符</summary>
    public static string BetweenSkillRetMark = "&";
    #endregion Public Static Field and Property

    public bool missleEnd
    {
        get { return m_missleEnd; }
        set { m_missleEnd = value; }
    }

    /// <summary>
    /// Write-only. Setting it true stops further report requests and lets IsBattleEnd succeed.
    /// </summary>
    public bool thisTurnOver
    {
        set { m_thisTurnOver = value; }
    }
    #region Public Method

    public bool Initialize(Scene scene, int groupscount)
    {
        initialized = true;
        m_scene = scene;
        thisTurnOver = false;
        m_isHandleEnd = false;
        m_missleEnd = true;
        // 客户端战斗开始倒计时
        m_countDownTime = GameTime.GetNowTimeMillisecond();
        // 表演消息等待超时时间
        m_requestMsgWaitTime = 0f;

        // Reports from an earlier battle are discarded, and m_requestMsgWaitTime was just zeroed,
        // so CheckRequestCmd(0) below sends a request at once.
        if (m_msgList != null)
        {
            m_msgList.Clear();
        }

        // The actor and command maps are reused when they already exist; only Uninitialize sets
        // them to null.
        if (m_actors == null)
        {
            m_actors = new Dictionary<ulong, Character>();
        }

        if (m_cmds == null)
        {
            m_cmds = new Dictionary<ulong, ListString>();
        }

        // With groupscount of 0 or less, no battlefield is loaded and the camp arrays are left as
        // they were.
        if (groupscount > 0)
        {
            // 阵营
            m_groups = new List<ulong>[groupscount];
            for (int idx = 0; idx < groupscount; idx++)
            {
                m_groups[idx] = new List<ulong>();
            }

            //创建战场
            PelroTo.ResHolder rh = PelroTo.GameAssetsLoader.LoadModelFromFile(m_battleFieldPath);
            GameObject battleField = rh.go;
            if (battleField != null)
            {
                // Parenting under this object makes m_battleFiledPos a local offset and makes the
                // battlefield follow this object.
                battleField.transform.parent = this.transform;
                m_battlefield = battleField.transform;
                m_battlefield.localPosition = m_battleFiledPos;

                //初始化坐标点数据
                m_slots = new List<Transform>[groupscount];
                // Camps are looked up as groups/group1, groups/group2 and so on, and points as
                // point1 up to point10. Both are numbered from 1 in the prefab, while the arrays
                // are indexed from 0.
                string camp_header = "groups/group";
                //循环以创建阵营
                for (int itrCamp = 0; itrCamp < groupscount; itrCamp++)
                {
                    string camp = string.Format("{0}{1}", camp_header, itrCamp + 1);

                    Transform camp_trans = m_battlefield.FindChild(camp);
                    // A missing camp node drops all slot data, which makes Initialize return
                    // false. Camps already filled in m_groups keep their entries.
                    if (camp_trans == null)
                    {
                        m_slots = null;
                        break;
                    }
                    //循环以初始化阵营的坐标点
                    for (int itrPoint = 0; itrPoint < 10; itrPoint++)
                    {
                        string point = string.Format("{0}/point{1}", camp, itrPoint + 1);
                        Transform point_trans = m_battlefield.FindChild(point);
                        // Points stop at the first missing number, so a camp with point1 to point6
                        // gets six slots even if point8 exists.
                        if (point_trans == null)
                        {
                            break;
                        }

                        if (m_slots[itrCamp] == null)
                        {
                            m_slots[itrCamp] = new List<Transform>();
                        }
                        m_slots[itrCamp].Add(point_trans);
                        // Each point also reserves an empty code 0 in m_groups, which keeps both
                        // lists the same length. For two camps of six points each, both arrays end
                        // up as two lists of six entries.
                        m_groups[itrCamp].Add((ulong)0);
                    }

                    m_slots[itrCamp].TrimExcess();
                    m_groups[itrCamp].TrimExcess();
                }
            }
        }

        HideUIPanel();
        //播放倒计时
        SetBattleCountdown();
        //立即请求一次消息
        CheckRequestCmd(0);
        // 关闭战后结果面板
        SinglePanelMgr.ClosePanel<PetRoundBattleResultPanel>();

        // True only when both camp arrays exist with exactly one entry per requested camp.
        return m_groups != null && m_groups.Length == groupscount && m_slots != null && m_slots.Length == groupscount;
    }

    /// <summary>
    /// Uninitializes every actor before dropping the maps and destroys the battlefield object last.
    /// m_codeGen and m_msgList are not touched here.
    /// </summary>
    public void Uninitialize()
    {
        if (m_slots != null)
        {
            // 清理坐标点
            for (int itr = 0; itr < m_slots.Length; itr++)
            {
                List<Transform> points = m_slots[itr];
                if (points != null)
                {
                    points.Clear();
                    points = null;
                }
            }
            m_slots = null;
        }

        if (m_actors != null)
        {
            // 清理所有角色
            foreach (KeyValuePair<ulong, Character> item in m_actors)
            {
                item.Value.Uninitialize();
            }
            m_actors.Clear();
            m_actors = null;
        }

        if (m_groups != null)
        {
            // 清理所有角色对应的唯一编码
            for (int itr = 0; itr < m_groups.Length; itr++)
            {
                List<ulong> codes = m_groups[itr];
                if (codes != null)
                {
                    codes.Clear();
                    codes = null;
                }
            }
            m_groups = null;
        }

        if (m_cmds != null)
        {
            // 清理所有角色对应的动作列表
            m_cmds.Clear();
            m_cmds = null;
        }

        m_scene = null;
        initialized = false;

        m_nowRunMan = null;
        thisTurnOver = false;
        m_isHandleEnd = false;
        m_countDownTime = 0;
        m_requestMsgWaitTime = 0f;
        m_missleEnd = true;
        if (m_battlefield != null)
        {
            m_battlefield.parent = null;
            Destroy(m_battlefield.gameObject);
            m_battlefield = null;
        }
    }

    /// <summary>隐藏除战斗界面外 UI 界面</summary>
    private void HideUIPanel()
    {
        if (Singleton<UIManager>.Instance != null)
        {
            Singleton<UIManager>.Instance.HideAll();
        }
    }

    /// <summary>显示本系统隐藏的 UI 界面集</summary>
    private void ShowUIPanel()
    {
        if (Singleton<UIManager>.Instance != null)
        {
            Singleton<UIManager>.Instance.ShowAll();
        }
    }

    /// <summary>设置表演倒计时</summary>
    public void SetBattleCountdown()
    {
        // Shows a three-second countdown, which matches the 3000 ms that Tick waits after
        // Initialize records m_countDownTime.
        Singleton<PanelLogicManager>.Instance.countDownPanelLogic.SetCountDown(true, DuelCountDownState.Start, 3);
    }

    /// <summary>
    /// 在指定阵营站位上创建角色
    /// </summary>
    /// <param name="camp">阵营：绑定在 m_groups[0] 或 m_groups[1] 子集</param>
    /// <param name="index">站位：m_groups[0] 或 m_groups[1] 指定阵营子集 ulong 列表下标</param>
    /// <returns>角色实例</returns>
    public Character CreateActor<T>(int camp, int index, uint id, string name)
    {
        // Returns null and leaves m_groups unchanged when the camp or index is out of range, the
        // slot has no spawn point, T is not handled, or creation fails.
        Character character = null;

        // 检查战场范围
        if (camp >= m_groups.Length || index < 0)
        {
            return character;
        }

        // 根据阵营查找绑定列表
        int campVolume = m_groups[camp].Count;
        // The slot must already exist in m_groups, and only points found by Initialize create
        // slots there.
        if (campVolume <= index)
        {
            return character;
        }

        // 查找对应站位的坐标点
        Transform spot = null;
        List<Transform> spots = m_slots[camp];
        if (spots.Count > index)
        {
            spot = spots[index];
        }
        if (spot == null)
        {
            return character;
        }

        Character actor = null;
        // T is matched by its full type name, so only PetActor and MonsterActor in
        // PelnoTra.TurnBasedActor create anything; T is not used otherwise.
        switch (typeof(T).ToString())
        {
            case "PelnoTra.TurnBasedActor.PetActor": // 宠物
                actor = CreatePet(id, name, spot.position.x, spot.position.z, spot);
                break;

            case "PelnoTra.TurnBasedActor.MonsterActor": // 怪物
                actor = CreateMonster(id, name, spot.position.x, spot.position.z, spot);
                break;
        }
        if (actor != null)
        {
            actor.props.SetBaseProp(RolebaseAttribute.Camp, (int)camp);
            // The slot now maps to the new code, overwriting any earlier occupant's code, though
            // that actor stays in m_actors. CreatePet and CreateMonster already added the new
            // actor, so the indexer below rewrites the same entry.
            m_groups[camp][index] = (ulong)actor.code;
            m_actors[actor.code] = actor;
            character = actor;
        }

        return character;
    }

    /// <summary>根据唯一编码查询角色实例</summary>
    /// <param name="code">唯一编码（instance code）</param>
    /// <returns>角色实例></returns>
    public Character GetActor(ulong code)
    {
        Character character = null;
        if (m_actors != null)
        {
            m_actors.TryGetValue(code, out character);
        }
        return character;
    }

    /// <summary>分析对战消息转换为角色绘制动作</summary>
    /// <param name="bResult">消息体</param>
    private void AnalysisBattleMsgToCmd(TrunBattleResult bResult)
    {
        // A null report, which FetchMsg returns when the list is empty, does nothing.
        if (bResult != null)
        {
            if (bResult.m_bl != null && bResult.m_bl.Count > 0)
            {
                // 战斗行动目标（取第一个被攻击目标信息：主目标）
                BeAttack beattack = bResult.m_bl[0];

                // Melee skills queue three commands for the attacker, in order: move next to the
                // main target, play the skill effect, then move back to its own slot. Skills with
                // a missile effect queue only the skill.
                bool needmove = SkillShouldMove(bResult.m_id);
                if (needmove)
                {
                    // 移动
                    Move((int)bResult.m_camp, (int)bResult.m_pos, (int)beattack.m_camp, (int)beattack.m_pos);
                }

                // 使用技能
                UseSkill(
                    (int)bResult.m_camp, (int)bResult.m_pos,
                    (int)beattack.m_camp, (int)beattack.m_pos,
                    (int)bResult.m_id, BuildSkillRet(bResult.m_bl));

                if (needmove)
                {
                    // 移动回原站位
                    MoveBack((int)bResult.m_camp, (int)bResult.m_pos);
                }

                //触发受击特效列表
                List<ulong> beAttackedActorList = new List<ulong>();
                // Every hit entry that resolves to an actor is reported here, not only the main
                // target.
                for (int itr = 0; itr < bResult.m_bl.Count; itr++)
                {
                    BeAttack beAttackedIfo = bResult.m_bl[itr];
                    Character beAttackedActor = GetActor((int)beAttackedIfo.m_camp, (int)beAttackedIfo.m_pos);
                    if (beAttackedActor != null)
                    {
                        beAttackedActorList.Add(beAttackedActor.code);
                    }
                }
                Game.Sig.PetRoundBattle.emit_BeAttackPets(beAttackedActorList);
            }

            // 发送信号：刷新行动回合数
            Game.Sig.PetRoundBattle.emit_PetBattleTurn(bResult.m_turn);
        }
    }

    /// <summary>
    /// Appends reports to the back of the queue and zeroes the wait timer. The next CheckRequestCmd
    /// can then ask for more at once if fewer than two reports are buffered.
    /// </summary>
    public void AddBattleMsg(List<TrunBattleResult> resluts)
    {
        if (resluts != null)
        {
            m_msgList.AddRange(resluts);
        }
        m_requestMsgWaitTime = 0f;
    }

    /// <summary>检查技能释放位置，是否需要跑动：如飞行道具技能释放无需跑动</summary>
    /// <param name="skillId">技能 id</param>
    private bool SkillShouldMove(uint skillId)
    {
        // An unknown skill id gives false, so the attacker stays in place.
        bool result = false;

        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);

        if (skillProto != null && string.IsNullOrEmpty(skillProto.m_missileSfx))
        {//技能不带飞行IFX
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Encodes each resolved target as its code, inSkillRetMark, its hp, then BetweenSkillRetMark.
    /// Targets with codes 3 and 5 and hp 120 and 0 give "3$120&amp;5$0&amp;", with a trailing
    /// separator. Targets whose slot holds no actor are left out.
    /// </summary>
    private string BuildSkillRet(List<BeAttack> resultList)
    {
        StringBuilder sb = new StringBuilder();

        if (resultList != null)
        {
            for (int itr = 0; itr < resultList.Count; itr++)
            {
                BeAttack beAttacked = resultList[itr];
                ulong code = TransformPosToCode((int)beAttacked.m_camp, (int)beAttacked.m_pos);
                if (code != 0)
                {
                    sb.Append(code);
                    sb.Append(inSkillRetMark);
                    sb.Append(beAttacked.m_hp);
                    sb.Append(BetweenSkillRetMark);
                }
            }
        }

        return sb.ToString();
    }

    /// <summary>位置信息转唯一编码（instance code）</summary>
    /// <param name="actorCamp">己方阵营：绑定在 m_groups[0] 或 m_groups[1] 子集</param>
    /// <param name="actorIndex">己方站位：m_groups[0] 或 m_groups[1] 指定阵营子集 ulong 列表下标</param>
    /// <returns>唯一编码（instance code）</returns>
    private ulong TransformPosToCode(int actorCamp, int actorIndex)
    {
        Character actor = GetActor(actorCamp, actorIndex);
        if (actor != null)
        {
            return actor.code;
        }

        // 0 stands for no actor, because GenCode starts handing out codes at 1.
        return 0;
    }

    /// <summary>
    /// 处理 Move 行动
    /// </summary>
    /// <param name="actorCamp">己方阵营：绑定在 m_groups[0] 或 m_groups[1] 子集</param>
    /// <param name="actorIndex">己方站位：m_groups[0] 或 m_groups[1] 指定阵营子集 ulong 列表下标</param>
    /// <param name="targetCamp">对方阵营：绑定在 m_groups[0] 或 m_groups[1] 子集</param>
    /// <param name="targetIndex">对方站位：m_groups[0] 或 m_groups[1] 指定阵营子集 ulong 列表下标</param>
    public void Move(int actorCamp, int actorIndex, int targetCamp, int targetIndex)
    {
        // Either side may be null here; in that case Move(Character, Character) queues nothing.
        Character actor = GetActor(actorCamp, actorIndex);
        Character target = GetActor(targetCamp, targetIndex);

        Move(actor, target);
    }

    /// <summary>
    /// 处理 MoveBack 行动
    /// </summary>
    /// <param name="actorCamp">己方阵营：绑定在 m_groups[0] 或 m_groups[1] 子集</param>
    /// <param name="actorIndex">己方站位：m_groups[0] 或 m_groups[1] 指定阵营子集 ulong 列表下标</param>
    public void MoveBack(int actorCamp, int actorIndex)
    {
        Character actor = GetActor(actorCamp, actorIndex);
        Transform slot = GetSlot(actorCamp, actorIndex);
        // Without a slot nothing is queued; MoveToPos handles a missing actor.
        if (slot == null)
        {
            return;
        }

        // The return move uses reset flag 1, while the approach in Move uses 0.
        MoveToPos(actor, new Vector2(
            slot.position.x,
            slot.position.z), 1);
    }

    /// <summary>
    /// 处理 UseSkill 动作
    /// </summary>
    public void UseSkill(
        int actorCamp, int actorIndex,
        int targetCamp, int targetIndex,
        int skillid, string skillret)
    {
        Character actor = GetActor(actorCamp, actorIndex);
        Character target = GetActor(targetCamp, targetIndex);

        if (actor == null || target == null)
        {
            return;
        }

        // Builds an animeffect command from the target's code, the skill id and the encoded hit
        // list from BuildSkillRet. The command is queued behind the actor's pending commands
        // rather than run now.
        string cmd = string.Format(
            "animeffect {0} {1} {2} {3}",
            1,
            target.code,
            skillid,
            skillret);

        ListString actorCmds = null;
        // Creates the actor's queue on first use; Move and MoveToPos follow the same pattern.
        if (!m_cmds.TryGetValue(actor.code, out actorCmds))
        {
            actorCmds = new ListString();
            m_cmds[actor.code] = actorCmds;
        }
        actorCmds.Add(cmd);
    }

    private bool CheckCmdDone()
    {
        bool checkResult = false;
        ListString cmds = null;

        // With no current actor, the next report may be read at once. Otherwise the actor's
        // controller must exist and be idle, its queue must be missing or empty, and missleEnd
        // must be true. Because && binds tighter than ||, missleEnd is checked only when an actor
        // is set.
        if (m_nowRunMan == null ||
            (
                (m_nowRunMan.actionCmdController != null && !m_nowRunMan.actionCmdController.IsActionExecuting())
                && (!m_cmds.TryGetValue(m_nowRunMan.code, out cmds) || cmds.Count == 0))
                && missleEnd)
        {
            checkResult = true;
        }

        return checkResult;
    }

    private bool IsBattleEnd()
    {
        // The battle ends only when thisTurnOver is set, every report is consumed, the last acting
        // actor is idle and missleEnd is true. If no actor has ever run a command, m_nowRunMan
        // stays null and this returns false.
        return m_thisTurnOver && m_msgList.Count == 0 &&
             m_nowRunMan != null && m_nowRunMan.actionCmdController != null && !m_nowRunMan.actionCmdController.IsActionExecuting() && m_missleEnd;
    }

    public void Tick(float deltatime)
    {
        // Nothing runs for 3000 ms after Initialize, while the countdown panel plays.
        if (GameTime.GetNowTimeMillisecond() - m_countDownTime < 3000)
        {
            return;
        }

        // At most one report is translated per tick, and only after the previous actor has
        // finished. The request timer also counts down only in these ticks.
        if (CheckCmdDone())
        {
            AnalysisBattleMsgToCmd(FetchMsg());
            CheckRequestCmd(deltatime);
        }

        bool existActing = false;
        // Camps are walked in order, and slots within each camp. When several actors start a
        // command in the same tick, the last one becomes m_nowRunMan.
        for (int itrGroup = 0; itrGroup < m_groups.Length; itrGroup++)
        {
            List<ulong> actors = m_groups[itrGroup];
            if (actors == null)
            {
                continue;
            }
            for (int idx = 0; idx < actors.Count; idx++)
            {
                ulong code = actors[idx];
                Character ch = null;
                m_actors.TryGetValue(code, out ch);
                if (ch == null)
                {
                    // A slot code with no live actor, for example after RemoveActor, still loses
                    // one queued command per tick, so its queue drains without being played.
                    if (code != 0)
                    {
                        FetchCmd(code);
                    }
                    continue;
                }
                // An actor gets a new command only when its controller is idle, so each actor runs
                // its queued commands one after another.
                if (ch.actionCmdController != null && !ch.actionCmdController.IsActionExecuting())
                {
                    string cmd = FetchCmd(code);
                    if (!string.IsNullOrEmpty(cmd))
                    {
                        existActing = true;
                        m_nowRunMan = ch;
                        ch.RunASMCmd(cmd);
                    }
                }
            }
        }

        // m_isHandleEnd makes EndBattle run once, and the check is skipped in any tick where an
        // actor started a command.
        if (!m_isHandleEnd && !existActing && IsBattleEnd())//战斗结束
        {
            m_isHandleEnd = true;
            EndBattle();
        }

        //刷新Monster
        List<ulong> monsterIDList = m_actors.Keys.ToList<ulong>();
        if (monsterIDList != null)
        {
            for (int idx = 0; idx < monsterIDList.Count; idx++)
            {
                Character ch = null;
                if (m_actors.TryGetValue(monsterIDList[idx], out ch) && ch != null && ch.transform != null)
                {
                    ch.Update(deltatime);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the monster id has no table row, Initialize fails, or any exception is
    /// thrown. After a failed Initialize, the partly built actor is uninitialized.
    /// </summary>
    public MonsterActor CreateMonster(uint monsterId, string name, float x, float z, Transform parent)
    {
        Database.Monster monsterProto = Database.Monster.Get((int)monsterId);
        if (monsterProto == null)
        {
            return null;
        }

        RoleLoader.MonsterInitInfo initInfo = new RoleLoader.MonsterInitInfo();
        initInfo.m_id = monsterId;
        initInfo.m_x = x;
        initInfo.m_z = z;
        // Speed is the table move speed times the pet_warspeed factor; for example, 4 × 1.5 gives
        // 6.
        initInfo.m_speed = monsterProto.MoveSpeed * GetConfSpeedUp();
        initInfo.m_code = GenCode();
        if (string.IsNullOrEmpty(name))
        {
            name = initInfo.MakeName();
        }

        try
        {
            MonsterActor monster = new MonsterActor();
            if (monster.Initialize(m_scene, initInfo))
            {
                monster.gameObject.name = name;
                monster.gameObject.transform.parent = parent;

                // The monster faces along the spawn point's forward direction.
                Vector3 toward = parent.position + parent.forward;
                monster.LookAtPosition(toward, false);
                monster.bodyScale = (float)monsterProto.ModelScal;
                // Registering here lets Tick update the monster even when it is never placed in a
                // slot.
                m_actors.Add(initInfo.m_code, monster);

                return monster;
            }
            monster.Uninitialize();
        }
        catch (Exception)
        {
        }

        return null;
    }

    public PetActor CreatePet(uint petId, string name, float x, float z, Transform parent)
    {
        Database.Pet petProto = Database.Pet.Get((int)petId);
        if (petProto == null)
        {
            return null;
        }

        RoleLoader.PetInitInfo initInfo = new RoleLoader.PetInitInfo();
        initInfo.m_id = petId;
        initInfo.m_x = x;
        initInfo.m_z = z;
        // Pets use RunSpeed scaled the same way, and take their animation speed and battle scale
        // from the pet table.
        initInfo.m_speed = petProto.RunSpeed * GetConfSpeedUp();
        initInfo.m_code = GenCode();
        if (string.IsNullOrEmpty(name))
        {
            name = initInfo.MakeName();
        }

        try
        {
            PetActor pet = new PetActor();
            if (pet.Initialize(m_scene, initInfo))
            {
                pet.gameObject.name = name;
                pet.gameObject.transform.parent = parent;
                Vector3 toward = parent.position + parent.forward;
                pet.LookAtPosition(toward, false);
                pet.moveSpeedScale = petProto.AnimSpeedScale;
                pet.bodyScale = petProto.petwarModelScale;
                m_actors.Add(initInfo.m_code, pet);

                return pet;
            }
            pet.Uninitialize();
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>配置文件读取速度倍率</summary>
    /// <returns>配置文件速度倍率</returns>
    private float GetConfSpeedUp()
    {
        // Reads the first parameter of the pet_warspeed setting as a float; without that setting
        // the factor is 1.
        GlobalSetup globalSetup = GlobalSetup.Get("pet_warspeed");
        if (globalSetup != null)
        {
            return globalSetup.setpara.Get<float>(0);
        }
        return 1f;
    }
    /// <summary>结束客户端战斗</summary>
    private void EndBattle()
    {
        Game.Sig.PetRoundBattle.emit_PetBattleOver();

        CloseCountDownPanel();

        // 发送战斗结束消息
        U2GS_RequestBattleEnd request = new U2GS_RequestBattleEnd();
        // The end request is sent only when the PetActivityManager instance exists, because it
        // supplies the battle type. The over signal and the panel close happen either way.
        if (Singleton<PetActivityManager>.Instance != null)
        {
            request.m_type = Singleton<PetActivityManager>.Instance.BattleType;
            Networker.Instance.SendMessage(request);
        }
    }
    /// <summary>关闭战斗倒计时面板</summary>
    private void CloseCountDownPanel()
    {
        if (Singleton<SinglePanelMgr>.Instance != null)
        {
            CountDownPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
            if (panel != null && Singleton<UIManager>.Instance != null)
            {
                Singleton<UIManager>.Instance.CloseScene(panel, true);
            }
        }
    }

    /// <summary>
    /// Restores the UI hidden by Initialize, then tears down actors, commands and the battlefield.
    /// </summary>
    public void CloseBattleFiled()
    {
        ShowUIPanel();
        Uninitialize();
    }

    void Awake()
    {
    }

    private uint GenCode()
    {
        // Pre-increment makes the first code 1, which leaves 0 free to mark an empty slot in
        // m_groups.
        return ++m_codeGen;
    }

    void OnDestroy()
    {
        // A battle still set up when this object is destroyed is skipped: the final result is
        // requested, the end request is sent, and everything is torn down.
        if (initialized)
        {
            SkipBattle();
            CloseBattleFiled();
        }
        else
        {
            Uninitialize();
        }
    }

    private void Move(Character actor, Character target)
    {
        if (actor == null || target == null)
        {
            return;
        }
        // The attacker stops on the edge of a circle around the target whose radius is both logic
        // radii minus m_moveRadiusCorrect. With radii 1.0 and 0.8 the radius is 1.3, so an
        // attacker at (0,0) and a target at (5,0) give a segment ending at the centre and a
        // crossing at (3.7,0). If the helper returns no point, the target's centre is used.
        Common.Math2d.Circle targetBound;
        targetBound.center = target.position2d;
        targetBound.radius = target.logicBodyRadius + actor.logicBodyRadius - m_moveRadiusCorrect;
        Common.Math2d.LineSegment segment;
        segment.start = actor.position2d;
        segment.end = targetBound.center;
        Vector2 pos = targetBound.center;
        Vector2[] points = Common.Math2d.Intersect_LineSegment_Circle(targetBound, segment);
        if (points != null && points.Length > 0)
        {
            pos = points[0];
        }
        // The 2D y value is passed as the second coordinate, with flag 0, unlike the 1 that
        // MoveBack uses.
        string cmd = string.Format("simplemove {0} {1} 0", pos.x, pos.y);

        ListString actorCmds = null;
        if (!m_cmds.TryGetValue(actor.code, out actorCmds))
        {
            actorCmds = new ListString();
            m_cmds[actor.code] = actorCmds;
        }
        actorCmds.Add(cmd);
    }

    private void MoveToPos(Character actor, Vector2 pos, uint resetflag = 0)
    {
        if (actor == null)
        {
            return;
        }
        // The third argument is resetflag, which defaults to 0; a null actor queues nothing.
        string cmd = string.Format("simplemove {0} {1} {2}", pos.x, pos.y, resetflag);
        ListString actorCmds = null;
        if (!m_cmds.TryGetValue(actor.code, out actorCmds))
        {
            actorCmds = new ListString();
            m_cmds[actor.code] = actorCmds;
        }
        actorCmds.Add(cmd);
    }

    private void UseSkill()
    {

    }

    /// <summary>获取对应阵营站位上的角色对象</summary>
    /// <param name="camp">阵营</param>
    /// <param name="index">绑定列表下标</param>
    /// <returns>角色对象</returns>
    private Character GetActor(int camp, int index)
    {
        Character character = null;
        // An out-of-range camp or index gives null. A slot holding code 0 also gives null, because
        // no actor is stored under 0.
        if (m_groups == null || m_groups.Length <= camp || m_groups[camp].Count <= index)
        {
            return character;
        }

        ulong code = m_groups[camp][index];
        m_actors.TryGetValue(code, out character);

        return character;
    }

    /// <summary>
    /// Removes only the map entry; the slot in m_groups keeps the code, and Tick then drains that
    /// code's commands.
    /// </summary>
    public void RemoveActor(ulong code)
    {
        if (m_actors != null && m_actors.ContainsKey(code))
        {
            m_actors.Remove(code);
        }

        // Clearing m_nowRunMan lets CheckCmdDone go on without waiting for the removed actor.
        if (m_nowRunMan != null && m_nowRunMan.code == code)
        {
            m_nowRunMan = null;
        }
    }
    #endregion Public Method

    #region Private Method

    /// <summary>取出战报消息</summary>
    /// <returns>战报消息</returns>
    private TrunBattleResult FetchMsg()
    {
        TrunBattleResult request = null;

        // Reports are consumed in arrival order from the front of the list.
        if (m_msgList.Count > 0)
        {
            request = m_msgList[0];
            m_msgList.RemoveAt(0);
        }

        return request;
    }

    /// <summary>根据阵营位置查找角色对应的站位坐标点</summary>
    /// <param name="camp">阵营</param>
    /// <param name="index">站位</param>
    /// <returns>站位坐标对象</returns>
    private Transform GetSlot(int camp, int index)
    {
        Transform slot = null;
        if (m_slots == null || m_slots.Length <= camp)
        {
            return slot;
        }

        List<Transform> camp_slots = m_slots[camp];
        if (camp_slots == null || camp_slots.Count <= index)
        {
            return slot;
        }

        slot = camp_slots[index];
        return slot;
    }

    /// <summary>根据唯一编码从 m_cmds 查找并取出已绑定的动作队列中的首位动作</summary>
    /// <param name="code">角色唯一编码（instance code）</param>
    /// <returns>动作命令</returns>
    private string FetchCmd(ulong code)
    {
        string cmd = string.Empty;

        ListString actorCmds = null;
        // An empty string means the code has no queue or the queue is empty, which Tick treats as
        // nothing to run.
        if (m_cmds.TryGetValue(code, out actorCmds) && actorCmds.Count != 0)
        {
            cmd = actorCmds[0];
            actorCmds.RemoveAt(0);
        }

        return cmd;
    }

    /// <summary>检查发送战报请求</summary>
    /// <param name="deltTime">调用间隔时间</param>
    private void CheckRequestCmd(float deltTime)
    {
        // 客户端等待表演回复超时控制
        if (m_requestMsgWaitTime > 0)
        {
            // The timer decreases only by the deltas of ticks in which CheckRequestCmd runs.
            m_requestMsgWaitTime -= deltTime;
        }
        // 持续请求战报
        if (m_requestMsgWaitTime <= 0 && !m_thisTurnOver && m_msgList.Count < m_minMsgNumToRequestMsg)
        {
            // 发送请求
            U2GS_RequestBattleAck request = new U2GS_RequestBattleAck();
            // Asks for seven reports whenever fewer than two are buffered, the turn is not over,
            // and no reply is awaited. AddBattleMsg zeroes the timer when a reply arrives;
            // otherwise another request goes out after 3 seconds of counted time.
            request.m_num = m_requestMsgNum;
            Networker.Instance.SendMessage(request);

            // 更新请求间隔时间
            m_requestMsgWaitTime = m_requestMsgWaitTime = m_requestMsgWaitTimeConst;
        }
    }
    /// <summary>跳过战斗</summary>
    public void SkipBattle()
    {
        // 请求模拟战斗的最终结果
        this.RequestEndBattleMsg();
        // 结束战斗并执行相关处理
        EndBattle();
    }
    /// <summary>请求模拟战斗的最终结果</summary>
    private void RequestEndBattleMsg()
    {
        U2GS_RequestBattleAck request = new U2GS_RequestBattleAck();
        request.m_num = 0;
        Networker.Instance.SendMessage(request);
    }
    #endregion Private Method
}
