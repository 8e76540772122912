/*
 * Sends game analytics to the TalkingData statistics SDK through CPFCThirdStatistics. Reports come
 * from direct calls, such as account, level, charge, purchase and custom-event reporting, and from
 * game signals that InitTDListener subscribes to. Each public reporting method first checks
 * LoginLogic.Instance.isCurrentLoginServerCensor; when that is true, it returns before logging or
 * sending anything. The signal handlers only call those methods, so they are silenced the same
 * way. A report that passes the check is written to the RunningLog file log before the SDK call.
 */
using Database;
using GameLogic;
using Common;

namespace PlatformHelper
{
    public static class TalkingDataInterface
    {
        /// <summary>
        /// The numeric values are what tdgaSetGender sends to the SDK; the member names appear only
        /// in the log text.
        /// </summary>
        public enum GENDER
        {
            GENDER_MALE = 1,
            GENDER_FEMALE = 2,
            GENDER_UNKNOW = 0,
        }

        /// <summary>
        /// Reward-source codes numbered in sequence from 1001 to 1010; the comment above each
        /// member names its source.
        /// </summary>
        public enum COINREWARD_TYPE
        {
            //邮件
            REWARD_CoinSourceMail = 1001,
            //Gm工具
            REWARD_CoinSourceOnLineGM = 1002,
            //任务
            REWARD_CoinSourceTask = 1003,
            //装备分解
            REWARD_CoinSourceEquipResolve = 1004,
            //使用物品
            REWARD_CoinSourceUseItem = 1005,
            //创建副本
            REWARD_CoinSourceCopyMapReward = 1006,
            //创建回收
            REWARD_CoinSourceCreateRecycle = 1007,
            //充值
            REWARD_CoinSourceRecharge = 1008,
            //活动
            REWARD_CoinSourceActivity = 1009,
            //成就
            REWARD_CoinSourceAchieve = 1010,
        }

        private const string KTalkingDataID = "YOUR_TALKINGDATA_APP_ID";
        /// <summary>
        /// Set once InitTDListener has run, so the SDK start-up and the subscriptions happen only
        /// on the first call; nothing in this class resets it.
        /// </summary>
        private static bool _inited = false;

        /// <summary>
        /// Does nothing; all setup waits for InitTDListener.
        /// </summary>
        static TalkingDataInterface()
        {
            
        }

        /// <summary>
        /// 初始化TalkingData监听
        /// </summary>
        public static void InitTDListener( )
        {
            if (!_inited)
            {
                // Starts the SDK session with the app id and the platform name from LocalVersion.
                // Unlike the reporting methods, this call is not skipped for a censor server.
                CPFCThirdStatistics.tdgaOnStart(KTalkingDataID, LocalVersion.Instance.platformName);

                // Each handler is removed before it is added, so a handler that is already
                // attached is not attached twice, which would report every event twice.
                Game.Sig.mission.slot_AddNewAcceptTask -= OnAddNewAcceptTask;
                Game.Sig.mission.slot_AddNewAcceptTask += OnAddNewAcceptTask;

                Game.Sig.mission.slot_AddNewCompleteTask -= OnAddNewCompleteTask;
                Game.Sig.mission.slot_AddNewCompleteTask += OnAddNewCompleteTask;

                Game.Sig.scene.slot_CopyMapResult -= OnCopyMapResult;
                Game.Sig.scene.slot_CopyMapResult += OnCopyMapResult;

                Game.Sig.CustomEvent.slot_PlayerDead_TalkingData -= OnPlayerDead;
                Game.Sig.CustomEvent.slot_PlayerDead_TalkingData += OnPlayerDead;

                Game.Sig.CustomEvent.slot_Currency_Statistics -= OnMonetaryStatistics;
                Game.Sig.CustomEvent.slot_Currency_Statistics += OnMonetaryStatistics;

                Game.Sig.scene.slot_ChangeMap -= OnAnyChangeMap;
                Game.Sig.scene.slot_ChangeMap += OnAnyChangeMap;

                // Set only after every subscription is in place.
                _inited = true;
            }

            
        }


        #region -- 基本设置统计 --

        public static void tdgaSetAccount(string accountId)
        {
            // A censor-server session reports nothing; this same early return starts every public
            // reporting method below.
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            // LogToFile writes to the same RunningLog channel as Log.
            LogToFile(string.Format("tdgaSetAccount : accountId[{0}]", accountId));
            CPFCThirdStatistics.tdgaSetAccount(accountId);
        }

         public static void tdgaSetAccountType()
         {
             if (LoginLogic.Instance.isCurrentLoginServerCensor)
                 return;

             LogToFile("tdgaSetAccountType : accountType[8]");
             // Always sends the fixed account type 8, which matches the log text above.
             CPFCThirdStatistics.tdgaSetAccountType(8);
         }

        public static void tdgaSetAccountName(string name)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaSetAccountName : name[{0}]", name));
            CPFCThirdStatistics.tdgaSetAccountName(name);
        }

        public static void tdgaSetLevel(int level)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaSetLevel : level[{0}]", level.ToString()));
            CPFCThirdStatistics.tdgaSetLevel(level);
        }

        public static void tdgaSetGender(GENDER gender)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaSetGender : gender[{0}]", gender.ToString()));
            // The SDK gets the enum's number, for example GENDER_FEMALE becomes 2, while the log
            // shows the name.
            CPFCThirdStatistics.tdgaSetGender((int)gender);
        }

        public static void tdgaSetAge(int age)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaSetAge : age[{0}]", age.ToString()));
            CPFCThirdStatistics.tdgaSetAge(age);
        }

        public static void tdgaSetGameServer(string gameServer)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaSetGameServer : gameServer[{0}]", gameServer));
            CPFCThirdStatistics.tdgaSetGameServer(gameServer);
        }
        #endregion

        #region -- 游戏币收入及支出统计 --
        /// <summary>
        /// 虚拟币充值请求,调用成功后让用户跳转到充值业务界面
        /// </summary>
        /// <param name="orderid"></param>
        /// <param name="iapid"></param>
        /// <param name="currencyamount"></param>
        /// <param name="currencytype"></param>
        /// <param name="virtualcurrencyamount"></param>
        /// <param name="paymenttype"></param>
        public static void tdgaOnChargeRequest(string orderid, string iapid, double currencyamount, string currencytype, double virtualcurrencyamount, string paymenttype)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            // The double amounts are formatted with ToString, so the log text follows the current
            // culture's number format.
            Log(string.Format("tdgaonchargerequest : orderid[{0}] iapid[{1}] currencyamount[{2}] currencytype[{3}] virtualcurrencyamount[{4}] paymenttype[{5}]",
                orderid, iapid, currencyamount.ToString(), currencytype, virtualcurrencyamount.ToString(), paymenttype));
            // The orderid given here is the value tdgaOnChargeSuccess must later pass for the
            // charge to be tracked to completion.
            CPFCThirdStatistics.tdgaOnChargeRequest(orderid, iapid, currencyamount, currencytype, virtualcurrencyamount, paymenttype);
        }

        /// <summary>
        /// 虚拟币充值成功, 用于在虚拟币成功到帐后调用， 请求业务ID是charge的虚拟币充值请求， 用于跟踪虚拟币充值成功的轨迹，算进游戏币购买
        /// </summary>
        /// <param name="orderid">请求业务ID是charge的虚拟币充值请求里面的订单号</param>
        public static void tdgaOnChargeSuccess(string orderid)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaonchargesuccess : orderid[{0}]", orderid));
            CPFCThirdStatistics.tdgaOnChargeSuccess(orderid);
        }

        /// <summary>
        /// 虚拟币购买任意道具,用于跟踪消费流向，提示商品消耗值
        /// </summary>
        /// <param name="item">购买的商品名称，它是游戏中的任意字符串，不包括游戏币</param>
        /// <param name="itemNumber">购买的数量</param>
        /// <param name="priceInVirtualCurrency">总消费金额</param>
        public static void tdgaOnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnPurchase : item[{0}] itemNumber[{1}] priceInVirtualCurrency[{2}]", item, itemNumber.ToString(), priceInVirtualCurrency.ToString()));
            // The price is the total for all itemNumber units, not a unit price.
            CPFCThirdStatistics.tdgaOnPurchase(item, itemNumber, priceInVirtualCurrency);
        }

        /// <summary>
        /// 虚拟币物品使用，用于记录消耗掉的虚拟物品
        /// </summary>
        /// <param name="item">使用的道具名称，它是游戏中除游戏币以外的任意字符串</param>
        /// <param name="itemNumber">使用的数量</param>
        public static void tdgaOnUse(string item, int itemNumber)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnUse : item[{0}] itemNumber[{1}]", item, itemNumber.ToString()));
            CPFCThirdStatistics.tdgaOnUse(item, itemNumber);
        }

        /// <summary>
        /// 虚拟币奖励，用于在游戏数据外获取的游戏币，算作增加的游戏币
        /// </summary>
        /// <param name="virtualCurrencyAmount">奖励获取的游戏币数量</param>
        /// <param name="reason">奖励的原因</param>
        public static void tdgaOnReward(double virtualCurrencyAmount, string reason)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnReward : virtualCurrencyAmount[{0}] reason[{1}]", virtualCurrencyAmount.ToString(), reason));
            // The reason string goes through unchanged, so any grouping of rewards depends on
            // callers using the same text.
            CPFCThirdStatistics.tdgaOnReward(virtualCurrencyAmount, reason);
        }

        #endregion

        #region -- 关卡统计 --

        /// <summary>
        /// 开始
        /// </summary>
        /// <param name="missionId">mission标识</param>
        public static void tdgaOnBegin(string missionId)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnBegin : missionId[{0}]", missionId));
            // A missionId opened here is closed by tdgaOnCompleted or tdgaOnFailed with the same
            // string.
            CPFCThirdStatistics.tdgaOnBegin(missionId);
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="missionId">mission标识</param>
        public static void tdgaOnCompleted(string missionId)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnCompleted : missionId[{0}]", missionId));
            CPFCThirdStatistics.tdgaOnCompleted(missionId);
        }

        /// <summary>
        /// 失败
        /// </summary>
        /// <param name="missionId">mission标识</param>
        /// <param name="cause">失败的原因</param>
        public static void tdgaOnFailed(string missionId, string cause)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnFailed : missionId[{0}]  cause[{1}]", missionId, cause));
            CPFCThirdStatistics.tdgaOnFailed(missionId, cause);
        }
        #endregion

        #region -- 自定义事件统计 --
        /// <summary>
        /// 事件发生
        /// </summary>
        /// <param name="eventId">事件标识</param>
        /// <param name="jsonEventData">自定义事件携带参数的json字符串
        /// 例：key1:"string", key2:5
        /// </param>
        public static void tdgaOnEvent(string eventId, string jsonEventData)
        {
            if (LoginLogic.Instance.isCurrentLoginServerCensor)
                return;

            Log(string.Format("tdgaOnEvent : eventId[{0}] jsonEventData[{1}]", eventId, jsonEventData));
            // The JSON text goes to the SDK unchanged; nothing here checks that it is valid.
            CPFCThirdStatistics.tdgaOnEvent(eventId, jsonEventData);
        }
        #endregion


        #region -- Event Handler --

        /// <summary>
        /// 任务接受
        /// </summary>
        /// <param name="missionID"></param>
        static void OnAddNewAcceptTask(int missionID)
        {
            // A mission id with no TaskNew entry is skipped, and nothing is reported for it.
            TaskNew task = TaskNew.Get(missionID);
            if (task != null)
            {
                // Builds "task_" + id + "_" + task name. For example, mission 12 named Hunt gives
                // "task_12_Hunt". OnAddNewCompleteTask builds the same string, so the start and
                // the completion match.
                TalkingDataInterface.tdgaOnBegin("task_" + missionID.ToString() + "_" + task.task_name);
            }
        }

        /// <summary>
        /// 任务完成
        /// </summary>
        /// <param name="missionID"></param>
        static void OnAddNewCompleteTask(int missionID)
        {
            TaskNew task = TaskNew.Get(missionID);
            if (task != null)
            {
                // Looks up the task name again, so the result equals the id sent when the task was
                // accepted, provided the name has not changed.
                TalkingDataInterface.tdgaOnCompleted("task_" + missionID.ToString() + "_" + task.task_name);
            }
        }

        /// <summary>
        /// 玩家死亡
        /// </summary>
        static void OnPlayerDead( string eventId, string jsonEventData )
        {
            // The signal's event id and JSON go straight to tdgaOnEvent, where the censor check
            // and logging apply.
            tdgaOnEvent( eventId, jsonEventData );
        }

        /// <summary>
        /// 货币统计. 包括增减型货币，消耗品，资源类物品产出消耗，日常活动，任务，开宝箱等所有运营手段以及相关的道具获得等
        /// </summary>
        static void OnMonetaryStatistics( string eventId, string jsonEventData )
        {
            // Same pass-through as OnPlayerDead, on the currency-statistics signal.
            tdgaOnEvent( eventId, jsonEventData );
        }

        /// <summary>
        /// 关卡进入
        /// </summary>
        static void OnAnyChangeMap(Mapsetting map)
        {
            // Only three kinds of map start a level: elite maps with the prefix "fb_", and arena
            // maps and activity maps of subtype ACTIVITY_TYPE2 with the prefix "action_". Any
            // other map change reports nothing.
            if (map.GetMapType() == TMapType.ELITE)//indie & elite(副本)
            {
                // This "fb_" id matches the one OnCopyMapResult builds. For example, map 305
                // described as Cave gives "fb_305_Cave" for both the start and the completion.
                tdgaOnBegin("fb_" + map.id.ToString() + "_" + map.desc);
            }
            else if (map.GetMapType() == TMapType.ARENA)//arena(竞技场)
            {
                tdgaOnBegin("action_" + map.id.ToString() + "_" + map.desc);
            }
            else if (map.GetMapType() == TMapType.ACTIVITY && map.subtype == (int)MapSettingConst.TMapSubType.ACTIVITY_TYPE2)//activity(pvp)
            {
                // Arena and this activity subtype share the "action_" prefix. OnCopyMapResult
                // builds only "fb_" ids, so no completion is reported here under this prefix.
                tdgaOnBegin("action_" + map.id.ToString() + "_" + map.desc);
            }
        }

        /// <summary>
        /// 副本结算
        /// </summary>
        static void OnCopyMapResult(Mapsetting map)
        {
            //不管是失败还是胜利，都算完成
            tdgaOnCompleted("fb_" + map.id.ToString() + "_" + map.desc);
        }
        #endregion



        /// <summary>
        /// Log and LogToFile have the same body; both append to the RunningLog channel of ULogFile.
        /// </summary>
        private static void Log(string msg)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", msg);
        }

        private static void LogToFile(string msg)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", msg);
        }

        private static void LogErrorToFile(string msg)
        {
            // Writes through LogErrorEx on the same RunningLog channel.
            ULogFile.sharedInstance.LogErrorEx("RunningLog", msg);
        }
    }
}
