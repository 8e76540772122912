/*
 * Keeps the client-side state for the pet chapter (PvE) and city-capture (PvP) activities and
 * exchanges it with the game server. Initialize builds the chapter catalog from the PetWar table
 * and sizes the two five-slot pet lists, and GetCityList builds the city list from the PetPVP
 * table the first time it is called. Server replies arrive through the OnNetMessage overloads,
 * which update these lists in place and emit Sig.MountAndPet signals so panels can redraw.
 * PVEBattle, PVEBattleAgain and PVPBattle send battle requests and set BattleType, which the
 * battle-sequence callback reads. Initialize and Uninitialize must be called as a pair, because
 * one subscribes and registers handlers and the other removes them.
 */
using Database;
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Game;
using Common;

namespace MountAndPet
{
    public class PetActivityManager : Singleton<PetActivityManager>
    {
        private byte m_curRewardLevel = 0;
        private int m_power = 0;                  //体力
        /// <summary>
        /// ID of the PvE node in the last battle request. It can be one node ahead of m_curBattleID
        /// until the battle sequence arrives.
        /// </summary>
        private int m_postBattleID = 0;
        /// <summary>
        /// ID of the PvE node treated as current. GetCatalogCurBattle looks it up, and
        /// PVEBattleAgain starts from it.
        /// </summary>
        private int m_curBattleID = 0;
        public int Sack = 0;
        public int Point = 0;
        private int m_curBattlePVPID = 0;
        public int CaptureCityCount = 0;
        private bool m_isNewReport = false;
        public uint PVPStartTime = 0;
        public uint PVPEndTime = 0;
        /// <summary>
        /// One entry per PetWar row, in key order. Server updates change these entries in place, so
        /// the same instances are handed out through CatalogList and the signals.
        /// </summary>
        private List<CatalogInfo> m_catalogList = new List<CatalogInfo>();
        private NetMessageReg m_msgReg;
        /// <summary>
        /// Five slots after Initialize, with 0 marking an empty slot. AckStandSort overwrites it
        /// but never resizes it.
        /// </summary>
        private List<ushort> m_sortList = new List<ushort>();
        /// <summary>
        /// Empty until GetCityList fills it from PetPVP. GetCityInfoByID returns null for every ID
        /// until then.
        /// </summary>
        private List<CityInfo> m_cityList = new List<CityInfo>();
        public List<PvpBattleReportInfo> m_reportList = new List<PvpBattleReportInfo>();
        /// <summary>
        /// Five slots after Initialize. PvpBattleResult clears indices 0 to 4 directly, so the list
        /// must keep at least five entries.
        /// </summary>
        public List<ushort> PostBattlePetList = new List<ushort>();
        /// <summary>
        /// Duration per city type, filled by GetCityList: type 1 goes to slot 0 and type 4 to slot
        /// 3.
        /// </summary>
        public int[] IncomeTime = new int[4];

        public byte BattleType = 0;                //0:pve   1:pvp
        /// <summary>
        /// Resets counters, then fills the catalog and sizes the lists. The catalog is not cleared
        /// here, so calling Initialize twice without Uninitialize would add every chapter twice.
        /// </summary>
        public override void Initialize()
        {
            Sig.PetRoundBattle.slot_PetBattleSequence += PetBattleSequence;
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_UpdateCatalogList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AckRewardLevel>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AckStandSort>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpdatePower>(OnNetMessage),
				NetMessageReg.Bind<GS2U_BuyPowerInfo>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PetPveSweepAck>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PvpBattleInfoRes>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PvpPosSaveAck>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PvpBattleResult>(OnNetMessage),
				NetMessageReg.Bind<GS2U_UpdateReel>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PvpBattleUpdateReport>(OnNetMessage),
				NetMessageReg.Bind<GS2U_PvpBattleReportTip>(OnNetMessage));

            m_curRewardLevel = 0;
            m_power = 0;
            m_curBattleID = 0;
            Sack = 0;
            Point = 0;
            m_curBattlePVPID = 0;
            m_isNewReport = false;
            PVPStartTime = 0;
            PVPEndTime = 0;

            //宠物章节
            List<int> keys = PetWar.GetKeys();
            // Star starts at 0 for each chapter, so GetOpenStarCount counts only stars the server
            // has sent.
            for (int i = 0; i < keys.Count; ++i)
            {
                PetWar item = PetWar.Get(keys[i]);
                CatalogInfo info = new CatalogInfo();
                info.ID = (ushort)item.id;
                info.Star = 0;
                info.ChapterName = item.chapterName;
                info.Chapter = item.chapter;
                info.Node = item.point;
                info.exp = item.exp;
                info.money = item.money;
                info.CostPower = item.cost;
                info.BattleValue = item.monsterpower;
                info.roundOff = item.roundoff;
                info.next = item.nextid;
                for (int j = 0; item.monster != null && j < item.monster.GetArrayCount(); j++)
                {
                    info.MousterList.Add(item.monster.GetInteger(j));
                }
                for (int j = 0; item.monstericon != null && j < item.monstericon.GetArrayCount(); j++)
                {
                    info.MousterIconList.Add(item.monstericon.GetInteger(j));
                }
                for (int j = 0; item.gift_1 != null && j < item.gift_1.GetArrayCount(); j++)
                {
                    info.GiftList.Add(item.gift_1.GetInteger(j));
                }
                m_catalogList.Add(info);
            }

            //时间
            GlobalSetup setup = GlobalSetup.Get("petpvp_duringTime");
            // The PvP time window is read only when exactly two parameters are set; otherwise both
            // times stay 0.
            if (setup != null && setup.setpara != null && setup.setpara.GetArrayCount() == 2)
            {
                PVPStartTime = setup.setpara.Get<uint>(0);
                PVPEndTime = setup.setpara.Get<uint>(1);
            }
            
            //出站排序
            m_sortList.Clear();
            // Pre-fills five zeros, so the server-list copies below overwrite slots instead of
            // appending to the list.
            for (int i = 0; i < 5; i++)
            {
                m_sortList.Add(0);
            }
            //据点出战
            PostBattlePetList.Clear();
            for (int i = 0; i < 5; i++)
            {
                PostBattlePetList.Add(0);
            }
        }

        /// <summary>
        /// Clears all lists, releases the message registration and removes the battle-sequence
        /// handler that Initialize added.
        /// </summary>
        public override void Uninitialize()
        {
            m_catalogList.Clear();
            m_sortList.Clear();
            m_cityList.Clear();
            m_reportList.Clear();
            PostBattlePetList.Clear();
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Sig.PetRoundBattle.slot_PetBattleSequence -= PetBattleSequence;
        }

        /// <summary>
        /// For a PvE battle, moves the current node to the node that was actually requested. After
        /// a "next node" retry, GetCatalogCurBattle then reports the node now being fought. PvP
        /// battles set BattleType to 1 and leave it unchanged.
        /// </summary>
        private void PetBattleSequence(List<RoundBattleSequence> petDataList)
        {
            if (BattleType == 0)
            {
                m_curBattleID = m_postBattleID;
            }
        }
        /// <summary>
        /// Adds up Star over all catalog entries. Chapters never sent by the server add 0.
        /// </summary>
        public int GetOpenStarCount()
        {
            int count = 0;
            for (int i = 0; i < m_catalogList.Count; i++)
            {
                count += m_catalogList[i].Star;
            }
            return count;
        }
        //战斗
        public bool PVEBattle(int id)
        {
            // Sets the target node first, because PVEBattleAgain reads m_curBattleID as its
            // starting point.
            m_curBattleID = id;
            return PVEBattleAgain(false);
        }

        /// <summary>
        /// Requests a PvE battle on the current node, or on its next node when isSucc is true.
        /// Example: current 101 with next 102 and isSucc true requests 102, and the power check
        /// uses node 102's CostPower. If the next ID is not in the catalog, the current node is
        /// used. If the current ID is not in the catalog, the request goes out without a power
        /// check.
        /// </summary>
        public bool PVEBattleAgain(bool isSucc)
        {
            // Defaults the request to the current node before the search can move it forward.
            m_postBattleID = m_curBattleID;
            for (int i = 0; i < m_catalogList.Count; i++)
            {
                CatalogInfo item = m_catalogList[i];
                if (item.ID == m_curBattleID)
                {
                    if (isSucc)
                    {
                        for (int j = 0; j < m_catalogList.Count; j++)
                        {
                            CatalogInfo next = m_catalogList[j];
                            if (next.ID == item.next)
                            {
                                item = next;
                                m_postBattleID = next.ID;
                                break;
                            }
                        }
                    }
                    // With too little power, a prompt is shown and no request is sent.
                    if (m_power < item.CostPower)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.PetPowerNotEnough), null, null, 0, MsgPriority.Low, true);
                        return false;
                    }
                    break;
                }
            }
            // BattleType is set to 0 after sending, so PetBattleSequence treats the coming
            // sequence as PvE.
            U2GS_RequestBattle req = new U2GS_RequestBattle();
            req.m_id = m_postBattleID;
            Networker.Instance.SendMessage(req);
            BattleType = 0;
            return false;
        }

        /// <summary>
        /// 取当前场景的宠物章节
        /// </summary>
        /// <returns></returns>
        public CatalogInfo GetCatalogCurBattle()
        {
            // Linear search by m_curBattleID. Returns null when no chapter matches, including
            // before the first battle, when the ID is 0.
            for (int i = 0; i < m_catalogList.Count; i++)
            {
                CatalogInfo item = m_catalogList[i];
                if (item.ID == m_curBattleID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks each listed chapter open and sets its stars. IDs not in the catalog are ignored,
        /// and chapters missing from the message keep their earlier state. The whole catalog is
        /// emitted, not only the changed entries.
        /// </summary>
        private void OnNetMessage(GS2U_UpdateCatalogList msg)
        {
            if (msg.m_catalogList == null) return;
            for (int i = 0; i < msg.m_catalogList.Count; i++)
            {
                CatalogNode item = msg.m_catalogList[i];
                for (int j = 0; j < m_catalogList.Count; j++)
                {
                    if (m_catalogList[j].ID == item.m_id)
                    {
                        m_catalogList[j].Star = item.m_starLevel;
                        m_catalogList[j].IsOpen = true;
                        break;
                    }
                }
            }

            Sig.MountAndPet.emit_SynCatalog(m_catalogList);
        }

        private void OnNetMessage(GS2U_AckRewardLevel msg)
        {
            m_curRewardLevel = msg.m_rewardLevel;
            Sig.MountAndPet.emit_SynRewardLevel(m_curRewardLevel);
        }
        private void OnNetMessage(GS2U_AckStandSort msg)
        {
            // Copies the server order into the five fixed slots. Extra server entries are dropped
            // and missing ones become 0. Example: server [7, 9] gives [7, 9, 0, 0, 0].
            if (msg.m_petList == null) return;
            for (int i = 0; i < m_sortList.Count; i++)
            {
                if (i < msg.m_petList.Count)
                {
                    m_sortList[i] = msg.m_petList[i];
                }
                else
                {
                    m_sortList[i] = 0;
                }
            }
            Sig.MountAndPet.emit_SynStandSort(m_sortList);
        }
        private void OnNetMessage(GS2U_UpdatePower msg)
        {
            m_power = msg.m_power;
            Sig.MountAndPet.emit_SynPower(m_power);
        }
        private void OnNetMessage(GS2U_BuyPowerInfo msg)
        {
            Sig.MountAndPet.emit_NoticeBuyPower(msg);
        }
        private void OnNetMessage(GS2U_PetPveSweepAck msg)
        {
            PetPVECleanPanel.Open(msg);
        }

        /// <summary>
        /// Applies the full PvP snapshot: scroll count and points, city owners, battle reports and
        /// the defending pets. Each part is applied only when its list is present in the message.
        /// </summary>
        private void OnNetMessage(GS2U_PvpBattleInfoRes msg)
        {
            Sack = msg.m_reel;
            Point = msg.m_point;
            Sig.MountAndPet.emit_NoticeSackNum(Sack);
            // Builds the city list on first use, so cities can be matched here even before any
            // panel has asked for them.
            List<CityInfo> list = GetCityList();
            CaptureCityCount = 0;
            ulong roleId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            // CaptureCityCount counts the message entries owned by this role, whether or not the
            // city ID exists in the table.
            if (msg.m_cl != null)
            {
                for (int i = 0; i < msg.m_cl.Count; i++)
                {
                    PvPCityInfo item = msg.m_cl[i];
                    if (item.m_roleID == roleId)
                    {
                        CaptureCityCount++;
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        CityInfo info = list[j];
                        if (info.ID == item.m_cityID)
                        {
                            info.CityTime = item.m_cityTime;
                            info.RoleID = item.m_roleID;
                            info.CityHp = item.m_cityHp;
                            info.CityMax = item.m_cityMax;
                            info.Force = item.m_force;
                            info.RoleName = item.m_roleName;
                            info.PetList.Clear();
                            if (item.m_petList != null)
                                info.PetList.AddRange(item.m_petList);
                            break;
                        }
                    }
                }
            }
            // m_cityList is the same list instance that was just updated through list.
            Sig.MountAndPet.emit_NoticeCityList(m_cityList);
            if (msg.m_bpl != null)
            {
                m_reportList.Clear();
                m_reportList.AddRange(msg.m_bpl);
                // The comparer subtracts x's time from y's, so a report with a larger m_time sorts
                // toward the front. UpdateReport keeps the same order by inserting at index 0.
                m_reportList.Sort(delegate(PvpBattleReportInfo x, PvpBattleReportInfo y)
                {
                    return (int)(y.m_time - x.m_time);
                });
                Sig.MountAndPet.emit_NoticeBattleReport(m_reportList);
            }
            if (msg.m_pl != null)
            {
                // Same fixed five-slot copy as AckStandSort, padding with 0.
                for (int i = 0; i < PostBattlePetList.Count; i++)
                {
                    if (i < msg.m_pl.Count)
                    {
                        PostBattlePetList[i] = msg.m_pl[i];
                    }
                    else
                    {
                        PostBattlePetList[i] = 0;
                    }
                }
                Sig.MountAndPet.emit_NoticePosition();
            }
        }
        /// <summary>
        /// Server confirmation of the saved defence line. It updates the slots only when a pet list
        /// is present.
        /// </summary>
        private void OnNetMessage(GS2U_PvpPosSaveAck msg)
        {
            if (msg.m_petList != null)
            {
                for (int i = 0; i < PostBattlePetList.Count; i++)
                {
                    if (i < msg.m_petList.Count)
                    {
                        PostBattlePetList[i] = msg.m_petList[i];
                    }
                    else
                    {
                        PostBattlePetList[i] = 0;
                    }
                }
                Sig.MountAndPet.emit_NoticePosition();
            }
        }
        /// <summary>
        /// The result panel gets the message first, even when there is no city data to apply.
        /// </summary>
        private void OnNetMessage(GS2U_PvpBattleResult msg)
        {
            Singleton<PanelLogicManager>.Instance.petRoundBettleResult.OnRecv_PVPResult(msg);
            if (msg.m_pi == null)
                return;
            // A result of 0 empties all five defending slots.
            if (msg.m_res == 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    PostBattlePetList[i] = 0;
                }
            }
            // Recounts owned cities over the whole local list after the one updated city is
            // applied. The loop does not stop at the match, so every city is counted.
            CaptureCityCount = 0;
            ulong roleId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            CityInfo updateInfo = null;
            for (int j = 0; j < m_cityList.Count; j++)
            {
                CityInfo info = m_cityList[j];
                if (info.ID == msg.m_pi.m_cityID)
                {
                    info.CityTime = msg.m_pi.m_cityTime;
                    info.RoleID = msg.m_pi.m_roleID;
                    info.CityHp = msg.m_pi.m_cityHp;
                    info.CityMax = msg.m_pi.m_cityMax;
                    info.Force = msg.m_pi.m_force;
                    info.RoleName = msg.m_pi.m_roleName;
                    info.PetList.Clear();
                    if (msg.m_pi.m_petList != null)
                        info.PetList.AddRange(msg.m_pi.m_petList);
                    updateInfo = info;
                }
                if (info.RoleID == roleId)
                {
                    CaptureCityCount++;
                }
            }
            // Only the one changed city is emitted, not the whole list.
            if (updateInfo != null)
            {
                Sig.MountAndPet.emit_NoticeCityOne(updateInfo);
            }
        }
        private void OnNetMessage(GS2U_UpdateReel msg)
        {
            Sack = msg.m_reel;
            Sig.MountAndPet.emit_NoticeSackNum(Sack);
        }
        private void OnNetMessage(GS2U_PvpBattleUpdateReport msg)
        {
            if (msg == null || msg.m_br == null)
                return;
            // Inserting at the front keeps the newest report first without sorting again.
            m_reportList.Insert(0, msg.m_br);
            Sig.MountAndPet.emit_NoticeBattleReport(m_reportList);
        }
        private void OnNetMessage(GS2U_PvpBattleReportTip msg)
        {
            // Sets the property rather than the field so that the menu prompt is updated as well.
            IsNewReport = true;
        }

        /// <summary>
        /// Builds the city list once from PetPVP and returns the cached list on later calls.
        /// DuringTime is the row's time multiplied by a factor that is 1 by default, or the first
        /// petpvp_time parameter times 60 when that setup exists. Example: time 2 with parameter 3
        /// gives 2 × 180 = 360.
        /// </summary>
        public List<CityInfo> GetCityList()
        {
            if (m_cityList.Count == 0)
            {
                float time = 1.0f;
                GlobalSetup setup = GlobalSetup.Get("petpvp_time");
                if (setup != null)
                {
                    time = setup.setpara.Get<int>(0) * 60;
                }
                List<int> id = PetPVP.GetKeys();
                for (int i = 0; i < id.Count; ++i)
                {
                    PetPVP item = PetPVP.Get(id[i]);
                    CityInfo info = new CityInfo();
                    info.ID = (ushort)item.id;
                    info.Name = item.name;
                    info.Level = item.level;
                    info.Postion.x = item.petmapx;
                    info.Postion.y = item.petmapy;
                    info.DuringTime = (int)(item.time * time);
                    info.Icon = item.res;
                    // Records each city's duration under its type, so IncomeTime holds the value
                    // from the last city of each type.
                    if (item.type <= IncomeTime.Length)
                    {
                        IncomeTime[(item.type - 1)] = info.DuringTime;
                    }
                    // Only drop_show entries with exactly two values (item ID and count) become
                    // rewards.
                    for (int j = 0; item.drop_show != null && j < item.drop_show.GetArrayCount(); j++) {
                        Common.DataTable data = item.drop_show.GetTable(j);
                        if (data != null && data.GetArrayCount() == 2) {
                            RewardItem rItem = new RewardItem();
                            rItem.ID = data.GetInteger(0);
                            rItem.Count = data.GetInteger(1);
                            info.RewardList.Add(rItem);
                        }
                    }
                    // RewardOne is taken from the first drop_money table, but a positive drop_item
                    // replaces it with that item and a count of 1.
                    if (item.drop_money != null && item.drop_money.GetArrayCount() > 0)
                    {
                        Common.DataTable data = item.drop_money.GetTable(0);
                        if (data.GetArrayCount() == 2)
                        {
                            info.RewardOne.ID = data.GetInteger(0);
                            info.RewardOne.Count = data.GetInteger(1);
                        }
                    }
                    if (item.drop_item > 0)
                    {
                        info.RewardOne.ID = item.drop_item;
                        info.RewardOne.Count = 1;
                    }

                    m_cityList.Add(info);
                }
            }
            return m_cityList;
        }

        public List<ushort> MySortList
        {
            get
            {
                return m_sortList;
            }
        }
        public int PowerValue
        {
            get
            {
                return m_power;
            }
        }

        public int RewardValue
        {
            get
            {
                return m_curRewardLevel;
            }
        }

        public List<CatalogInfo> CatalogList
        {
            get
            {
                return m_catalogList;
            }
        }

        /// <summary>
        /// BattleType 1 stops PetBattleSequence from overwriting the PvE node. The request carries
        /// the city's current owner, or 0 when the city is not in the list.
        /// </summary>
        public void PVPBattle(byte id)
        {
            BattleType = 1;
            m_curBattlePVPID = id;
            U2GS_RequestPvpBattle req = new U2GS_RequestPvpBattle();
            req.m_cityID = id;
            req.m_roleID = 0;
            CityInfo info = GetCityInfoByID(id);
            if (info != null)
            {
                req.m_roleID = info.RoleID;
            }
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// Linear search by ID. Returns null when the city list has not been built yet.
        /// </summary>
        public CityInfo GetCityInfoByID(int ID)
        {
            for (int i = 0; i < m_cityList.Count; i++)
            {
                CityInfo item = m_cityList[i];
                if (item.ID == ID)
                {
                    return item;
                }
            }
            return null;
        }

        public CityInfo GetCityCurBattle()
        {
            return GetCityInfoByID(m_curBattlePVPID);
        }

        /// <summary>
        /// Every write also sets the PetPVE main-menu prompt, so the marker and the prompt change
        /// together.
        /// </summary>
        public bool IsNewReport
        {
            get
            {
                return m_isNewReport;
            }
            set
            {
                m_isNewReport = value;
                MainPrompt.SetPrompt(TMenuType.PetPVE, m_isNewReport);
            }
        }
    }

    /// <summary>
    /// One PvE chapter node. Star defaults to 1, but the manager sets it to 0 when it builds the
    /// catalog.
    /// </summary>
    public class CatalogInfo
    {
        public ushort ID;
        public byte Star = 1;
        public string ChapterName = string.Empty;
        public int Chapter = 0;
        public int Node = 0;
        public int CostPower = 0;
        public int exp = 0;
        public int money = 0;
        public int BattleValue = 0;
        public int roundOff = 0;
        public int next = 0;
        public bool IsOpen = false;      //是否开启
        public bool isExpand = false;
        public List<int> MousterList = new List<int>();
        public List<int> MousterIconList = new List<int>();
        public List<int> GiftList = new List<int>();
    }

    /// <summary>
    /// One PvP city. The first group of fields comes from the PetPVP table, and the owner fields
    /// from CityTime onward are overwritten by server messages.
    /// </summary>
    public class CityInfo
    {
        public int ID;
        public string Name = string.Empty;
        public int Level;
        public UnityEngine.Vector3 Postion = UnityEngine.Vector3.zero;
        public int DuringTime;
        public string Icon = string.Empty;
        public List<RewardItem> RewardList = new List<RewardItem>();
        public RewardItem RewardOne = new RewardItem();
        public int Index;
        public ulong CityTime;
        public ulong RoleID;
        public uint CityHp;
        public uint CityMax;
        public uint Force;
        public string RoleName = string.Empty;
        public Career RoleCareer = Career.Knight;
        public List<ushort> PetList = new List<ushort>();
    }

    /// <summary>
    /// An item ID with a count, used for city drop rewards.
    /// </summary>
    public class RewardItem
    {
        public int ID;
        public int Count;
    }
}
