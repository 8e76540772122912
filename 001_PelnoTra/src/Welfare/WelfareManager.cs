/*
 * Tracks which welfare (reward) activities the client should list and whether each should be
 * highlighted with an effect, and keeps that list sorted for the welfare and main panels. Network
 * handlers and player attribute changes store raw state: sign-in slots, recharge amounts, level
 * rewards, seven-day missions and exchange events. Each then registers or re-checks a WelfareInfo
 * entry in m_dailyInfo through AddDailyInfo or ChangeDailyInfo. Each entry carries a Can… callback
 * that turns the stored state into a WelfareShowType. SortAndUpdate then reorders the list and
 * pushes the overall effect flag to the UI. Initialize must run before any message arrives, and
 * Uninitialize detaches everything and clears the per-session data.
 */
using System;
using System.Collections.Generic;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Daily;
using UnityEngine;

namespace Welfare
{
    public class WelfareManager : Singleton<WelfareManager>
    {
        #region 成员
        /// <summary>
        /// Guards AddDailyRecharge so the recharge entry and its 4:00 callback are registered only
        /// once per session; UninitializeData resets it.
        /// </summary>
        private bool isInitRechargeDay;
        /// <summary>
        /// Today's recharged amount, taken from the bits above the low byte of the value passed to
        /// ChangeRechargeDaily.
        /// </summary>
        public uint rechargeMoney;
        /// <summary>
        /// Id of the highest daily-recharge tier already claimed, from the low byte of the same
        /// value; CheRechargeDay compares tier ids against it.
        /// </summary>
        public uint getReward;
        /// <summary>
        /// Day of week counted from 4:00, not midnight, because the current time is shifted back
        /// four hours before taking DayOfWeek.
        /// </summary>
        public System.DayOfWeek dailyDay;
        
        public static float lastGetTime = -3.4028235E+38f;
        /// <summary>
        /// Player levels whose level reward has already been received; null until the server's
        /// PlayerLevelReward list or a first receive result arrives.
        /// </summary>
        private List<byte> m_levelRewardList;
        /// <summary>
        /// Cache of every configured reward level, filled lazily by CanLevelReward and dropped by
        /// UninitializeData.
        /// </summary>
        private List<int> m_levelRewardAll;

        /// <summary>
        /// Sign-in slots indexed by m_signType: the handlers read slot 0 as the daily sign-in,
        /// slots 1 to 7 as the seven-day sign-in and slot 8 as phone binding.
        /// </summary>
        public SignInInfo[] m_checkInInfo = new SignInInfo[9];
        /// <summary>
        /// Every welfare entry currently known; SortAndUpdate reorders it after each add or change,
        /// so indexes are not stable.
        /// </summary>
        public List<WelfareInfo> m_dailyInfo = new List<WelfareInfo>();
        /// <summary>
        /// Per sign-in type cache of the first award row that has a model path.
        /// </summary>
        private Dictionary<int, SigninAward> m_signinAwardModel = new Dictionary<int, SigninAward>();
        /// <summary>
        /// Last offline-experience message; ChangeLeavedExp reads it to decide whether that entry
        /// shows.
        /// </summary>
        public GS2U_SendLeavedExp leavedExp;
        
        /// <summary>
        /// Full seven-day mission list; the update handler writes later per-mission changes into
        /// it.
        /// </summary>
        public GS2U_SevenMissionDataList m_GS2U_SevenMissionDataList;
        /// <summary>
        /// Most recent single-mission update, read by CanUpdateSevenDayTarget.
        /// </summary>
        public GS2U_SevenMissionDataUpdate m_GS2U_SevenMissionDataUpdate;
        /// <summary>
        /// Exchange activities received since the last RefreshOperatorAct; several can share one
        /// m_exchangeType and therefore one welfare entry.
        /// </summary>
        public List<GS2U_OperateAct_Exchange> m_operatorActivity = new List<GS2U_OperateAct_Exchange>();
        /// <summary>
        /// 添加日常签到
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public WelfareInfo AddDailyInfo(WelfareType type, CheckIsValid check, int param = 0)
        {
            // A null callback is rejected before the list is touched, so nothing is added or
            // re-sorted. An existing entry with the same type and param is replaced by a fresh
            // WelfareInfo instead of being updated, so a second call can swap its callback (the
            // seven-day target moves from CanShowSevenDayTarget to CanUpdateSevenDayTarget this
            // way).
            Debug.Log(type + ",1" +check);
            if (check == null)
            {
                return null;
            }
            Debug.Log(type + ",2" + check);
            WelfareInfo welfareInfo = null;
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].type == type && m_dailyInfo[i].param == param)
                {
                    Debug.Log(type + ",3" + check);
                    m_dailyInfo[i] = new WelfareInfo(type ,check,param);
                    welfareInfo = m_dailyInfo[i];
                    break;
                }
            }
            if (welfareInfo == null)
            {
                welfareInfo = new WelfareInfo(type, check, param);
                Debug.Log(type + "," + check);
                m_dailyInfo.Add(welfareInfo);
            }
            SortAndUpdate(welfareInfo);
            return welfareInfo;
        }
        /// <summary>
        /// 改变活动状态
        /// </summary>
        /// <param name="type"></param>
        public void ChangeDailyInfo(WelfareType type,int param = 0)
        {
            // Only the first entry matching both type and param is re-evaluated, by calling its
            // stored callback again. If no entry was ever added for that pair, the call does
            // nothing, so an AddDailyInfo must come first.
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].type == type && m_dailyInfo[i].param == param)
                {
                    m_dailyInfo[i].showType = m_dailyInfo[i].ckeckDel(type, param);
                    SortAndUpdate(m_dailyInfo[i]);
                    break;
                }
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="info"></param>
        private void SortAndUpdate(WelfareInfo info)
        {
            // Orders entries by descending showType value. Within the same showType, entries
            // needing an effect come first, and ties fall back to ascending sortId; for example
            // two ShowAndVfx entries without effects with sortId 5 and 2 end up as 2 then 5.
            m_dailyInfo.Sort((x, y) => 
            {
                if (x.showType == y.showType && x.needVfx == y.needVfx)
                {
                    return x.sortId - y.sortId;
                }
                if (x.showType == y.showType)
                {
                    return (!x.needVfx ? 1 : -1);
                }
                return (int)y.showType - (int)x.showType;
            });
            //福利
            WelfarePanel welfarePanel = Singleton<SinglePanelMgr>.Instance.TryWelfarePanel();
            if (welfarePanel != null)
            {
                welfarePanel.ChangeCheckState(info);
            }
            // The main panel's welfare icon effect depends on all entries, not only the changed
            // one, so it is recomputed over the whole list.
            bool state = GetAllVfxState();
            //福利特效
            MainPanel mainPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
            ActivityPanel activity = mainPanel != null ? mainPanel.m_activity : null;
            if (activity != null)
            {
                activity.SetWelfareState(state);
            }
        }

        /// <summary>
        /// 当前是否需要特效展示
        /// </summary>
        public bool GetAllVfxState()
        {
            // True as soon as one entry both wants an effect and is in ShowAndVfx state; an empty
            // list gives false.
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].needVfx && m_dailyInfo[i].showType == WelfareShowType.ShowAndVfx)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 接口
        /// <summary>
        /// Binds every server message this manager handles to its OnNetMessage overload and listens
        /// for local attribute changes; Uninitialize undoes both.
        /// </summary>
        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
                   {
                    NetMessageReg.Bind<GS2U_SignIn>(OnNetMessage),
                    NetMessageReg.Bind<EveryDaySignIn>(OnNetMessage),
                    NetMessageReg.Bind<SevenDaySignIn>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_BindPhoneResult>(OnNetMessage),
                    NetMessageReg.Bind<BindPhoneAwardGet>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_SendLeavedExp>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_SyncServerTime>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_OperateAct_Exchange>(OnNetMessage),

                    NetMessageReg.Bind<GS2U_WorldLevel>(OnNetMessage),

                    NetMessageReg.Bind<PlayerLevelReward>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_ReceivePlayerLevelRewardResult>(OnNetMessage),

                    NetMessageReg.Bind<GS2U_SevenMissionDataList>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_SevenMissionDataUpdate>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_LotteryForTowerBeginTimeEndTime>(OnNetMessage),
            });
            
            Game.Sig.property.slot_AttributeChange_int += AttributeChange; 
        }
        /// <summary>
        /// Disposing the registration and unhooking the attribute signal happen before the data is
        /// cleared, so no late message or signal refills the cleared state.
        /// </summary>
        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Game.Sig.property.slot_AttributeChange_int -= AttributeChange;
            UninitializeData();
        }
        /// <summary>
        /// Clears sign-in slots, entries, offline experience, the award cache and both level-reward
        /// lists. Resetting isInitRechargeDay lets the next sign-in list register the
        /// daily-recharge entry again.
        /// </summary>
        public void UninitializeData()
        {
            ClearCheckInfos();
            m_dailyInfo.Clear();
            isInitRechargeDay = false;
            leavedExp = null;

            m_signinAwardModel.Clear();

            m_levelRewardList = null;
            m_levelRewardAll = null;
        }

        /// <summary>
        /// Returns the first exchange with the given m_exchangeID, or null when none matches.
        /// </summary>
        public GS2U_OperateAct_Exchange GetOptActInfo(int id)
        {
            if (m_operatorActivity != null)
            {
                return m_operatorActivity.Find(o => o.m_exchangeID == id);
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each call with every exchange of the given type; the result is
        /// empty, not null, when none match.
        /// </summary>
        public List<GS2U_OperateAct_Exchange> GetOptActsInfo(int type)
        {
            List <GS2U_OperateAct_Exchange> infos = new List<GS2U_OperateAct_Exchange>();

            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                if (m_operatorActivity[i].m_exchangeType == type)
                {
                    infos.Add(m_operatorActivity[i]);
                }
            }

            return infos;
        }

        /// <summary>
        /// The entries are removed before m_operatorActivity is cleared because RemoveAll reads
        /// each stored exchange's type to find its entry. The server then resends exchanges, which
        /// re-add their entries through the handler below.
        /// </summary>
        public void RefreshOperatorAct()
        {
            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                m_dailyInfo.RemoveAll(o => o.type == WelfareType.OperatorActivity && o.param == m_operatorActivity[i].m_exchangeType);
            }
            m_operatorActivity.Clear();
            U2GS_OperateExchangeRefresh msg1 = new U2GS_OperateExchangeRefresh();
            Networker.Instance.SendMessage(msg1);

            U2GS_QuerySevenMissionData msg2 = new U2GS_QuerySevenMissionData();
            Networker.Instance.SendMessage(msg2);

            // The level-reward list is requested only while none has been received; once stored,
            // single receive results keep it current.
            List<byte> list = Singleton<WelfareManager>.Instance.LevelRewardList;
            if (list == null)
            {
                PlayerLevelReward msg3 = new PlayerLevelReward();
                Networker.Instance.SendMessage(msg3);
            }
        }

        //------------------
        //接收-----运营活动
        private void OnNetMessage(GS2U_OperateAct_Exchange msg)
        {
            // Name, content and title are converted through ServerStrings.ParseNotice before the
            // message is stored, so later readers see the parsed text.
            msg.m_name = ServerStrings.ParseNotice(msg.m_name);
            msg.m_content = ServerStrings.ParseNotice(msg.m_content);
            msg.m_title = ServerStrings.ParseNotice(msg.m_title);
            m_operatorActivity.Add(msg);
            // The entry is keyed by exchange type, so exchanges sharing a type share one entry and
            // the latest title becomes its name.
            WelfareInfo info = AddDailyInfo(WelfareType.OperatorActivity, CanOperatorActivity, msg.m_exchangeType);
            if (info != null)
            {
                info.name = msg.m_title;
            }

            WelfarePanel p = Singleton<SinglePanelMgr>.Instance.TryWelfarePanel();
            if (p != null)
            {
                p.ResetUI(true);
            }
        }
        //------------------
        //接收-----每日签到列表
        private void OnNetMessage(GS2U_SignIn msg)
        {
            // Each slot is overwritten by the info whose m_signType matches, so m_signType must
            // lie within the nine slots. The flags below make sure each of the three entries is
            // added at most once even if the list repeats a type.
            if (msg != null && msg.m_info_list != null)
            {
                for (int i = 0; i < msg.m_info_list.Count; i++)
                {
                    m_checkInInfo[msg.m_info_list[i].m_signType] = msg.m_info_list[i];
                }
                bool isAdd1 = false;
                bool isAdd2 = false;
                bool isAdd3 = false;
                for (int i = 0; i < msg.m_info_list.Count; i++)
                {
                    if (!isAdd1 && msg.m_info_list[i].m_signType == 0)
                    {
                        isAdd1 = true;
                        AddDailyInfo(WelfareType.EveryDay, CanCheckEveryDay);
                    }
                    if (!isAdd2 && msg.m_info_list[i].m_signType == 1)
                    {
                        isAdd2 = true;
                        AddDailyInfo(WelfareType.SevenDay, CanCheckSevenDay);
                    }
                    if (!isAdd3 && msg.m_info_list[i].m_signType == 8)
                    {
                        isAdd3 = true;
                        AddDailyInfo(WelfareType.MobileBind, CanBindMobile);
                    }
                }

                // Runs at the 4:00 reset: the daily slot goes back to Check, and the first
                // seven-day slot still in UnCheck becomes Check. GetSevenDayCheckState returns 0
                // for none found, so slot 0 is not touched twice.
                Action doSomethingOnConditionMeet = () =>
                {
                    ChangeCheckState(0, CheckState.Check);

                    int index = GetSevenDayCheckState(CheckState.UnCheck);
                    if (index != 0)
                    {
                        ChangeCheckState(index, CheckState.Check);
                    }
                };

                GameTime.AddFunc(ActionType.CheckIn, msg.m_time, doSomethingOnConditionMeet, "4:00:00");
            }

            //初始化其他活动
            InitOtherInfo();

            U2GS_QuerySevenMissionData msg1 = new U2GS_QuerySevenMissionData();
            Networker.Instance.SendMessage(msg1);
        }
        //------------------
        //接收----每日签到
        private void OnNetMessage(EveryDaySignIn msg)
        {
            // Marks the daily slot as signed; ChangeCheckState shows the prompt and re-checks the
            // daily entry.
            ChangeCheckState(0, CheckState.Checked);
        }

        //------------------
        //接收----7天签到
        private void OnNetMessage(SevenDaySignIn msg)
        {
            // m_dayCount selects the seven-day slot directly, so it is expected in 1 to 7; 0 would
            // change the daily slot instead.
            ChangeCheckState(msg.m_dayCount, CheckState.Checked);

        }

        /// <summary>
        /// 初始化其他数据
        /// </summary>
        private void InitOtherInfo()
        {
            // Registers the entries that need no server list of their own; each callback reads its
            // state when evaluated.
            AddFriendsLottery();
            AddMonthCard();
            AddResUpdateReward();
            AddDailyRecharge();
            AddGrowGift();
            AddDailyInfo(WelfareType.OnlineReward, CanOnlineReward);
            AddDailyInfo(WelfareType.LevelReward, CanLevelReward);

        }
        /// <summary>
        /// 改变签到状态
        /// </summary>
        /// <param name="index"></param>
        /// <param name="state"></param>
        private void ChangeCheckState(int index, CheckState state)
        {
            // Does nothing when the slot is empty or already holds the requested state. This also
            // keeps the sign-in prompt from showing twice for one day.
            if (m_checkInInfo != null && m_checkInInfo[index] != null && m_checkInInfo[index].m_signState != (int)state)
            {
                m_checkInInfo[index].m_signState = (byte)state;
                if (state == CheckState.Checked)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextForMatType.GamePanelHUD, 9670), null);
                }
                if (index == 0)
                {
                    ChangeDailyInfo(WelfareType.EveryDay);
                }
                else
                {
                    WelfarePanel welfarePanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<WelfarePanel>();
                    if (welfarePanel != null)
                    {
                        welfarePanel.SevenDayCheckState(index, state);
                    }
                    ChangeDailyInfo(WelfareType.SevenDay);
                }
            }
        }
        /// <summary>
        /// 清空签到信息
        /// </summary>
        private void ClearCheckInfos()
        {
            // Empties the slots in place rather than replacing the array, since callers index it
            // directly.
            for (int i = 0; i < m_checkInInfo.Length; i++)
            {
                m_checkInInfo[i] = null;
            }
        }
        /// <summary>
        /// 获取某个栏位的签到状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private int GetSevenDayCheckState(CheckState state)
        {
            // Scans only the seven-day slots 1 to 7 and returns the first whose state matches; 0
            // means no match, because slot 0 is never checked here.
            if (m_checkInInfo != null)
            {
                for (int i = 1; i <= 7; i++)
                {
                    if (m_checkInInfo[i] != null && m_checkInInfo[i].m_signState == (byte)state)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 判断是否需要显示该图标
        /// </summary>
        /// <returns></returns>
        public bool NeedShowSevenDay()
        {
            // True if the server sent at least one seven-day sign-in slot; the daily and phone
            // slots do not count.
            if (m_checkInInfo != null)
            {
                for (int i = 1; i <= 7; i++)
                {
                    if (m_checkInInfo[i] != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 有好友加入
        /// </summary>
        public void AddFriendsLottery()
        {
            AddDailyInfo(WelfareType.FriedsLottery, CanFriendsLottery);
        }
        /// <summary>
        /// 购买成长礼包
        /// </summary>
        public void AddGrowGift()
        {
            AddDailyInfo(WelfareType.GrowGift, CanGetGrowGift);
        }
        /// <summary>
        /// 添加月卡
        /// </summary>
        public void AddMonthCard()
        {
            AddDailyInfo(WelfareType.MonthCard, CanMonthCard);
        }
        /// <summary>
        /// 添加更新奖励
        /// </summary>
        public void AddResUpdateReward()
        {
            AddDailyInfo(WelfareType.ResUpdate, CanResUpdateReward);
        }
        #endregion

        #region 活动回调
        #region 7日签到

        /// <summary>
        /// Shows the effect while any received seven-day slot still has state 0; with no such slot
        /// the entry stays grayed.
        /// </summary>
        private WelfareShowType CanCheckSevenDay(WelfareType type, int param = 0)
        {
            if (m_checkInInfo != null)
            {
                for (int i = 1; i <= 7; i++)
                {
                    if (m_checkInInfo[i] != null && m_checkInInfo[i].m_signState == 0)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }
        #endregion
        #region 每日签到
        /// <summary>
        /// The sign-in flag is interpreted by NewEveryDayPanel.GetSignState: signing today gives an
        /// effect, and a make-up sign shows without one. Otherwise, monthly cumulative rewards are
        /// checked: bit (total − 1) of rewardFlag marks a claimed reward, so a 7-day reward with
        /// lastDay at least 7 and bit 6 clear still shows the effect.
        /// </summary>
        private WelfareShowType CanCheckEveryDay(WelfareType type, int param = 0)
        {
            WelfareShowType res = WelfareShowType.GrayShow;
            RolePropertyComponent roleProp = LPersistentData.props;

            if (roleProp != null)
            {
                int signFlag = roleProp.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignIn);
                int rewardFlag = roleProp.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignInReward);

                int lastDay;
                int missTimes;

                NewEveryDayPanel.SignState state = NewEveryDayPanel.GetSignState(signFlag, out lastDay, out missTimes);
                if (state == NewEveryDayPanel.SignState.SignToday)
                {
                    return res = WelfareShowType.ShowAndVfx;
                }
                else if (state == NewEveryDayPanel.SignState.ReplenishSign)
                {
                    return res = WelfareShowType.ShowNoVfx;
                }

                MonthlySigninaward[] cur_month_award = MonthlySigninaward.GetByMonth(GameTime.GetCurDateTime.Month);

                if (cur_month_award != null)
                {
                    for (int i = 0; i < cur_month_award.Length; i++)
                    {
                        MonthlySigninaward data = cur_month_award[i];

                        if (data != null&& data.total > 0 && lastDay >= data.total)
                        {

                            int reward_state = (rewardFlag >> (data.total - 1)) & 1;
                            if (reward_state == 0)
                            {
                                return WelfareShowType.ShowAndVfx;
                            }
                        }
                    }
                }
            }
            return res;
        }
        #endregion
        #region 获取签到奖励数据
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public SigninAward GetSigninAwardModel(int type)
        {
            // Only a successful find is cached. When no row has a model path, null is returned and
            // the configuration is searched again on the next call.
            SigninAward info = null;
            if (!m_signinAwardModel.TryGetValue(type, out info))
            {
                SigninAward[] infos = SigninAward.GetByType(type);
                if (infos != null)
                {
                    for (int i = 0; i < infos.Length; i++)
                    {
                        if (infos[i] != null && infos[i].SignType == type && !String.IsNullOrEmpty(infos[i].ModelPath))
                        {
                            m_signinAwardModel[type] = infos[i];
                            return infos[i];
                        }
                    }
                }
            }
            return info;
        }
        #endregion
        #region 绑定手机号
        /// <summary>
        /// Binding succeeded, so the phone slot moves to Check, meaning the reward can now be
        /// taken.
        /// </summary>
        private void OnNetMessage(GS2U_BindPhoneResult msg)
        {
            ChangeMobileBindState(CheckType.MobileBind, CheckState.Check);
        }

        /// <summary>
        /// The bind reward was taken, so the phone slot moves to Checked.
        /// </summary>
        private void OnNetMessage(BindPhoneAwardGet msg)
        {
            ChangeMobileBindState(CheckType.MobileBind, CheckState.Checked);
        }
        /// <summary>
        /// 绑定手机号
        /// </summary>
        /// <param name="state"></param>
        private void ChangeMobileBindState(CheckType type, CheckState state)
        {
            // The CheckType value is used as the slot index. Nothing happens when that slot was
            // never sent by the server, so the entry is not re-checked either.
            int index = (int)type;
            if (m_checkInInfo != null)
            {
                SignInInfo info = m_checkInInfo[index];
                if (info != null)
                {
                    info.m_signState = (byte)state;
                    ChangeDailyInfo(WelfareType.MobileBind);
                }
            }
        }
        /// <summary>
        /// 绑定手机号
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private WelfareShowType CanBindMobile(WelfareType type, int param = 0)
        {
            // Both the not-yet-bound (UnCheck) and bound-but-unclaimed (Check) states draw
            // attention; any other state, such as Checked, grays the entry.
            if (m_checkInInfo != null)
            {
                int index = (int)CheckType.MobileBind;
                if (m_checkInInfo[index] != null)
                {
                    if (m_checkInInfo[index].m_signState == (byte)CheckState.Check || m_checkInInfo[index].m_signState == (byte)CheckState.UnCheck)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }
        #endregion

        #region 好友来啦
        /// <summary>
        /// 好友来啦
        /// </summary>
        private WelfareShowType CanFriendsLottery(WelfareType type, int param = 0)
        {
            // A true setting hides the entry. Otherwise the effect shows only while the lucky-coin
            // logic holds at least one coin.
            bool hasClose = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673607u);
            if (hasClose)
            {
                return WelfareShowType.NoShow;
            }

            if (Singleton<PanelLogicManager>.Instance.luckyCoinLogic.luckyCoinNum > 0)
            {
                return WelfareShowType.ShowAndVfx;
            }
            return WelfareShowType.GrayShow;
        }
        #endregion
        #region 成长基金
        /// <summary>
        /// 有新的成长礼包
        /// 打开界面，更新状态
        /// </summary>
        private WelfareShowType CanGetGrowGift(WelfareType type, int param = 0)
        {
            // A false setting hides the entry. giftState packs two parts: the low 16 bits are the
            // per-gift claim record, and any nonzero high 16 bits mean the gift was bought.
            bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673630u);
            if (!isOpen)
            {
                return WelfareShowType.NoShow;
            }

            uint giftState = 0u;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25014, out giftState);//成长礼包领取状态 低位到高位
            ushort record = (ushort)(giftState & 0xffff);
            bool hasBought = (giftState >> 16) != 0;

            // Before purchase, the entry highlights to prompt buying.
            if (!hasBought)
            {
                return WelfareShowType.ShowAndVfx;
            }
            List<int> receiveId = Koreangift.GetKeys(false, null);
            RolePropertyComponent roleProp = LPersistentData.props;
            if (receiveId != null && roleProp != null)
            {
                int curLv = roleProp.GetBaseProp<int>(RolebaseAttribute.Level);
                for (int i = 0; i < receiveId.Count; i++)
                {
                    Koreangift giftData = Koreangift.Get(receiveId[i]);

                    // A gift counts once the player reaches its level and its bit in the claim
                    // record is clear; for example level 30 with gift 3 unclaimed gives the
                    // effect.
                    if (giftData.lv <= curLv && !IsGiftReceived(record, receiveId[i]))
                        return WelfareShowType.ShowAndVfx;
                }
            }

            return WelfareShowType.GrayShow;
        }
        /// <summary>
        /// 大礼是否领取过
        /// </summary>
        /// <param name="giftState"></param>
        /// <param name="giftId"></param>
        /// <returns></returns>
        private bool IsGiftReceived(ushort giftState, int giftId)
        {
            // Gift id n maps to bit n − 1, so id 3 reads bit 2. Ids below 1 count as not received.
            int index = giftId - 1;
            return index >= 0 && ((giftState >> index) & 1) > 0;
        }
        #endregion
        #region 月卡
        /// <summary>
        /// 有新的月卡可领取
        /// 打开界面，更新状态
        /// </summary>
        private WelfareShowType CanMonthCard(WelfareType type, int param = 0)
        {
            // A true setting hides the entry; otherwise RechargeMonthCard.ShowVFX decides between
            // effect and gray.
            bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673612u);
            if (isOpen)
            {
                return WelfareShowType.NoShow;
            }
            bool getable = RechargeMonthCard.ShowVFX();
            return getable ? WelfareShowType.ShowAndVfx : WelfareShowType.GrayShow;
        }
        #endregion
        #region 整包更新奖励
        /// <summary>
        /// 整包更新奖励
        /// 打开界面，更新状态
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private WelfareShowType CanResUpdateReward(WelfareType type, int param = 0)
        {
            // A true setting, or every reward being taken, hides the entry. Otherwise a claimable
            // reward gives the effect and the rest show gray.
            bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673610u);
            if (isOpen)
            {
                return WelfareShowType.NoShow;
            }
            bool getable = ResUpdateReward.Getable();
            bool isAllGeted = ResUpdateReward.IsAllGeted();
            return isAllGeted ? WelfareShowType.NoShow : getable ? WelfareShowType.ShowAndVfx : WelfareShowType.GrayShow;
        }
        #endregion
        #region 7日目标
        /// <summary>
        /// 首界面
        /// </summary>
        private WelfareShowType CanShowSevenDayTarget(WelfareType type,int param = 0)
        {
            // Hidden with no mission list or once m_days passes 7.
            if (m_GS2U_SevenMissionDataList == null || m_GS2U_SevenMissionDataList.m_days > 7)
            {
                return WelfareShowType.NoShow;
            }

            int number = 0;

            // Any unfinished mission whose progress has reached its max can be claimed and returns
            // at once. Finished missions are counted to tell "all done" from "in progress".
            for (int i = 0; i < m_GS2U_SevenMissionDataList.m_lists.Count; i++)
            {
                if (!m_GS2U_SevenMissionDataList.m_lists[i].m_isFinish &&
                    m_GS2U_SevenMissionDataList.m_lists[i].m_number >= m_GS2U_SevenMissionDataList.m_lists[i].m_max)
                {
                    return WelfareShowType.ShowAndVfx;
                }
                if (m_GS2U_SevenMissionDataList.m_lists[i].m_isFinish)
                {
                    number++;
                }
            }

            // All finished grays the entry. An empty list also lands here, since 0 >= 0.
            if (number >= m_GS2U_SevenMissionDataList.m_lists.Count)
            {
                return WelfareShowType.GrayShow;
            }

            return WelfareShowType.ShowNoVfx;
        }
        /// <summary>
        /// 每个活动检测
        /// </summary>
        private WelfareShowType CanUpdateSevenDayTarget(WelfareType type, int param = 0)
        {
            // The most recent update is combined with the full mission list, so the window,
            // finished and other-mission checks still apply.
            WelfareShowType listState = CanShowSevenDayTarget(type, param);
            if (listState == WelfareShowType.NoShow)
            {
                return WelfareShowType.NoShow;
            }
            // Reads the update stored by its handler before this callback is registered. An
            // unfinished update at its max forces the effect even when the list check said
            // otherwise.
            if (!m_GS2U_SevenMissionDataUpdate.m_isFinish &&
                m_GS2U_SevenMissionDataUpdate.m_number >= m_GS2U_SevenMissionDataUpdate.m_max)
            {
                return WelfareShowType.ShowAndVfx;
            }
            return listState;
        }
        #endregion
        #region --运营活动--
        private WelfareShowType CanOperatorActivity(WelfareType type, int param = 0)
        {
            bool isone = false;
            bool ishow = false;
            // Current game time truncated to uint, compared against each exchange's start and end
            // times, with both ends inclusive.
            uint clientTime = (uint)GameTime.GetCurTime;

            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                if (m_operatorActivity[i].m_exchangeType == param)
                {
                    isone = true;

                    // The entry is shown with an effect if any exchange of this type is currently
                    // within its window.
                    ishow |= (clientTime >= m_operatorActivity[i].m_startTime &&
                        clientTime <= m_operatorActivity[i].m_endTime);
                }
            }
            // With no exchange of this type left, the entry is hidden rather than grayed.
            if (!isone)
            {
                return WelfareShowType.NoShow;
            }

            return ishow? WelfareShowType.ShowAndVfx:WelfareShowType.GrayShow;
        }
        #endregion

        #region 在线奖励
        /// <summary>
        /// Reward item id n is claimed when bit n − 1 of the reward mask is set. isTimeOutAll stays
        /// true only if every configured item is claimed, or if none are configured.
        /// </summary>
        private WelfareShowType CanOnlineReward(WelfareType type, int param = 0)
        {
            int onlintTime = 0;
            ulong reward = 0;
            ulong stateCheck = 1;
            bool isTimeOutAll = true;
            if (LPersistentData.props != null)
            {
                onlintTime = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_OnLineTime);
                reward = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_OnLineReward);
            }
            List<int> rewardsId = OnlineReward.GetKeys(false, null);
            for (int i = 0; rewardsId != null && i < rewardsId.Count; i++)
            {
                int itemId = rewardsId[i];
                OnlineReward onlinelReward = OnlineReward.Get(itemId);
                if (onlinelReward == null)
                    continue;

                // For example id 3 tests bit 2 (mask 4). An unclaimed item whose required time is
                // within the online time returns the effect at once.
                if ((reward & (stateCheck << (itemId - 1))) == 0)
                {
                    isTimeOutAll = false;

                    if (onlinelReward.time <= onlintTime)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            // All claimed grays the entry; unclaimed items still waiting on time show without an
            // effect.
            if (isTimeOutAll)
            {
                return WelfareShowType.GrayShow;
            }

            return WelfareShowType.ShowNoVfx;
        }

        #endregion
        #region 等级奖励
        /// <summary>
        /// Read by RefreshOperatorAct to decide whether the list still needs requesting.
        /// </summary>
        public List<byte> LevelRewardList
        {
            get
            {
                return m_levelRewardList;
            }
        }

        /// <summary>
        /// 有等级奖励未领取  旧:还有世界等级奖励可以领取
        /// </summary>
        private WelfareShowType CanLevelReward(WelfareType type, int param = 0)
        {
            // Shows the effect if any configured level at or below the player's level is missing
            // from the received list; a null received list counts every reached level as
            // unclaimed.
            if (m_levelRewardAll == null)
            {
                m_levelRewardAll = LevelReward.GetKeys(false, null);
            }
            int curLv = 0;
            if (LPersistentData.props != null)
            {
                curLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            }

            for (int i = 0; m_levelRewardAll != null && i < m_levelRewardAll.Count; i++)
            {
                int rewardLv = m_levelRewardAll[i];
                if (curLv >= rewardLv)
                {
                    bool hasGet = false;
                    for (int j = 0; m_levelRewardList != null && (j < m_levelRewardList.Count); j++)
                    {
                        if (m_levelRewardList[j] == rewardLv)
                        {
                            hasGet = true;
                            break;
                        }
                    }
                    //有未领取
                    if (!hasGet)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }

            }
            return WelfareShowType.GrayShow;
        }

        #endregion


        /// <summary>
        /// The server time replaces the client's game clock, which the time-window and day checks
        /// here read.
        /// </summary>
        private void OnNetMessage(GS2U_SyncServerTime msg)
        {
            if (msg != null)
            {
                GameTime.SetCurTime = msg.m_time;
            }
        }

        /// <summary>
        /// The message is kept so ChangeLeavedExp can read its minutes when the entry is
        /// re-checked.
        /// </summary>
        private void OnNetMessage(GS2U_SendLeavedExp msg)
        {
            leavedExp = msg;
            AddDailyInfo(WelfareType.LeavedExp, ChangeLeavedExp);
        }
        /// <summary>
        /// No message, or zero minutes left, yields the enum's zero value; any remaining minutes
        /// yield ShowAndVfx.
        /// </summary>
        WelfareShowType ChangeLeavedExp(WelfareType type, int param = 0)
        {
            return (leavedExp == null || leavedExp.m_leavedMinutes <= 0) ? default(WelfareShowType) : WelfareShowType.ShowAndVfx;
        }
        #region 每日充值
        private void AddDailyRecharge()
        {
            if (!isInitRechargeDay)
            {
                isInitRechargeDay = true;
                getReward = 0;
                rechargeMoney = 0;
                // Subtracting four hours makes the day flip at 4:00; at 03:30 on a Tuesday this
                // gives Monday.
                dailyDay = GameTime.GetCurDateTime.AddHours(-4).DayOfWeek;
                AddDailyInfo(WelfareType.RechargeDay, CheRechargeDay);
                // Scheduled for 4:00 with value 0: after a day change ChangeRechargeDaily resets
                // amount and claim, and on the same day 0 also unpacks to zero for both.
                GameTime.AddFunc(ActionType.DailyRecharge, GameTime.GetCurTime, () =>
                {
                    ChangeRechargeDaily(0);
                }, "4:00:00");
            }
        }

        //是否需要显示
        private WelfareShowType CheRechargeDay(WelfareType type, int param = 0)
        {
            // A true setting hides the entry. Otherwise the tiers configured for dailyDay are
            // scanned.
            bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673609u);
            if (isOpen)
            {
                return WelfareShowType.NoShow;
            }

            List<Dailyrecharge> all = Dailyrecharge.GetDailyItemByGay(dailyDay);
            if (all != null)
            {
                for (int i = 0; i < all.Count; i++)
                {
                    // A tier qualifies when today's amount reaches its diamond cost and its id is
                    // above the last claimed one. With 60 recharged, getReward 1 and tiers (1,
                    // 30), (2, 60), tier 2 gives the effect. Without a qualifying tier the entry
                    // still shows, only without an effect.
                    if (rechargeMoney >= all[i].diamond && getReward < all[i].id)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.ShowNoVfx;
        }

        /// <summary>
        /// 改变天数
        /// </summary>
        /// <param name="value"></param>
        public void ChangeRechargeDaily(uint value)
        {
            // Ensures the entry and daily callback exist before changing state, so ChangeDailyInfo
            // below has an entry to re-check.
            AddDailyRecharge();
            // If the 4:00-based day has moved on, the passed value belongs to the old day and is
            // ignored in favor of a reset.
            System.DayOfWeek curDay = GameTime.GetCurDateTime.AddHours(-4).DayOfWeek;
            if (curDay != dailyDay)
            {
                rechargeMoney = 0;
                getReward = 0;
                dailyDay = curDay;
            }
            else
            {
                // The value packs amount and claim: for 0x1403 (5123), the amount is 5123 >> 8 =
                // 20 and the claimed tier is 0x03 = 3.
                rechargeMoney = value >> 8;
                getReward = value & 0xff;
            }
            //活动变化
            ChangeDailyInfo(WelfareType.RechargeDay);
            WelfarePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<WelfarePanel>();
            if (panel != null)
            {
                //福利
                panel.RechargeDailyChange(dailyDay, rechargeMoney, getReward);
            };
        }
        #endregion

        #region 世界等级,跨服警告
        /// <summary>
        /// Stores the world level globally and, if the main panel is open, refreshes its
        /// world-experience display.
        /// </summary>
        private void OnNetMessage(GS2U_WorldLevel msg)
        {
            if (msg != null)
            {
                LPersistentData.worldLevel = msg.m_worldLevel;

                MainPanel mainPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
                if (mainPanel != null && mainPanel.m_roleAttribute != null)
                {
                    mainPanel.m_roleAttribute.UpdateWorldExp();
                }
            }
        }

        /// <summary>
        /// Replaces the received list wholesale, tells listeners, and re-checks the level-reward
        /// entry.
        /// </summary>
        private void OnNetMessage(PlayerLevelReward msg)
        {
            m_levelRewardList = msg.m_receiveRewardLevel;
            Sig.player.emit_LevelReward(m_levelRewardList);
            // The entry is re-evaluated here and in the single-result handler below.
            WelfareManager.Instance.ChangeDailyInfo(WelfareType.LevelReward);
        }

        /// <summary>
        /// A level already in the list is ignored, so duplicates neither grow the list nor
        /// re-signal. Otherwise the list is created if needed and the level appended.
        /// </summary>
        private void OnNetMessage(GS2U_ReceivePlayerLevelRewardResult msg)
        {
            for (int i = 0; m_levelRewardList != null && (i < m_levelRewardList.Count); i++)
            {
                if (m_levelRewardList[i] == msg.m_level)
                {
                    return;//已领取
                }
            }
            if (m_levelRewardList == null)
            {
                m_levelRewardList = new List<byte>();
            }
            m_levelRewardList.Add(msg.m_level);
            Sig.player.emit_LevelReward(m_levelRewardList);
            ChangeDailyInfo(WelfareType.LevelReward);
        }
        #endregion

        #region 7日目标
        /// <summary>
        /// Messages with no list are dropped so CanShowSevenDayTarget can index m_lists without a
        /// null check.
        /// </summary>
        private void OnNetMessage(GS2U_SevenMissionDataList msg)
        {
            if (msg == null || msg.m_lists == null)
                return;

            m_GS2U_SevenMissionDataList = msg;
            AddDailyInfo(WelfareType.SevendayTarget, CanShowSevenDayTarget);

        }
        private void OnNetMessage(GS2U_SevenMissionDataUpdate msg)
        {
            if (msg == null)
                return;

            m_GS2U_SevenMissionDataUpdate = msg;
            // The update is written into the kept list, so every mission is judged on its latest
            // state.
            for (int i = 0; m_GS2U_SevenMissionDataList != null && i < m_GS2U_SevenMissionDataList.m_lists.Count; i++)
            {
                if (m_GS2U_SevenMissionDataList.m_lists[i].m_missionid == msg.m_missionid)
                {
                    m_GS2U_SevenMissionDataList.m_lists[i].m_isFinish = msg.m_isFinish;
                    m_GS2U_SevenMissionDataList.m_lists[i].m_number = msg.m_number;
                    m_GS2U_SevenMissionDataList.m_lists[i].m_max = msg.m_max;
                }
            }

            // Re-registering replaces the entry, so from now on it is judged by
            // CanUpdateSevenDayTarget with this update.
            AddDailyInfo(WelfareType.SevendayTarget, CanUpdateSevenDayTarget);
        }
        #endregion

        #endregion
        #region 抽奖活动时间

        /// <summary>
        /// Raw begin and end offsets as received; the absolute times are stored separately below.
        /// </summary>
        public GS2U_LotteryForTowerBeginTimeEndTime m_LotteryBeginTimeEndTime;

        /// <summary>
        /// Whether the lottery window was open at the last CalculationLotteryTime call; used to
        /// reset the panel only when this changes.
        /// </summary>
        public bool isActivityStart;
        public ulong m_beginTime;
        public ulong m_endTime;
        /// <summary>
        /// Registration created by Initialize and disposed by Uninitialize.
        /// </summary>
        private NetMessageReg m_msgReg;

        private void OnNetMessage(GS2U_LotteryForTowerBeginTimeEndTime msg)
        {
            if (msg != null)
            {
                m_LotteryBeginTimeEndTime = msg;
                // The message carries times relative to now, so the current game time is added; an
                // offset of 3600 ends up one hour after receipt.
                m_beginTime = m_LotteryBeginTimeEndTime.m_beginTime + GameTime.GetCurTime;
                m_endTime = m_LotteryBeginTimeEndTime.m_endTime + GameTime.GetCurTime;
            }
        }

        public void CalculationLotteryTime()
        {
            // Outside the window the flag is cleared; strictly inside, it is set. The activity
            // panel resets only on a change. At exactly the begin or end time neither branch runs
            // and the flag keeps its previous value.
            if (m_endTime < GameTime.GetCurTime
                || m_beginTime > GameTime.GetCurTime)
            {
                if (isActivityStart)
                {
                    isActivityStart = false;
                    ActivityPanel.ResetUI();
                }
            }
            else if (m_beginTime < GameTime.GetCurTime
                && m_endTime > GameTime.GetCurTime)
            {
                if (!isActivityStart)
                {
                    isActivityStart = true;
                    ActivityPanel.ResetUI();
                }
            }
        }

        #endregion
        #region 属性变化
        /// <summary>
        /// Ignores changes on other characters. A level change re-checks grow gift and level
        /// reward, and either daily sign-in property re-checks the daily entry; other attributes
        /// are ignored.
        /// </summary>
        private void AttributeChange(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (owner == null || !owner.IsLocalPlayer())
            {
                return ;
            }
            switch (type)
            {
                case RolebaseAttribute.Level:
                    {
                        ChangeDailyInfo(WelfareType.GrowGift);
                        ChangeDailyInfo(WelfareType.LevelReward);
                    }
                    break;
                case RolebaseAttribute.PriProp_DailySignIn:
                case RolebaseAttribute.PriProp_DailySignInReward:
                    {
                        ChangeDailyInfo(WelfareType.EveryDay);
                    }
                    break;
            }
        }
        #endregion
    }
}
