/*
 * Keeps the client's roster of pets, built from the Pet config table and kept in step with server
 * messages. Initialize subscribes to attribute-change signals and binds one OnNetMessage overload
 * per message type. It then calls Init, which makes a node for each table row whose PetType is 0,
 * attaches growth-prop slots and configured skills, and sorts the nodes by quality, then ID.
 * Handlers overwrite node fields and rebuild the display attribute list through CalcBaseProps,
 * except for the current pet while it is in battle, and most handlers raise Sig.MountAndPet
 * signals for the UI. m_curBattleInfo, m_castResult and m_equipList carry state from one handler
 * to the next, and helpers derive battle value, assist bonuses and equipment growth from config
 * tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Locale;
using Database;
using PelnoTra;
using Game;
using MountAndPet;

namespace MountAndPet
{
	/// <summary>
	/// One shared instance; Initialize and Uninitialize pair the signal and message subscriptions,
	/// and Uninitialize drops the roster, the current pet and the last cast result.
	/// </summary>
	public class MAndPManager : Singleton<MAndPManager>
	{
		// Display formats of an attribute value (UIData.GetAttributrInfo): as an integer or as a percent.
		public enum PropsFormat
		{
			NORMAL = 0,
			PERCENT = 2,
		}

		//补丁号1509 设置模型特殊的旋转角度
		public const float MAPModelRotationY = -140f;

		public string[] QualityName = new string[] { "GemGrid_3", "GemGrid_3", "GemGrid_4", "GemGrid_7", "GemGrid_6", "GemGrid_8" };

		//非静态
		private List<MAPNode> m_mapetList = new List<MAPNode>();
		/// <summary>
		/// The pet treated as current: the last node whose status arrived at or above BattleNoIn.
		/// Handlers never set it back to null; only Uninitialize and Init do.
		/// </summary>
		private MAPNode m_curBattleInfo;
		/// <summary>
		/// Last skill-cast result from the server; the PetSkillReplace handler applies its
		/// old-to-new skill pairs and then empties its skill list.
		/// </summary>
		private GS2U_PetSkillCastResult m_castResult;
		/// <summary>
		/// Replaced wholesale by GS2U_PetEquipInfoList, patched slot by slot by GS2U_PetStrAck, and
		/// filled lazily with config defaults by EquipList while still null.
		/// </summary>
		private List<PetEquipInfo> m_equipList;

		// 装备増加属性的比例计算系数
		private float m_equipProsRateA = 1.0f;
		/// <summary>
		/// Both rates start at 1 and are overwritten by each property row that CalcEquipPros reads,
		/// so they hold the last row's values after a call.
		/// </summary>
		private float m_equipProsRateB = 1.0f;

        /// <summary>
        /// Comparer used by CalcBaseSkill to sort a node's whole skill list after base skills are
        /// added.
        /// </summary>
        SkillComparer m_com = new SkillComparer();

		/// <summary>
		/// Defaults of 10 are kept unless Init finds the "maxreborn" or "maxenchance" GlobalSetup
		/// entry; the int read there is cast to byte, so 300 would become 44.
		/// </summary>
		public byte MaxRebornLevel = 10;
		public byte MaxStarLevel = 10;

		/// <summary>
		/// Last GS2U_PetFairyInfo received, exposed as is; Uninitialize does not clear it.
		/// </summary>
		public GS2U_PetFairyInfo PetSpiriteInfo;

		/// <summary>
		/// Holds the message bindings made in Initialize; disposing it in Uninitialize ends
		/// delivery to the OnNetMessage overloads.
		/// </summary>
		NetMessageReg m_msgReg;

		public MAndPManager()
		{
		}

        /// <summary>
        /// Subscribes first, then builds the roster, so Init needs TextManager and the Database
        /// tables to be ready when Initialize runs.
        /// </summary>
        public override void Initialize()
        {
			// The same method group is removed in Uninitialize; both must name OnLevelChange for
			// the unsubscription to match.
			Sig.property.slot_AttributeChange_int += OnLevelChange;

			m_msgReg = new NetMessageReg(
				NetMessageReg.Bind<GS2U_PetInfoList>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetBaseInfo>(OnNetMessage),
				NetMessageReg.Bind<GS2U_BattlePropList>(OnNetMessage),
				NetMessageReg.Bind<GS2U_UpStartPetResult>(OnNetMessage),
				NetMessageReg.Bind<GS2U_RawPetResult>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetSkillCastResult>(OnNetMessage),
				NetMessageReg.Bind<PetSkillReplace>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetEquipInfoList>(OnNetMessage),
				NetMessageReg.Bind<PetReName>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetStrAck>(OnNetMessage),
				NetMessageReg.Bind<GS2U_UpdatePetStatus>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetAddAttaRes>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetAttaSaveRes>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetFairyInfo>(OnNetMessage)
			);

            // Init resets every node to table defaults; a node stays unlit until GS2U_PetInfoList
            // or GS2U_PetBaseInfo marks it.
            Init();
        }

        public override void Uninitialize()
        {
			Sig.property.slot_AttributeChange_int -= OnLevelChange;

			if (m_msgReg != null)
			{
				m_msgReg.Dispose();
				// Setting the field to null makes a second Uninitialize skip Dispose.
				m_msgReg = null;
			}

            m_castResult = null;
            m_curBattleInfo = null;
            // m_equipList, PetSpiriteInfo and m_tempSwitch survive this; the roster is rebuilt by
            // Init on the next Initialize.
            m_mapetList.Clear();
        }
        
       	/// <summary>
       	/// Linear scan of the roster; returns null for IDs that Init never added, such as rows
       	/// whose PetType is not 0.
       	/// </summary>
       	public MAPNode GetInfoByID(UInt16 id)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == id)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first skill on the pet whose ID matches, or null when the pet is unknown,
        /// has no skill list, or lacks the skill.
        /// </summary>
        public PetSkillBaseInfo GetPetSkillInfo(UInt16 petId, UInt32 skillId)
        {
            PetSkillBaseInfo info = null;
            MAPNode node = GetInfoByID(petId);
            if (node != null && node.SkillList != null)
            {
                for (int i = 0; i < node.SkillList.Count; i++)
                {
                    if (node.SkillList[i].m_petSkillId == skillId)
                    {
                        info = node.SkillList[i];
                        break;
                    }
                }
            }
            return info;
        }
        public float GetMaxHpByID(UInt16 petID)
        {
            float maxHp = 0;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == petID)
                {
                    // An empty list means the attributes were never built, so they are computed on
                    // demand; if CalcBaseProps returns early the list stays empty and the result
                    // is 0.
                    if (node.AttributeList.Count == 0)
                    {
                        CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                    }
                    for (int k = 0; k < node.AttributeList.Count; k++)
                    {
                        if (node.AttributeList[k].key == (int)AllBattleProp.Maxhp)
                        {
                            maxHp = node.AttributeList[k].value;
                            break;
                        }
                    }
                    break;
                }
            }
            // Stays 0 when the pet is not in the roster or no Maxhp entry exists.
            return maxHp;
        }
        /// <summary>
        /// Follows active scene, local player, then that player's system pet; any missing link
        /// leaves sysPet null and returns false.
        /// </summary>
        public bool IsBattlePetSleep(out PelnoTra.Pet sysPet)
        {
            sysPet = null;
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                var local = scene.GetLocalPlayer();
                if (local != null)
                {
                    var pet = local.FindSystemPet();
                    if (pet != null)
                    {
                        sysPet = pet;
                        return pet.isSleep;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// No roster node changes here; the request goes out only when the battle pet is awake,
        /// otherwise the player gets a sleep prompt.
        /// </summary>
        public void SwitchPet(UInt16 toID)
        {
            PelnoTra.Pet sysPet = null;
            if (IsBattlePetSleep(out sysPet))
            {
                //你的宝宝正在睡眠中
                var msg = TextManager.GetText_S(TextDef.pet_sleep_can_not_switch);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null);
            }
            else
            {
                PetSwitch ps = new PetSwitch();
                ps.m_petId = toID;
                Networker.Instance.SendMessage(ps);
            }
        }

		//激活数值
		public int GetActivityCount()
		{

			// Counts lit nodes; the GS2U_PetBaseInfo handler passes this count to the achievement
			// update.
			int count = 0;

			for (int i = 0; i < m_mapetList.Count; i++)
			{
				if (m_mapetList[i].IsLight)
				{
					count++;
				}
			}

			return count;
		}
		
		/// <summary>
		/// Six localized labels, null until Init runs.
		/// </summary>
		public string[] MAPTypeName;
		void Init()
		{

			MAPTypeName = new string[] {
				TextManager.GetText_S(TextDef.UIMountTypeNameWalk),
				TextManager.GetText_S(TextDef.UIMountTypeNameSwim),
				TextManager.GetText_S(TextDef.UIMountTypeNameFly),
				TextManager.GetText_S(TextDef.UIMountTypeNameMultiple),
				TextManager.GetText_S(TextDef.UIMountTypeNameDrop),
                TextManager.GetText_S(TextDef.UIMastarNameAttack)
			};
			// Clearing first lets Init run again without leaving duplicate nodes from an earlier
			// run.
			m_castResult = null;
			m_curBattleInfo = null;
			m_mapetList.Clear();
			List<int> keys = Database.Pet.GetKeys(false);
			for (int i = 0; i < keys.Count; i++)
			{
				Database.Pet data = Database.Pet.Get(keys[i]);
                // Only PetType 0 rows become nodes, so every lookup by ID in this class misses the
                // other rows.
                if (data.PetType != 0)
                {
                    continue;
                }
				MAPNode node = new MAPNode();
				node.ID = (UInt16)data.id;
				node.Name = data.PetName;
                node.Icon = data.PetHeadIco;          
				node.UIModelPath = data.PetModelID;
				node.UIModelScale = data.UIModelScale;
				node.Quality = (byte) data.Petquality;
				node.Descrip = data.PetInfo;
				node.GetDes = data.PutoutInfo;

				node.Speed = data.MountSpeed;
				node.IsLight = false;
				node.StrongRate = (float)data.strongervalue;
				node.Time = 0;
                // Rows with a positive time are special: their IsLight later depends on the node's
                // Time instead of only on ownership.
                node.IsSpecial = data.time > 0;
                node.ConvertRate = (float)data.PetToMaster;
				Common.DataTable strongerTable = data.stronger;
                if (strongerTable != null)
				{
					// Each entry is a PetStronger ID; IDs with no PetStronger row are skipped, and
					// the ID is stored as a byte key, so 260 would be kept as 4.
					for (int j = 0; j < strongerTable.GetArrayCount(); j++)
					{
						int vDB_Value = strongerTable.GetInteger(j);
						PetStronger conf = PetStronger.Get(vDB_Value);
						if (conf != null)
						{
							UpPropsNode temp = new UpPropsNode();
							temp.Key = (byte)vDB_Value;
							temp.MaxValue =(float) conf.maxvalue;
                            temp.MaxBattleValue = conf.battlepower;
							node.UpPropsList.Add(temp);
						}
					}
				}
                // CalcTalentSkill1 and CalcTalentSkill create SkillList when it is null;
                // CalcRandomSkill does not, so it must run after them.
                CalcTalentSkill1(node);//藏宝阁增加的天赋
                CalcTalentSkill(node);//外表USID的配置在成长里
                CalcRandomSkill(node);//成长的随机技能
                m_mapetList.Add(node);               
			}

			// Ascending by quality, then by ID; for quality 2 against 3 the delegate returns -1,
			// so the quality-2 node sorts first.
			m_mapetList.Sort(delegate(MAPNode x, MAPNode y)
			{
				if (x.Quality != y.Quality)
				{
					return x.Quality - y.Quality;
				}

				return x.ID - y.ID;
			});

			{
				// Reads the first setpara value; a missing entry keeps the default.
				var entry = Database.GlobalSetup.Get("maxreborn");
				if (entry != null)
				{
					MaxRebornLevel = (byte)entry.setpara.Get<int>(0);
				}
			}
			{
				var entry = Database.GlobalSetup.Get("maxenchance");
				if (entry != null)
				{
					MaxStarLevel = (byte)entry.setpara.Get<int>(0);
				}
			}
		}
        /// <summary>
        /// Stores for each skill a virtual last-cast time of now minus the time already elapsed, cd
        /// minus remaining: with cd 10000, remaining 4000 and now T the stored value is T-6000, so
        /// now minus stored reaches cd 4000 later. IDs already in the map keep their stored value.
        /// </summary>
        private void InitSkillCd(PetBaseInfo info, MAPNode temp)
        {
            if (info != null && temp != null && info.m_skillList != null)
            {
                if (temp.skillCD == null)
                {
                    temp.skillCD = new Dictionary<uint, double>();
                }
                double curTime = GameTime.GetNowTimeMillisecond();
                for (int i = 0; i < info.m_skillList.Count; i++)
                {
                    PetSkillBaseInfo si = info.m_skillList[i];
                    if (!temp.skillCD.ContainsKey(si.m_petSkillId))
                    {
                        SkillProtoClient skillInfo = SkillManager.Instance.GetSkillProto(si.m_petSkillId);
                        if (skillInfo != null)
                        {
                            // Skills with no SkillProtoClient get no entry; m_cd and m_petSkillCd
                            // must be in the clock's milliseconds for the subtraction to hold.
                            temp.skillCD.Add(si.m_petSkillId, curTime - (skillInfo.m_cd - si.m_petSkillCd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Full owned-pet list: each entry found in the roster lights its node and overwrites
        /// rebirth, star, name, status, skills and time. Entries for IDs outside the roster are
        /// ignored, and the display attribute list is not rebuilt here.
        /// </summary>
        private void OnNetMessage(GS2U_PetInfoList msg)
        {
            if (msg.m_petInfoList == null)
            {
                return;
            }
            for (int i = 0; i < msg.m_petInfoList.Count; i++)
            {
                PetBaseInfo value = msg.m_petInfoList[i];
                // The name is localized on the message object itself before it is copied to the
                // node.
                value.m_petName = ServerStrings.Localize(value.m_petName);
                for (int j = 0; j < m_mapetList.Count; j++)
                {
                    MAPNode node = m_mapetList[j];
                    if (value.m_petID == node.ID)
                    {
                        node.reBorn = value.m_petRaw;
                        node.Star = value.m_petStar;
						node.Name = value.m_petName;
                        node.IsLight = true;
                        node.Status = (TState)value.m_status;
                        // The node now shares the message's list, so the skills that
                        // CalcTalentSkill1 and CalcBaseSkill add also show up in
                        // value.m_skillList, which InitSkillCd walks next; CalcTalentSkill and
                        // CalcRandomSkill entries from Init are lost.
                        node.SkillList = value.m_skillList;
                        node.Time = value.m_petTime;
                        if (node.IsSpecial)
                        {
                            // A special pet counts as owned only while its time is non-zero.
                            node.IsLight = node.Time != 0;
                        }
                        node.SetUpProps(value.m_petProps);
                        CalcTalentSkill1(node);
						CalcBaseSkill(node);
                        InitSkillCd(value, node);
                        // Each qualifying entry becomes current and raises ChangePet, so the last
                        // qualifying entry in the list ends up current.
                        if (node.Status >= TState.BattleNoIn)
                        {
                            m_curBattleInfo = node;
                            Sig.MountAndPet.emit_ChangePet.Invoke(node);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Single-pet update: the same field copy as the list handler, followed by an attribute
        /// rebuild, an update signal, a switch prompt and an achievement update.
        /// </summary>
        private void OnNetMessage(GS2U_PetBaseInfo msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == msg.m_info.m_petID)
                {
                    node.reBorn = msg.m_info.m_petRaw;
                    node.Star = msg.m_info.m_petStar;
                    node.Name = ServerStrings.Localize(msg.m_info.m_petName);
                    node.IsLight = true;
                    node.Status = (TState)msg.m_info.m_status;
                    node.SkillList = msg.m_info.m_skillList;
                    node.Time = msg.m_info.m_petTime;
                    if (node.IsSpecial)
                    {
                        node.IsLight = node.Time != 0;
                    }
                    node.SetUpProps(msg.m_info.m_petProps);
                    CalcTalentSkill1(node);
                    CalcBaseSkill(node);
                    // A non-current pet has its display props recalculated locally. The current
                    // pet keeps the values from GS2U_BattlePropList while it is in battle.
                    if (CurBattleInfo == null || CurBattleInfo.ID != node.ID || CurBattleInfo.Status != TState.BattleIn)//别的宝宝
                    {
                        // AddPros adds into keys that already exist, so the list is cleared first;
                        // rebuilding without clearing would double every value.
                        node.AttributeList.Clear();
                        CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                    }
                    Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    // When a different pet is already current, the player is asked whether to
                    // switch to this one; with no current pet there is no prompt.
                    if (m_curBattleInfo != null && m_curBattleInfo.ID != node.ID)
                    {
                        SwitchPetMessage(node);
                    }
                    PlatformInterface.GameCenterUpdateAchievement(GetActivityCount());
                    break;
                }
            }
        }
        /// <summary>
        /// The new name is stored exactly as received, without the ServerStrings.Localize pass the
        /// other handlers apply.
        /// </summary>
        private void OnNetMessage(PetReName msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == msg.m_petID)
                {
					node.Name = msg.m_name;
					Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    break;
                }
            }
        }
        /// <summary>
        /// Status change: leaving BattleIn swaps the server battle props for locally computed ones
        /// and re-checks a special pet's expiry.
        /// </summary>
        private void OnNetMessage(GS2U_UpdatePetStatus msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == msg.m_petID)
                {
                    if (node.Status == TState.BattleIn && msg.m_status != (byte)TState.BattleIn)
                    {//直接清末显示数值
                        node.AttributeList.Clear();
                        CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                        if (node.IsSpecial)
                        {
                            // Compares server time with the node's end time: with Time 1000,
                            // server time 999 keeps the pet lit and 1001 unlights it.
                            node.IsLight = GameTime.GetCurServeTime <= node.Time;
                        }
                    }
                    node.Status = (TState)msg.m_status;
                    // A lower status does not clear m_curBattleInfo, so the previous current pet
                    // stays referenced.
                    if (msg.m_status >= (byte)TState.BattleNoIn)
                    {
                        m_curBattleInfo = node;
                        Sig.MountAndPet.emit_ChangePet.Invoke(node);
                    }
                    Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    break;
                }
            }
        }
        /// <summary>
        /// Server-computed battle props for one pet replace its attribute list outright; MountSpeed
        /// is then added under key 40 and the list is sorted by key.
        /// </summary>
        private void OnNetMessage(GS2U_BattlePropList msg)
        {
            if (msg == null || msg.m_battleProp == null)
            {
                return;
            }
            MAPNode node = null;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode _node = m_mapetList[i];
                if (_node.ID == msg.m_id)
                {
                    node = _node;
                    break;
                }
            }
            if (node == null)
            {
                return;
            }
            // If the Pet row is missing, the list keeps the raw server values with no sort and no
            // signal.
            node.AttributeList.Clear();
            for (int i = 0; i < msg.m_battleProp.Count; i++)
            {
                BattleProp def = msg.m_battleProp[i];
                PropsDefine temp = new PropsDefine();
                temp.key = def.m_index;
                temp.value = def.m_value;
                temp.calcType = false;
                node.AttributeList.Add(temp);
            }
            Database.Pet data = Database.Pet.Get((int)node.ID);
            if (data == null)
            {
                return;
            }
            // AddPros merges: if the server already sent key 40 with 5 and MountSpeed is 3, the
            // entry becomes 8.
            AddPros(node.AttributeList, 40, data.MountSpeed);
            // Ascending by key so the UI shows a stable order.
            node.AttributeList.Sort(delegate(PropsDefine x, PropsDefine y)
            {
                return x.key - y.key;
            });
            Sig.MountAndPet.emit_UpdateBattlePetProp.Invoke(node);
        }
        /// <summary>
        /// Star-up result: sets the new star, unlocks the named skill when its ID is non-zero,
        /// rebuilds attributes unless the pet is fighting, and opens the star-up panel.
        /// </summary>
        private void OnNetMessage(GS2U_UpStartPetResult msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == msg.m_petID)
                {
                    node.Star = msg.m_curStar;
                    if (msg.m_petSkillID != 0)
                    {
                        for (int j = 0; node.SkillList != null && j < node.SkillList.Count; j++)
                        {
                            if (msg.m_petSkillID == node.SkillList[j].m_petSkillId)
                            {
                                node.SkillList[j].m_petSkillIsUnlock = 1;
                                Sig.MountAndPet.emit_OnUpdateSkill.Invoke(msg.m_petID, msg.m_petSkillID, true);
                                break;
                            }
                        }
                        // Runs whenever the skill ID is non-zero, even if the skill was not found
                        // in SkillList.
                        node.LockPetSkill.Remove(msg.m_petSkillID);
                    }

                    if (CurBattleInfo == null || CurBattleInfo.ID != node.ID || CurBattleInfo.Status != TState.BattleIn)
                    {
                        node.AttributeList.Clear();
                        CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                    }
                    Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    // The panel gets the unlocked skill ID, or 0 when none was unlocked.
                    MAndPUpStarPanel.Open(node, msg.m_petSkillID);
                }
            }
        }
        /// <summary>
        /// Rebirth result: stores the new rebirth level and rebuilds attributes under the same
        /// in-battle rule before signalling.
        /// </summary>
        private void OnNetMessage(GS2U_RawPetResult msg)
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                if (node.ID == msg.m_petID)
                {
                    node.reBorn = msg.m_curRaw;
                    if (CurBattleInfo == null || CurBattleInfo.ID != node.ID || CurBattleInfo.Status != TState.BattleIn)
                    {
                        node.AttributeList.Clear();
                        CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                    }
                    Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    Sig.MountAndPet.emit_PetReborn.Invoke(node);
                }
            }
        }
        /// <summary>
        /// Each cast overwrites the previous result; a later PetSkillReplace applies this one.
        /// </summary>
        private void OnNetMessage(GS2U_PetSkillCastResult msg)
        {
            m_castResult = msg;
            Sig.MountAndPet.emit_RecvPetSkillCast.Invoke(m_castResult);
        }
        /// <summary>
        /// Applies the stored cast's old-to-new skill pairs to the pet and reports which skill IDs
        /// were gained and lost. It does nothing unless a cast for the same pet is pending.
        /// </summary>
        private void OnNetMessage(PetSkillReplace msg)
        {
            if (m_castResult == null || m_castResult.m_skillList == null || m_castResult.m_petID != msg.m_petID)
            {
                return;
            }
            MAPNode node = null;
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode _node = m_mapetList[i];
                if (_node.ID == msg.m_petID)
                {
                    node = _node;
                    break;
                }
            }
            if (node == null)
            {
                return;
            }

            List<ushort> newLearn = new List<ushort>();
            List<ushort> removeLearn = new List<ushort>();
            // Snapshot of skill IDs before any replacement, so the gained check is made against
            // the original set.
            List<ushort> oldCanLearn = new List<ushort>();
            //老学的技能，放进去
            for (int i = 0; i < node.SkillList.Count; i++)
            {
                oldCanLearn.Add(node.SkillList[i].m_petSkillId);
            }
            // Example: skills {5,6} with cast 5→7 gives gained 7, since 7 was not in the snapshot,
            // and lost 5, since no pair produces 5; a swap 5→6 plus 6→5 reports neither.
            foreach (var cast in m_castResult.m_skillList)
            {
                // Pairs whose old skill the pet no longer has are skipped.
                PetSkillBaseInfo info = node.SkillList.Find(o => o.m_petSkillId == cast.m_oldSkillID);
                if (info != null)
                {
                    //现在存在，而上次没有的
                    if (!oldCanLearn.Exists(a => a == cast.m_newSkillID))
                    {
                        newLearn.Add(cast.m_newSkillID);
                    }
                    //现在没有，而上次存在的
                    if (!m_castResult.m_skillList.Exists(a => a.m_newSkillID == info.m_petSkillId))
                    {
                        // Lost means no pair in the cast produces this skill's ID.
                        removeLearn.Add(info.m_petSkillId);
                    }
                    //替换的技能
                    info.m_petSkillId = cast.m_newSkillID;
                    info.m_petSkillLv = (byte)cast.m_newSkillLevel;
                }
            }
            // Emptying the pairs makes a repeated replace for the same cast change nothing; the
            // emptied cast is still sent with RecvPetSkillCast below.
            m_castResult.m_skillList.Clear();
            for (int i = 0; i < removeLearn.Count; i++)
            {
                // Losses are signalled before gains.
                Sig.MountAndPet.emit_OnUpdateSkill.Invoke(msg.m_petID, removeLearn[i], false);
            }
            for (int i = 0; i < newLearn.Count; i++)
            {
                Sig.MountAndPet.emit_OnUpdateSkill.Invoke(msg.m_petID, newLearn[i], true);
            }

            Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
            Sig.MountAndPet.emit_RecvPetSkillReplace.Invoke(msg);
            Sig.MountAndPet.emit_RecvPetSkillCast.Invoke(m_castResult);
        }
        /// <summary>
        /// Overrides any default list that EquipList built lazily.
        /// </summary>
        private void OnNetMessage(GS2U_PetEquipInfoList msg)
        {
            m_equipList = msg.m_petEquipInfoList;
        }
        /// <summary>
        /// Strengthen result: finds the first slot whose current equipment has the same Parts as
        /// the returned equipment, overwrites its ID and level, and signals that slot's index.
        /// Nothing happens if no list exists yet or the new ID has no config.
        /// </summary>
        private void OnNetMessage(GS2U_PetStrAck msg)
        {
            if (m_equipList == null || msg.m_petEquipInfo == null)
            {
                return;
            }
            Database.PetEquipment propInfo = PetEquipment.Get(msg.m_petEquipInfo.m_equipID);
            if (propInfo == null)
            {
                return;
            }
            for (int i = 0; i < m_equipList.Count; i++)
            {
                PetEquipInfo info = m_equipList[i];
                Database.PetEquipment _propInfo = PetEquipment.Get(info.m_equipID);
                if (_propInfo != null && _propInfo.Parts == propInfo.Parts)
                {
                    info.m_equipID = msg.m_petEquipInfo.m_equipID;
                    info.m_equipLv = msg.m_petEquipInfo.m_equipLv;
                    Sig.MountAndPet.emit_PetStrAck.Invoke(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Holds the freshly rolled growth values as pending until a save result arrives.
        /// </summary>
        private void OnNetMessage(GS2U_PetAddAttaRes msg)
        {
            MAPNode node = GetInfoByID(msg.m_petID);
            if(node != null)
            {
                node.UpTempList = msg.m_propList;
                Sig.MountAndPet.emit_NoticeUpProps.Invoke(node);
            }
        }
        /// <summary>
        /// Saved growth values are copied into the matching UpPropsList keys; keys the pet lacks
        /// are ignored, the pending list is cleared, and attributes are rebuilt.
        /// </summary>
        private void OnNetMessage(GS2U_PetAttaSaveRes msg)
        {
            MAPNode node = GetInfoByID(msg.m_petID);
            if (node != null && msg.m_propList != null)
            {
                for (int i = 0; i < msg.m_propList.Count; i++)
                {
                    AddProp addP = msg.m_propList[i];
                    for (int j = 0; j < node.UpPropsList.Count; j++)
                    {
                        UpPropsNode upNode = node.UpPropsList[j];
                        if(upNode.Key == addP.m_prop)
                        {
                            upNode.Value = addP.m_value;
                            break;
                        }
                    }
                }
                node.UpTempList = null;
                if (CurBattleInfo == null || CurBattleInfo.ID != node.ID || CurBattleInfo.Status != TState.BattleIn)
                {
                    node.AttributeList.Clear();
                    CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                }
                Sig.MountAndPet.emit_NoticeSaveUpProps.Invoke(node);
                Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
            }
        }
        /// <summary>
        /// Player level feeds CalcBaseProps, so a level change on the local player rebuilds every
        /// lit pet not in battle; a PetReborn change on any character shows the ring on that
        /// character's system pet.
        /// </summary>
        private void OnLevelChange(Character character, RolebaseAttribute type, int value,bool relativeValue)
        {
            // Compares character codes so level changes of other characters are ignored.
            if (character.code == LPersistentData.playerCode && type == RolebaseAttribute.Level)
            {
                for (int i = 0; i < m_mapetList.Count; i++)
                {
                    MAPNode node = m_mapetList[i];
                    if (node.IsLight)
                    {
                        if (CurBattleInfo == null || CurBattleInfo.ID != node.ID || CurBattleInfo.Status != TState.BattleIn)
                        {
                            node.AttributeList.Clear();
                            CalcBaseProps(node.AttributeList, node.ID, node.Quality, node.Star, node.reBorn);
                        }
                        Sig.MountAndPet.emit_OnUpdateOne.Invoke(node);
                    }
                }
            }
            if (type == RolebaseAttribute.PetReborn)
            {
                var pet = character.FindSystemPet();
                if (pet == null)
                {
                    return;
                }
                pet.DisplayRebornRing();
            }
        }
        private void OnNetMessage(GS2U_PetFairyInfo msg)
        {
            PetSpiriteInfo = msg;
            Sig.MountAndPet.emit_PetSpirite.Invoke();
        }

        /// <summary>
        /// Adds each configured base skill as type 2, level 1, unlocked, index 0, after removing
        /// any entry with the same ID, then sorts the whole list with m_com.
        /// </summary>
        private void CalcBaseSkill(MAPNode info)
        {
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Database.Pet config = Database.Pet.Get(info.ID);
            if (config != null && config.BaseSkill != null)
            {       
                for (int i = 0; i < config.BaseSkill.GetArrayCount(); i++)
                {
                    UInt16 id = (UInt16)config.BaseSkill.GetInteger(i);
					// The config int is cast to UInt16, so only 0 is skipped here; a value such as
					// 65536 wraps to 0 and is skipped too.
					if (id <= 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < info.SkillList.Count; j++)
                    {
                        if (info.SkillList[j].m_petSkillId == id)
                        {
                            info.SkillList.RemoveAt(j);
                        }
                    }
                    PetSkillBaseInfo s_info = new PetSkillBaseInfo();
                    s_info.m_petSkillId = id;
                    s_info.m_petSkillIndex = 0;
                    s_info.m_petSkillType = 2;
                    s_info.m_petSkillLv = 1;
                    s_info.m_petSkillIsUnlock = 1;
                    info.SkillList.Add(s_info);
                }
            }
            info.SkillList.Sort(m_com);
        }
        /// <summary>
        /// Adds the single configured talent skill as index 1, type 0, unlocked, replacing the
        /// first entry with that ID; only Init calls it.
        /// </summary>
        private void CalcTalentSkill(MAPNode info)
        {
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Database.Pet config = Database.Pet.Get(info.ID);
            if (config != null && config.TalentSkill > 0)
            {
                for (int j = 0; j < info.SkillList.Count; j++)
                {
                    if (info.SkillList[j].m_petSkillId == config.TalentSkill)
                    {
                        info.SkillList.RemoveAt(j);
                        break;
                    }
                }
                PetSkillBaseInfo s_info = new PetSkillBaseInfo();
                s_info.m_petSkillId = (UInt16)config.TalentSkill;
                s_info.m_petSkillIndex = 1;
                s_info.m_petSkillType = 0;
                s_info.m_petSkillLv = 1;
                s_info.m_petSkillIsUnlock = 1;
                info.SkillList.Add(s_info);
            }
        }

        /// <summary>
        /// Adds every TalentSkill2 entry as index 0, type 0, unlocked, removing earlier entries
        /// with the same ID; it does not sort.
        /// </summary>
        private void CalcTalentSkill1(MAPNode info)
        {
            if (info.SkillList == null)
            {
                info.SkillList = new List<PetSkillBaseInfo>();
            }
            Database.Pet config = Database.Pet.Get(info.ID);
            if (config != null && config.TalentSkill2 != null)
            {
                int len = config.TalentSkill2.GetArrayCount();
                for (int i = 0; i < len; i++)
                {
                    UInt16 tID = (UInt16)config.TalentSkill2.GetInteger(i);
                    if (tID <= 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < info.SkillList.Count; j++)
                    {
                        if (info.SkillList[j].m_petSkillId == tID)
                        {
                            info.SkillList.RemoveAt(j);
                        }
                    }
                    PetSkillBaseInfo s_info = new PetSkillBaseInfo();
                    s_info.m_petSkillId = tID;
                    s_info.m_petSkillIndex = 0;
                    s_info.m_petSkillType = 0;
                    s_info.m_petSkillLv = 1;
                    s_info.m_petSkillIsUnlock = 1;
                    info.SkillList.Add(s_info);
                }
            }
        }
        /// <summary>
        /// Adds each configured random skill as type 1, locked (IsUnlock 0), replacing earlier
        /// entries with the same ID. It reads SkillList without creating it, so a list must already
        /// exist.
        /// </summary>
        public void CalcRandomSkill(MAPNode info)
        {//构造随机技能   
            Database.Pet config = Database.Pet.Get(info.ID);
            if (config != null && config.RandomSkill != null)
            {
                for (int i = 0; i < config.RandomSkill.GetArrayCount(); i++)
                {
                    UInt16 id = (UInt16)config.RandomSkill.GetInteger(i);
					if (id <= 0)
                    {
                        continue;
                    }
                    for (int j = 0; j < info.SkillList.Count; j++)
                    {
                        if (info.SkillList[j].m_petSkillId == id)
                        {
                            info.SkillList.RemoveAt(j);
                        }
                    }
                    PetSkillBaseInfo s_info = new PetSkillBaseInfo();
                    s_info.m_petSkillId = id;
                    s_info.m_petSkillIndex = 0;
                    s_info.m_petSkillType = 1;
                    s_info.m_petSkillLv = 1;
                    s_info.m_petSkillIsUnlock = 0;
                    info.SkillList.Add(s_info);         
                }
             
            }
        }

        /// <summary>
        /// Builds talent props for the local player's career: each TalentProp row matching the
        /// target contributes its career-specific props, scaled by the talent level picked by the
        /// row's id. With m_val 5 and talent level 4 the value is 20.
        /// </summary>
        public List<PropsDefine> GetTalentPro(TTalentTarget target)
        {
            List<PropsDefine> ary = new List<PropsDefine>();
            var pf = LPersistentData.m_talentValue;
            if (pf == null)
            {
                return ary;
            }
            // TalentProp ids are used as indexes, so they must be 0 to 5; id 0 maps to level 0 and
            // yields zero values.
            int[] lv = new int[6];
            lv[0] = 0;
            lv[1] = pf.m_talentInfos[0].m_level;
            lv[2] = pf.m_talentInfos[1].m_level;
            lv[3] = pf.m_talentInfos[2].m_level;
            lv[4] = pf.m_talentInfos[3].m_level;
            lv[5] = pf.m_talentInfos[4].m_level;
            var scene = WorldState.activeScene;
            var local = scene != null ? scene.GetLocalPlayer() : null;
            // With no scene or player the career is 0; any career not in the switch leaves prop
            // null, so its rows are skipped.
            int careerValue = local != null ? local.props.GetBaseProp<int>(RolebaseAttribute.Career) : 0;
            List<int> keys = TalentProp.GetKeys(false);
            for (int i = 0; i < keys.Count; i++)
            {
                TalentProp value = TalentProp.Get(keys[i]);
                if (value == null)
                {
                    continue;
                }
                // TTalentTarget.All keeps every row; other targets keep only rows whose Target
                // equals them.
                if (value.Target != (int)target && target != TTalentTarget.All)
                {
                    continue;
                }
                TalentProp.Prop[] prop = null;
                switch ((Career)careerValue)
                {
                    case Career.Knight:
                        prop = value.paladin;
                        break;
                    case Career.Magician:
                        prop = value.wizard;
                        break;
                    case Career.Bravo:
                        prop = value.assassin;
                        break;
                    case Career.SoulReaper:
                        prop = value.soulReaper;
                        break;
                    case Career.Mechanic:
                        prop = value.mechanic;
                        break;
                }
                if (prop == null)
                {
                    continue;
                }
                for (int j = 0; j < prop.Length; j++)
                {
                    PropsDefine temp = new PropsDefine();
                    temp.key = prop[j].m_battlePropID;
                    temp.value = prop[j].m_val * lv[value.id];
                    // calcType is true whenever m_opt is non-zero.
                    temp.calcType = !(prop[j].m_opt == 0);
                    ary.Add(temp);
                }
            }
            return ary;
        }
        /// <summary>
        /// 获取玩家出战状态的战力
        /// </summary>
        public long GetCurBattleValue()
        {
			// Returns the player's pet-force property only while some pet is current, and 0
			// otherwise.
			var prop = LPersistentData.props;
            if (m_curBattleInfo != null && prop != null)
            {
                return (long)prop.GetBaseProp<UInt64>(RolebaseAttribute.PriProp_PetForce);
            }
            return 0;
        }
        /// <summary>
        /// Unlit nodes get 0, because CalcPVEPetBattle returns early for them.
        /// </summary>
        public void FlushAllPVEPetBattle()
        {
            for (int i = 0; i < m_mapetList.Count; i++)
            {
                MAPNode node = m_mapetList[i];
                node.BattleValue = CalcPVEPetBattle(node);
            }
        }
        /// <summary>
        /// Battle value is the level's petlvpower times quality, star and rebirth factors, plus a
        /// share of each growth stat. With petlvpower 100 and factors 1.2, 1.5 and 1, the base is
        /// 180; a growth Value of 50 with MaxValue 100 and MaxBattleValue 40 adds 20, giving 200.
        /// </summary>
        public int CalcPVEPetBattle(MAPNode info)
        {
            int value = 0;
            if (info == null || info.IsLight == false)
            {
                return value;
            }
            RolePropertyComponent props = LPersistentData.props;
            if (props == null)
            {
                return value;
            }

            int grade = props.GetBaseProp<int>(RolebaseAttribute.Level);
			Database.Battlepower vBattlepower = Database.Battlepower.Get(grade);
            if (vBattlepower == null)
            {
                return value;
            }
            float quality = 1;
            float star = 1;
            float reborn = 1;
            // One table is looked up by three different keys, each read for its own column; a
            // missing row leaves that factor at 1.
            Database.PetReborn reference = Database.PetReborn.Get(info.Quality);
            if (reference != null)
            {
                quality = (float)reference.quanlity;
            }
            reference = Database.PetReborn.Get(info.Star);
            if (reference != null)
            {
                star = (float)reference.star;
            }
            reference = Database.PetReborn.Get(info.reBorn);
            if (reference != null)
            {
                reborn = (float)reference.reborn;
            }
            // The product is truncated to int before the growth shares are added.
            value = (int)((float)vBattlepower.petlvpower * quality * star * reborn);
            /*以下宝宝战力公式=升级属性战力=当前属性之和除以最大属性之和×权重0
            升级属性战力=（升级属性战力=
                武力成长÷武力上限根数×宝宝武力权重值+
                抵抗成长÷抵抗成长上限根数×宝宝抵抗权重值+
                智力成长÷智力成长上限根数×宝宝智力权重值+
                敏捷成长÷敏捷成长上限根数×宝宝敏捷权重值+
                移动速度÷移动速度上限根数×宝宝移速权重值+
                耐力÷耐力上限根数×宝宝耐力度权重值）×配置表中对应等级的宝宝战力权重值
            */
            for (int i = 0; i < info.UpPropsList.Count; i++)
            {
                UpPropsNode node = info.UpPropsList[i];
                // Slots with MaxValue 0 are skipped, which keeps the division defined.
                if (node.MaxValue > 0)
                {
                    value += (int)((float)node.Value / (float)node.MaxValue * node.MaxBattleValue);
                }
            }
            return value;
        }
        /// <summary>
        /// 基础成长属性，加上技能成长等属性
        /// </summary>
        public void CalcBaseProps(List<PropsDefine> ary, UInt16 petID, byte quality, byte star, byte reborn)
        {
            // Every early return leaves ary unchanged, so a caller that cleared it gets an empty
            // list.
            if(LPersistentData.props == null){
                return;
            }
            int level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            Database.Pet config = Database.Pet.Get(petID);
            if (config == null)
            {
                return;
            }
            var info = GetInfoByID(petID);
            if (info == null || info.UpPropsList == null)
            {
                return;
            }

            // The calculator and its result are disposed when the block ends.
            using (var propCalculator = new Game.RolePropCalculator())
            {
                using (var prop = propCalculator.CalcPetBasePro(info.UpPropsList, petID, level, star, reborn))
                {
                    // The stack table is released in finally even if a Get throws.
                    var t = prop.ToStackTable();
                    if (t != null)
                    {
                        try
                        {
                            // Get returns 0 for a missing key, so all seven keys are always added.
                            AddPros(ary, (int)AllBattleProp.Maxhp, t.Get<int>((int)AllBattleProp.Maxhp, 0));
                            AddPros(ary, (int)AllBattleProp.Atk, t.Get<int>((int)AllBattleProp.Atk, 0));
                            AddPros(ary, (int)AllBattleProp.Trenacity, t.Get<int>((int)AllBattleProp.Trenacity, 0));
                            AddPros(ary, (int)AllBattleProp.Contribution, t.Get<int>((int)AllBattleProp.Contribution, 0));
                            AddPros(ary, (int)AllBattleProp.Technique, t.Get<int>((int)AllBattleProp.Technique, 0));
                            AddPros(ary, (int)AllBattleProp.Mag, t.Get<int>((int)AllBattleProp.Mag, 0));
                            AddPros(ary, (int)AllBattleProp.Agility, t.Get<int>((int)AllBattleProp.Agility, 0));

                            var tByld = Database.BattlePropInfo.Get((int)AllBattleProp.Speed);
							if (tByld != null)
							{
								AddPros(ary, (int)AllBattleProp.Speed, tByld.baseValue);
							}
                            // Keys 114 and 125 take the config PveSpeed and score as they stand.
                            AddPros(ary, 114, config.PveSpeed);
                            AddPros(ary, 40, config.MountSpeed);//骑乘速度
                            AddPros(ary, 125, config.score);
                        }
                        finally
                        {
                            t.Remove();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds value to the first entry with the key, changing that entry in place, or appends a
        /// new entry with calcType false. With [Atk 10], adding 5 gives Atk 15; with no Atk entry,
        /// a new Atk 5 is appended.
        /// </summary>
        static void AddPros(List<PropsDefine> ary, int key, float value)
        {
            int i = 0;
            for (; i < ary.Count; i++)
            {
                PropsDefine def = ary[i];
                if (def.key == key)
                {
                    def.value += value;
                    break;
                }
            }

            // i equals Count only when the loop found no match.
            if (i >= ary.Count)
            {
                PropsDefine t = new PropsDefine();
                t.key = key;
                t.value = value;
                t.calcType = false;
                ary.Add(t);
            }
        }
        /// <summary>
        /// 装备成长属性
        /// </summary>
        public void CalcEquipPros(List<PropsDefine> ary, int id, int level)
        {
            // Each 3-element base property row gives a battle prop ID, a coefficient and a level
            // correction. The growth rate for that prop at the given level comes from
            // PetEquipmentLevel; the gain is rate × coefficient + level × correction. Rows of any
            // other length are skipped.
            Database.PetEquipment data = Database.PetEquipment.Get(id);
            if (data == null || data.BaseProperty == null)
            {
                return;
            }
            for (int i = 0, size = data.BaseProperty.GetArrayCount(); i < size; i++)
            {
                Common.DataTable property = data.BaseProperty.GetTable(i);
                if (property != null && property.GetArrayCount() == 3)
                {
                    //初始化数值计算的参数
                    m_equipProsRateA = (float)property.Get<float>(1);	//属性系数
                    // The level correction is read as an int and stored as a float.
                    m_equipProsRateB = (float)property.Get<int>(2);		//等级补正

                    //装备的属性以及属性系数
                    bool calcType = false;
                    int index = property.Get<int>(0);//战斗属性ID
                    float rate = 0f;

                    //装备成长系数
                    Database.PetEquipmentLevel levelData = PetEquipmentLevel.Get(level);
                    if (levelData != null && levelData.propertyIndex != null)
                    {
                        for (int j = 0; j < levelData.propertyIndex.GetArrayCount(); j++)
                        {
                            Common.DataTable temp = levelData.propertyIndex.GetTable(j);
                            if (temp != null && temp.GetArrayCount() == 3)
                            {
                                if (temp.Get<int>(0) == index)
                                {
                                    // calcType is true when the level row's third value is
                                    // non-zero; without a matching row, rate stays 0 and only
                                    // level × correction remains.
                                    calcType = (temp.Get<int>(2) == 0) ? false : true;
                                    rate = (float)temp.Get<float>(1);
                                    break;
                                }
                            }
                        }
                    }
                    //新增成长 = 属性系数 * 属性数值 + 等级补正 * 宝宝等效
                    rate = rate * m_equipProsRateA + level * m_equipProsRateB;

                    int i1 = 0;
                    for (; i1 < ary.Count; i1++)
                    {
                        PropsDefine def = ary[i1];
                        if (def != null && def.key == index)
                        {
                            def.value += rate;
                            break;
                        }
                    }
                    // New entries take calcType from the level table, while existing entries keep
                    // their own.
                    if (i1 >= ary.Count)
                    {
                        PropsDefine t = new PropsDefine();
                        t.key = index;
                        t.value = rate;
                        t.calcType = calcType;
                        ary.Add(t);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps only the four damage types and Maxhp from the pet's base props, scales them by the
        /// "petAssist" factor (default 1) and adds them into outArry, so repeated calls accumulate.
        /// A Maxhp of 1000 with factor 0.1 adds 100.
        /// </summary>
        public void GetAssistPros(int id, Dictionary<int, PropsDefine> outArry)
        {
            if (outArry == null)
            {
                outArry = new Dictionary<int, PropsDefine>();
            }
            MAPNode info = GetInfoByID((ushort)id);
            if (info != null)
            {
                List<PropsDefine> ary = new List<PropsDefine>();
                CalcBaseProps(ary, info.ID, info.Quality, info.Star, info.reBorn);
				float assistCapacity = 1.0f;
				var protype = Database.GlobalSetup.Get("petAssist");
				if(protype != null)
				{
					assistCapacity = protype.setpara.Get<float>(0);
				}
                for (int i = 0; i < ary.Count; i++)
                {
                    PropsDefine prop = ary[i];
                    switch ((AllBattleProp)prop.key)
                    {
                        case AllBattleProp.Holydamage:
                        case AllBattleProp.Physicaldamage:
                        case AllBattleProp.Shadowdamage:
                        case AllBattleProp.Elementdamage:
                        case AllBattleProp.Maxhp:
                            break;
                        default:
                            continue;
                    }
                    PropsDefine tDef = null;
                    if (!outArry.TryGetValue(prop.key, out tDef))
                    {
                        tDef = new PropsDefine();
                        tDef.key = prop.key;
                        tDef.value = 0;
                        tDef.calcType = false;
                        outArry.Add(tDef.key, tDef);
                    }
					tDef.value += prop.value * assistCapacity;
                }
            }
        }
        /// <summary>
        /// Sums the filtered entries, truncating each to int first: 100.7 and 50.6 give 150.
        /// </summary>
        public int GetAssist(int id)
        {
            int value = 0;
            Dictionary<int, PropsDefine> outArry = new Dictionary<int, PropsDefine>();
            GetAssistPros(id, outArry);
            foreach (var item in outArry)
            {
                switch ((AllBattleProp)item.Key)
                {
                    case AllBattleProp.Holydamage:
                    case AllBattleProp.Physicaldamage:
                    case AllBattleProp.Shadowdamage:
                    case AllBattleProp.Elementdamage:
                    case AllBattleProp.Maxhp:
                        break;
                    default:
                        continue;
                }
                value += (int)item.Value.value;
            }
            return value;
        }
        /// <summary>
        /// Every pet with Assist status adds into the same dictionary, so equal keys from several
        /// pets are summed.
        /// </summary>
        public void GetAllAssistPros(Dictionary<int, PropsDefine> outArry)
        {
            if (m_mapetList != null)
            {
                for (int i = 0; i < m_mapetList.Count; i++)
                {
                    if (m_mapetList[i].Status == TState.Assist)
                    {
                        GetAssistPros(m_mapetList[i].ID, outArry);
                    }
                }
            }
        }
        /// <summary>
        /// Sums per key first, then appends those entries to outArry without merging them with
        /// entries it already holds.
        /// </summary>
        public void GetAllAssistPros(List<PropsDefine> outArry)
        {
            if (outArry == null)
            {
                outArry = new List<PropsDefine>();
            }
            Dictionary<int, PropsDefine> temp = new Dictionary<int, PropsDefine>();
            GetAllAssistPros(temp);
            foreach (var item in temp)
            {
                outArry.Add(item.Value);
            }
        }
        /// <summary>
        /// Only one switch target is pending at a time; a later prompt replaces it, and cancel does
        /// nothing.
        /// </summary>
        void SwitchPetMessage(MAPNode info)
        {
            //提 示：你确定要切换到【宝宝名称】吗？
            ButtonInformation confirm = new ButtonInformation();
            confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm(); ;
            confirm.buttonFunc = ConfirmSwitch;

            ButtonInformation cancel = new ButtonInformation();
            cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cancel.buttonFunc = null;
            m_tempSwitch = info;
            var msg = string.Format(TextManager.GetText_S(TextDef.pet_switchTip), info.Name);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, confirm, cancel);
        }
        /// <summary>
        /// Stays set after the confirm runs; the next prompt overwrites it.
        /// </summary>
        MAPNode m_tempSwitch;
        void ConfirmSwitch()
        {
            if (m_tempSwitch != null)
            {
                SwitchPet(m_tempSwitch.ID);
            }
        }
        public MAPNode CurBattleInfo {
            get {
                return m_curBattleInfo;
            }
        }
        /// <summary>
        /// Returns the live list, so callers see the sorted roster and any later changes.
        /// </summary>
        public List<MAPNode> MAPetList
        {
            get { return m_mapetList; }
        }
        public GS2U_PetSkillCastResult PetSkillCastResult
        {
            get { return m_castResult; }
        }
        /// <summary>
        /// Until the server sends a list, builds level-1 defaults from the "pet_equipment" setpara:
        /// each int becomes an equipment ID cast to byte, and entries that are not ints are
        /// skipped.
        /// </summary>
        public List<PetEquipInfo> EquipList
        {
            get
            {
                if (m_equipList == null)
                {
                    m_equipList = new List<PetEquipInfo>();
                    Database.GlobalSetup item =  Database.GlobalSetup.Get("pet_equipment");
                    if (item != null && item.setpara != null)
                    {
                        for (int i = 0; i < item.setpara.GetArrayCount(); i++)
                        {
                            int id = 0;
                            if (item.setpara.TryGet<int>(i, out id))
                            {
                                PetEquipInfo value = new PetEquipInfo();
                                value.m_equipID = (byte)id;
                                value.m_equipLv = 1;
                                m_equipList.Add(value);
                            }
                        }
                    }
                }
                return m_equipList;
            }
        }
    }
}
