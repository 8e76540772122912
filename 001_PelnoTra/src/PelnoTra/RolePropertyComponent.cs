/*
 * Holds a game character's client-side properties and reacts when they change. Base attributes
 * live in the inherited table and are written through the typed SetBaseProp overloads, which
 * range-check the index, store the value and raise property signals. PropSync feeds server
 * messages into those overloads. Battle stats and pet states sit in separate tables, and a hate
 * list and a timed counter-attack table follow combat. Tick expires counter-attack entries and the
 * duel-request cooldown, and GetAtkInterval lazily works out and caches an attack interval.
 */
using System;
using System.Linq;
using Game;
using Common;
using System.Collections.Generic;
using Database;
using Goods;
using HUD;
using PelroTo;

namespace PelnoTra
{
    public class RolePropertyComponent : PelroTo.EntityPropertySet
    {
        /// <summary>
        /// Maps the signed byte opcode that OperatorHatredList receives; values outside these
        /// members are cast without error and only raise the update signal.
        /// </summary>
        public enum HateListMethod
        {
            DEFAULT = 0,
            Add = 1,
            Remove_OutOfCombat = 2,
            Remove_OutOfArea = 3,
        };

        /// <summary>
        /// Milliseconds a counter-attack entry stays valid after it is added, checked against
        /// GameTime.GetNowTimeMillisecond.
        /// </summary>
        private const double m_counterAttackValidTime = 180000;
        /// <summary>
        /// Threshold for the sum of Tick's elapsedTime values between sweeps of the counter-attack
        /// table, in the units Tick is given.
        /// </summary>
        private const float m_checkCounterAttackTime = 5f;
        /// <summary>
        /// Milliseconds after IsInRequestDuelInterval is set to true before Tick clears it again.
        /// </summary>
        private const int m_requestDuelAgainTime = 10000;

        private Common.DataTable m_battleProps = new Common.DataTable();

        private Common.DataTable m_statesProps = new Common.DataTable();

        /// <summary>
        /// Ordered list without duplicates; index 0 is the top hatred target, and a non-empty list
        /// means the character counts as in combat.
        /// </summary>
        private List<ulong> m_hateListProp = new List<ulong>();

        /// <summary>
        /// Maps a player code to the millisecond time when the counter-attack began.
        /// </summary>
        private Dictionary<ulong, double> m_counterAttackDic = new Dictionary<ulong, double>();

        private Character m_character;

        /// <summary>
        /// Accumulates Tick's elapsed time and resets to zero at each counter-attack sweep.
        /// </summary>
        private float m_timeMark = 0f;

        private ulong m_duelCode;

        private bool m_isInRequestDuelInterval = false;

        private double m_requestDuelTimeMark;

        /// <summary>
        /// -1 is the "not yet computed" sentinel that GetAtkInterval checks before doing its
        /// lookup.
        /// </summary>
        private float m_minAttackIntervalTime = -1f;

        private Dictionary<int, DataTable.Value> m_baseProps { get { return m_props; } }

        public Character owner
        {
            get { return m_character; }
        }

        public override void SetOwner(Entity owner)
        {
            base.SetOwner(owner);
            m_character = owner as Character;
            // Sizes the battle table to hold every battle attribute index, so Get and Set by
            // AllBattleProp work from the start.
            m_battleProps.SetArrayCapacity((int)AllBattleProp.Attr_End);
        }

        public Dictionary<int, DataTable.Value> baseProps
        {
            get { return m_props; }
        }

        public Common.DataTable battleProps
        {
            get { return m_battleProps; }
        }

        public Common.DataTable statesProps
        {
            get { return m_statesProps; }
        }

        public List<ulong> hatelistProp
        {
            get { return m_hateListProp; }
        }

        public ulong DuelCode { get { return m_duelCode; } }

        public void CanelDuelCode()
        {
            m_duelCode = 0;
        }

        public void SetDuelCode(ulong code)
        {
            m_duelCode = code;
        }

        public bool IsInRequestDuelInterval
        {
            get
            {
                return this.m_isInRequestDuelInterval;
            }
            // Setting true stamps the current millisecond time, and Tick measures the cooldown
            // from that stamp. Setting false leaves the old stamp in place.
            set
            {
                this.m_isInRequestDuelInterval = value;
                if (m_isInRequestDuelInterval)
                {
                    this.m_requestDuelTimeMark = GameTime.GetNowTimeMillisecond();
                }
            }
        }

        public bool IsInDuel
        {
            get
            {
                // Reads the plane ID through the owner's props, not this table, and looks up that
                // map's config to classify it.
                int mapID = owner.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
                Mapsetting mapConfig = Mapsetting.Get(mapID);
                return MapUtil.MapIsDuelPlanes(mapConfig);
            }
        }


        public bool IsInGuildPVP
        {
            get
            {
                int mapID = owner.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
                Mapsetting mapConfig = Mapsetting.Get(mapID);
                return MapUtil.MapIsGuildPVP(mapConfig);
            }
        }

        public bool IsInDuelPanles()
        {
            bool isInDuelPanel = false;
            int mapID = GetBaseProp<int>(RolebaseAttribute.PlaneID);
            Mapsetting mapConfig = Mapsetting.Get(mapID);
            if (MapUtil.MapIsDuelPlanes(mapConfig))
            {
                isInDuelPanel = true;
            }
            return isInDuelPanel;
        }

        /// <summary>
        /// Ignores indexes at or past __Attribute_End. HP is clamped before storing. Example: with
        /// Maxhp 1000, a local owner given 1200 stores 1000, and -5 stores 0. A non-local owner
        /// keeps values above max, and a max of 0 or less disables the upper clamp. Unlike the
        /// other overloads, exceptions from the signals are not caught here.
        /// </summary>
        public void SetBaseProp(RolebaseAttribute type, int value)
        {
            if ((int)type >= (int)RolebaseAttribute.__Attribute_End) return;
            if (baseProps != null)
            {
                if (type == RolebaseAttribute.Hp)
                {
                    float maxHp = battleProps.Get<float>((int)AllBattleProp.Maxhp);
                    if (maxHp > 0 && value > maxHp && owner.IsLocal())
                        value = (int)maxHp;
                    if (value < 0)
                        value = 0;
                }
                SetBasePropsValue<int>((int)type, value);
            }
            // The four HP-related attributes raise no generic change signal here, because
            // EmitHpMesg and EmitHpPerMesg emit their own with the performance flag.
            switch (type)
            {
                case RolebaseAttribute.Hp:
                case RolebaseAttribute.PerformanceHp:
                case RolebaseAttribute.PerformanceHpPer:
                case RolebaseAttribute.HpPerecnt:
                    break;
                default:
                    Sig.property.emit_AttributeChange_int(owner, type, value, false);
                    break;
            }
            // Any attribute from HairID through SneakerID, plus FashionFlag, also raises the
            // fashion-change signal so the appearance can update.
            if ((type >= RolebaseAttribute.HairID && type <= RolebaseAttribute.SneakerID)
                || type == RolebaseAttribute.FashionFlag)
            {
                Sig.fashion.emit_ChangeFashion(owner, type, value);
            }
            // Changing any refining slot rescans every slot and pushes the lowest level to the
            // skin. Example: slots 3, 5 and 2 give an enhance level of 2.
            if (type >= RolebaseAttribute.__EquipRefiningBegin && type < RolebaseAttribute.__EquipRefiningEnd)
            {
                int minLevel = int.MaxValue;
                for (RolebaseAttribute r = RolebaseAttribute.__EquipRefiningBegin; r < RolebaseAttribute.__EquipRefiningEnd; r++)
                {
                    int e = GetBaseProp<int>(r);
                    if (e < minLevel)
                        minLevel = e;
                }
                if (m_character != null)
                {
                    RoleSkin skin = m_character.roleSkin;
                    if (skin != null)
                        skin.SetEnhanceLevel(minLevel);
                }
            }
        }

        /// <summary>
        /// int.MaxValue is a sentinel meaning "resync": the performance HP is set to the real HP
        /// and the signals carry that full value with the flag false. Any other value is a delta
        /// added to the performance HP, and the signals carry the delta with the flag true. Both
        /// signals are emitted explicitly because SetBaseProp skips them for these attributes.
        /// </summary>
        public void EmitHpMesg(int value = int.MaxValue)
        {
            bool isPerformanceHp = true;
            if (value == int.MaxValue)
            {
                value = GetBasePropsValue<int>((int)RolebaseAttribute.Hp);
                isPerformanceHp = false;
                SetBaseProp(RolebaseAttribute.PerformanceHp, value);
            }
            else
            {
                SetBaseProp(RolebaseAttribute.PerformanceHp, GetBasePropsValue<int>((int)RolebaseAttribute.PerformanceHp) + value);
            }
            Sig.property.emit_AttributeChange_int(owner, RolebaseAttribute.PerformanceHp, value, isPerformanceHp);
            Sig.property.emit_AttributeChange_int(owner, RolebaseAttribute.Hp, value, isPerformanceHp);
        }

        /// <summary>
        /// Same pattern as EmitHpMesg for the HP percentage, with 200 as the resync sentinel. Only
        /// the PerformanceHpPer signal is raised.
        /// </summary>
        public void EmitHpPerMesg(int value = 200)
        {
            bool isPerformanceHp = true;
            if (value == 200)
            {
                value = GetBasePropsValue<int>((int)RolebaseAttribute.HpPerecnt);
                SetBaseProp(RolebaseAttribute.PerformanceHpPer, value);
                isPerformanceHp = false;
            }
            else
            {
                SetBaseProp(RolebaseAttribute.PerformanceHpPer, GetBasePropsValue<int>((int)RolebaseAttribute.PerformanceHpPer) + value);
            }
            Sig.property.emit_AttributeChange_int(owner, RolebaseAttribute.PerformanceHpPer, value, isPerformanceHp);

        }

        /// <summary>
        /// Turns a shown HP delta into a clamped result. Example: with HP 900, max 1000 and showHp
        /// +300, the total 1200 clamps to 1000, so nowHp is 1000 and performanceHp is 100. With HP
        /// 800 and showHp -900, nowHp is 0 and performanceHp is -800. HP itself is not written.
        /// </summary>
        public void ReCorrectHpChange(int showHp, out int performanceHp, out int nowHp)
        {
            performanceHp = 0;
            int hp = GetBaseProp<int>(RolebaseAttribute.Hp);
            showHp += hp;
            if (showHp < 0)
                showHp = 0;
            int maxHp = (int)GetBattleProp(AllBattleProp.Maxhp);
            if (showHp > maxHp)
                showHp = maxHp;
            nowHp = showHp;
            performanceHp = nowHp - hp;
        }

        /// <summary>
        /// <value> 取得是否处于战斗状态下 </value>
        /// </summary>
        /// <returns></returns>
        public bool IsInCombatState()
        {
            // True whenever the hate list's first entry is non-zero; an empty list gives 0.
            return GetTopHatredObject() != 0;
        }

        /// <summary>
        /// Applies a server property sync section by section: ints, floats, 64-bit ints, then
        /// strings. Each section is skipped when null, and each entry goes through the matching
        /// SetBaseProp overload.
        /// </summary>
        public void PropSync(Network.Messages.GS2U_PropSync msg)
        {
            if (msg != null)
            {
                if (msg.m_ints != null)
                {
                    for (int i = 0; i < msg.m_ints.Count; i++)
                    {
                        Network.Messages.PropInt p = msg.m_ints[i];
                        // The wing value packs a hide flag in the top bit and the wing level in
                        // the low 31 bits. A clear top bit means shown, so level 5 with the bit
                        // clear equips the model of wing level 5. With the bit set, any equipped
                        // wing model is removed.
                        if (p.m_index == (int)RolebaseAttribute.WingModelID)
                        {
                            int intWingModelTmp = p.m_value;
                            int intWingLevel = intWingModelTmp & 0x7FFFFFFF;
                            // The mask is a uint, so the AND is done in long and then cast back.
                            // The result is non-zero only when the top bit is set.
                            int intIsShow = (int)(intWingModelTmp & 0x80000000);
                            bool bIsShow = (intIsShow == 0) ? true : false;
                            SetBaseProp(RolebaseAttribute.WingLevel, intWingLevel);
                            if (bIsShow)
                            {
                                Wing wingData = Wing.Get(intWingLevel);
                                if (wingData != null)
                                {
                                    SetBaseProp(RolebaseAttribute.EquipWingModelID, wingData.model);
                                    owner.roleSkin.EquipWithType(RoleSkin.EquipType.Wing, wingData.model);
                                }
                            }
                            else
                            {
                                int intWingModelID = GetBaseProp<int>(RolebaseAttribute.EquipWingModelID);
                                if (intWingModelID != 0)
                                {
                                    SetBaseProp(RolebaseAttribute.EquipWingModelID, 0);
                                    owner.roleSkin.UnEquip(RoleSkin.EquipType.Wing);
                                }
                            }
                        }
                        else
                        {
                            SetBaseProp((RolebaseAttribute)p.m_index, p.m_value);
                        }
                    }
                }

                if (msg.m_floats != null)
                {
                    for (int i = 0; i < msg.m_floats.Count; i++)
                    {
                        SetBaseProp((RolebaseAttribute)msg.m_floats[i].m_index, msg.m_floats[i].m_value);
                    }
                }

                if (msg.m_int64s != null)
                {
                    for (int i = 0; i < msg.m_int64s.Count; i++)
                    {
                        // The low 16 bits of the group ID are taken as the plane/map ID. Example:
                        // 0x30002 gives map 2. PlaneID is written before GroupID, and only the
                        // local player notifies the scene of the change.
                        if (msg.m_int64s[i].m_index == (int)RolebaseAttribute.GroupID)
                        {
                            ulong groupId = msg.m_int64s[i].m_value;
                            ulong tmp = groupId;
                            int intMapID = (int)(groupId & 0xFFFF);
                            SetBaseProp(RolebaseAttribute.PlaneID, intMapID);
                            SetBaseProp(RolebaseAttribute.GroupID, tmp);
                            if (owner != null && owner.scene != null && owner.IsLocalPlayer())
                            {
                                owner.scene.ChangeMapPanleID(owner, RolebaseAttribute.GroupID, tmp);
                            }
                        }
                        else
                            SetBaseProp((RolebaseAttribute)msg.m_int64s[i].m_index, msg.m_int64s[i].m_value);
                    }
                }

                if (msg.m_strs != null)
                {
                    for (int i = 0; i < msg.m_strs.Count; i++)
                    {
                        SetBaseProp((RolebaseAttribute)msg.m_strs[i].m_index, msg.m_strs[i].m_value);
                    }
                }
            }
        }

        /// <summary>
        /// Floats are stored as double. A throwing listener is swallowed so the stored value still
        /// stands.
        /// </summary>
        public void SetBaseProp(RolebaseAttribute type, float value)
        {
            if ((int)type >= (int)RolebaseAttribute.__Attribute_End) return;
            if (baseProps != null)
            {
                SetBasePropsValue<double>((int)type, value);
            }
            try
            {
                Sig.property.emit_AttributeChange_float(owner, type, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The ulong is stored as long, so values above long.MaxValue come out negative when read
        /// as long.
        /// </summary>
        public void SetBaseProp(RolebaseAttribute type, ulong value)
        {
            if ((int)type >= (int)RolebaseAttribute.__Attribute_End) return;
            if (baseProps != null)
            {
                SetBasePropsValue<long>((int)type, (long)value);
            }
            try
            {
                Sig.property.emit_AttributeChange_UInt64(owner, type, value);
            }
            catch (Exception) { }
        }

        public void SetBaseProp(RolebaseAttribute type, string value)
        {
            if ((int)type >= (int)RolebaseAttribute.__Attribute_End) return;
            if (baseProps != null)
            {
                SetBasePropsValue<string>((int)type, value);
            }
            try
            {
                Sig.property.emit_AttributeChange_str(owner, type, value);
            }
            catch (Exception) { }
        }

        public void SetBaseProp(RolebaseAttribute type, object value)
        {
            if ((int)type >= (int)RolebaseAttribute.__Attribute_End) return;
            if (baseProps != null)
                SetBasePropsValue<object>((int)type, value);
            try
            {
                Sig.property.emit_AttributeChange_obj(owner, type, value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns default(T) when there is no base table. The type checks or conversions depend on
        /// GetBasePropsValue.
        /// </summary>
        public T GetBaseProp<T>(RolebaseAttribute type)
        {
            if (baseProps != null)
                return GetBasePropsValue<T>((int)type);
            return default(T);
        }

        /// <summary>
        /// 获取玩家当前最低强化等级
        /// </summary>
        public int minEnhanceLevel
        {
            get
            {
                // Lowest level over the refining slots, computed the same way as in SetBaseProp.
                // Starts at int.MaxValue, which is what comes back if no slot is read.
                int minLevel = int.MaxValue;
                for (RolebaseAttribute r = RolebaseAttribute.__EquipRefiningBegin; r < RolebaseAttribute.__EquipRefiningEnd; r++)
                {
                    int e = GetBaseProp<int>(r);
                    if (e < minLevel)
                        minLevel = e;
                }
                return minLevel;
            }
        }

        /// <summary>
        /// Copies from index 1 onward; entry 0 of the list is never written. Then one init signal
        /// is raised for the whole table.
        /// </summary>
        public void SetAllBattleProp(List<float> allBattle)
        {
            for (int i = 1; i < allBattle.Count; i++)
            {
                battleProps.Add<float>(i, allBattle[i]); ;
            }
            try
            {
                Sig.property.emit_AllBattlePropInit(owner);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only acts when the value really changes, so repeated syncs of the same stat cause no
        /// callbacks. If the owner callback throws, the signal after it is skipped.
        /// </summary>
        public void SetBattleProp(AllBattleProp type, float value)
        {
            int t = (int)type;
            float oldValue = battleProps.Get<float>(t);
            if (oldValue != value)
            {
                battleProps.Set(t, value);
                try
                {
                    owner.Callback_PropertyChanged_Battle(type, value);
                    Sig.property.emit_BattleProp(owner, type, value);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Picks the max resource stat for the owner's career. Careers not listed here return 0.
        /// </summary>
        public float GetMaxSp()
        {
            float spValue = 0;
            Career career = (Career)GetBaseProp<int>(RolebaseAttribute.Career);
            if (career == Career.Knight)
            {
                spValue = GetBattleProp(AllBattleProp.Maxholypower);
            }
            else if (career == Career.Magician)
            {
                spValue = GetBattleProp(AllBattleProp.Maxmagicpower);
            }
            else if (career == Career.Bravo)
            {
                spValue = GetBattleProp(AllBattleProp.Maxshadowpower);
            }
            else if (career == Career.SoulReaper)
            {
                spValue = GetBattleProp(AllBattleProp.Maxragepower);
            }
            else if (career == Career.Mechanic)
            {
                spValue = GetBattleProp(AllBattleProp.MaxMechanicPower);
            }
            return spValue;
        }

        public float GetBattleProp(AllBattleProp type)
        {
            return battleProps.Get<float>((int)type);
        }

        public void SetPetStateProp(PetState type, byte value)
        {
            if (statesProps != null)
            {
                int index = (int)type;
                try
                {
                    statesProps.Set(index, value);
                    owner.Callback_PropertyChanged_PetState(type, value);
                }
                catch (Exception) { }
            }
        }

        public byte GetPetStateProp(PetState type)
        {
            if (statesProps != null)
                return statesProps.Get<byte>((int)type);
            return 0;
        }

        public void InsertHatredObject(ulong code)
        {
            if (hatelistProp != null && !hatelistProp.Contains(code))
                hatelistProp.Add(code);
        }

        public void RemoveHatredObject(ulong code)
        {
            if (hatelistProp != null)
                hatelistProp.Remove(code);
        }

        /// <summary>
        /// Add and the two remove opcodes change the list, and DEFAULT or an unknown value leaves
        /// it as is. The update signal is raised in every case while the list exists.
        /// </summary>
        public void OperatorHatredList(ulong code, sbyte op)
        {
            if (hatelistProp != null)
            {
                HateListMethod hateOp = (HateListMethod)op;
                if (hateOp == HateListMethod.Add)
                    InsertHatredObject(code);
                else if (hateOp == HateListMethod.Remove_OutOfCombat)
                    RemoveHatredObject(code);
                else if (hateOp == HateListMethod.Remove_OutOfArea)
                    RemoveHatredObject(code);
                try
                {
                    Sig.property.emit_UpdateHateInfo(owner, code, op);
                }
                catch (Exception) { }
            }
        }

        public ulong GetTopHatredObject()
        {
            if (hatelistProp != null && hatelistProp.Count > 0)
                return hatelistProp[0];
            return 0;
        }

        /// <summary>
        /// Linear scan comparing the uint argument against the stored ulong codes.
        /// </summary>
        public bool IsHatredObject(uint code)
        {
            bool result = false;
            if (hatelistProp != null)
            {
                for (int i = 0; i < m_hateListProp.Count; i++)
                {
                    if (m_hateListProp[i] == code)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Empties the whole list, not only its top entry, and always raises the clear signal.
        /// </summary>
        public void ClearTopHatredObject()
        {
            if (hatelistProp != null)
                m_hateListProp.Clear();
            try
            {
                Sig.property.emit_ClearHateInfo();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Records or refreshes the counter-attack, then recolors head text for that player and
        /// their pets.
        /// </summary>
        public void HandleAddCounterAttack(ulong code)
        {
            AddCounterAttack(code);
            HandleCounterAttackChangeHeadText(code);
        }

        void HandleRemoveCounterAttack(ulong code)
        {
            RemoveCounterAttack(code);
            HandleCounterAttackChangeHeadText(code);
        }

        void AddCounterAttack(ulong code)
        {
            // A re-add removes the old entry first, so the start time is reset to now and the
            // 180-second window restarts.
            if (code > 0 && code > 0 && m_counterAttackDic != null)
            {
                if (m_counterAttackDic.ContainsKey(code))
                    m_counterAttackDic.Remove(code);
                m_counterAttackDic.Add(code, GameTime.GetNowTimeMillisecond());
            }
        }

        /// <summary>
        /// A pet target is resolved to its host's code, so attacks from a pet count as from its
        /// owner. Checking an expired entry removes it as a side effect.
        /// </summary>
        public bool IsInCounterAttack(Character target)
        {
            bool result = false;
            double beginTime = 0;
            if (target != null)
            {
                ulong code = target.code;
                if (target is Pet)
                {               
                    code = (target as Pet).hostCode;    
                }
                if (m_counterAttackDic != null && m_counterAttackDic.TryGetValue(code, out beginTime))
                {
                    result = IsCounterAttackValid(code, beginTime);
                }
            }
            return result;
        }

        /// <summary>
        /// Valid while start time plus 180000 ms is still at or after now. Example: an entry added
        /// at t=10000 is valid up to t=190000 and removed by the first check after that.
        /// </summary>
        bool IsCounterAttackValid(ulong code, double beginTime)
        {
            bool result = false;
            if (beginTime + m_counterAttackValidTime >= GameTime.GetNowTimeMillisecond())
            {
                result = true;
            }
            else
            {
                HandleRemoveCounterAttack(code);
                result = false;
            }
            return result;
        }

        void RemoveCounterAttack(ulong code)
        {
            if (m_counterAttackDic != null && m_counterAttackDic.ContainsKey(code))
            {
                m_counterAttackDic.Remove(code);
            }
        }

        /// <summary>
        /// Each removal also recolors that player's head text and pets'.
        /// </summary>
        public void RemoveCounterAttackList(List<uint> codeList)
        {
            if (codeList != null)
            {
                for (int i = 0; i < codeList.Count; i++)
                {
                    HandleRemoveCounterAttack(codeList[i]);
                }
            }
        }

        void HandleCounterAttackChangeHeadText(ulong code)
        {
            HandleCounterAttackChangeForSelfOfHeadText(code);
            HandleCounterAttackChangeForPetOfHeadText(code);
        }

        void HandleCounterAttackChangeForSelfOfHeadText(ulong code)
        {
            Singleton<HUDTextMonoBehaviour>.Instance.SetHeadTextColor(code);
        }

        /// <summary>
        /// Looks the code up as a Player in the owner's scene. Codes that are not players, or have
        /// no pet list, recolor no pets.
        /// </summary>
        void HandleCounterAttackChangeForPetOfHeadText(ulong code)
        {
            if (owner != null && owner.scene != null)
            {
                Player tempPlayer = owner.scene.Find<Player>(code);
                if (tempPlayer != null && tempPlayer.petList != null)
                {
                    for (int i = 0; i < tempPlayer.petList.Count; i++)
                    {
                        Singleton<HUDTextMonoBehaviour>.Instance.SetHeadTextColor(tempPlayer.petList[i].code);
                    }
                }
            }
        }


        /// <summary>
        /// Runs only for a local owner. Once the accumulated time passes the threshold, every
        /// counter-attack entry is checked, and expired ones are removed.
        /// </summary>
        public void Tick(float elapsedTime)
        {
            if (owner.IsLocal())
            {
                m_timeMark += elapsedTime;
                if (m_timeMark > m_checkCounterAttackTime)
                {
                    m_timeMark = 0;
                    if (m_counterAttackDic != null && m_counterAttackDic.Count > 0)
                    {
                        // Keys are copied to a list first because the validity check may remove
                        // entries, and removing from a Dictionary while enumerating its keys
                        // throws.
                        List<ulong> codeList = m_counterAttackDic.Keys.ToList();
                        for (int i = 0; i < codeList.Count; i++)
                        {
                            IsCounterAttackValid(codeList[i], m_counterAttackDic[codeList[i]]);
                        }
                    }
                }
                if (m_isInRequestDuelInterval)
                {
                    // After 10000 ms since the stamp, the cooldown ends and the stamp moves to
                    // now.
                    if (GameTime.GetNowTimeMillisecond() - m_requestDuelTimeMark >= m_requestDuelAgainTime)
                    {
                        m_isInRequestDuelInterval = false;
                        m_requestDuelTimeMark = GameTime.GetNowTimeMillisecond();
                    }
                }
            }
        }

        /// <summary>
        /// Computed once and cached until something resets it. The default is 1.0 second. Players
        /// take the delay of the weapon in the dress slot of the backpack singleton. Monsters and
        /// pets read their config delay in milliseconds, so a delay of 1500 gives 1.5. A missing
        /// config keeps 1.0.
        /// </summary>
        public float GetAtkInterval()
        {
            if (m_minAttackIntervalTime == -1)
            {
                m_minAttackIntervalTime =  1.0f;
                if (typeof(Player).IsInstanceOfType(owner))
                {
                    GoodsInfoBase info = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (int)EquipmentDefine.EquipmentType.Weapon);
                    if (info != null)
                    {
                        ChangeAtkIntervalByWeapon((int)info.m_id);
                    }
                }
                else if (typeof(Monster).IsInstanceOfType(owner))
                {
                    Monster monster = owner as Monster;
                    if (monster != null)
                    {
                        Database.Monster data = Database.Monster.Get(monster.id);
                        if (data != null)
                        {
                            m_minAttackIntervalTime = data.AttackDelay / 1000.0f;
                        }

                    }
                }
                else if (typeof(Pet).IsInstanceOfType(owner))
                {
                    Pet pet = owner as Pet;
                    if (pet != null)
                    {
                        Database.Pet data = Database.Pet.Get(pet.id);
                        if (data != null)
                        {
                            m_minAttackIntervalTime = data.AtkDelay / 1000.0f;
                        }
                    }
                }
            }
            return m_minAttackIntervalTime;
        }

        /// <summary>
        /// Only player owners and equipment whose type is weapon change the interval. Other ids
        /// leave the cached value unchanged.
        /// </summary>
        public void ChangeAtkIntervalByWeapon(int weaponId)
        {
            if (typeof(Player).IsInstanceOfType(owner))
            {
                Database.Equipment equipment = Database.Equipment.Get(weaponId);
                if (equipment != null && equipment.Type == (int)EquipmentDefine.EquipmentType.Weapon)
                {
                    m_minAttackIntervalTime = equipment.AtkDelay / 1000.0f;
                }
            }
        }

        /// <summary>
        /// Sets 1.0, not the -1 sentinel, so a later GetAtkInterval will not redo the weapon
        /// lookup.
        /// </summary>
        public void SetDefaultAtkInterval()
        {
            if (typeof(Player).IsInstanceOfType(owner))
            {
                m_minAttackIntervalTime = 1.0f;
            }
        }

        /// <summary>
        /// Always produces an empty string via _Dump.
        /// </summary>
        public override string Dump()
        {
            return _Dump();
        }

        string _Dump()
        {
            return string.Empty;
        }
    }
}
