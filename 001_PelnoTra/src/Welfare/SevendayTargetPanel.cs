/*
 * Shows the seven-day target mission list. On enable it asks the server for mission data. The list
 * reply fills the title, starts the countdown and builds one row per mission from a hidden
 * template, each with its progress, action button and two reward slots. Later update replies patch
 * the matching row in place by finding the mission data stored on its button. The remaining-time
 * fields set by the list reply are shared with Update, which ticks them down once per second.
 * Awake must run before any reply arrives, since the handlers use the transforms it finds, and the
 * message registration is released in OnPreDestroy.
 */
#region U2020 using declarations
using System.Collections.Generic;
using UnityEngine;
#endregion U2020 using declarations

namespace Welfare
{
    public class SevendayTargetPanel : UIScene
    {
        /// <summary>
        /// Prefab for one reward slot, loaded once in Awake and cloned by DisplayGift for each
        /// reward shown.
        /// </summary>
        Object m_itemNode;

        /// <summary>
        /// Reward slot whose Selected child is currently lit; OnSelectedGift turns it off before
        /// lighting the next one, so at most one slot shows the highlight.
        /// </summary>
        GameObject m_curSelectedGift;

        Transform m_list;
        /// <summary>
        /// Hidden template row under m_list; every mission row is a clone of it, and its local x
        /// and collider height set the row layout.
        /// </summary>
        Transform m_node;
        UILabel m_days;
        UILabel m_Residualtime;

        /// <summary>
        /// Keeps the two server message handlers bound for as long as the panel lives.
        /// </summary>
        Network.NetMessageReg m_msgReg;

        // 定时时间
        float m_initTime;
        /// <summary>
        /// m_initTime is the next moment Update may tick, and m_waitTime spaces those ticks one
        /// second apart.
        /// </summary>
        float m_waitTime                = 1.0f;
        /// <summary>
        /// Hours, minutes and seconds shown by the countdown, split from the server value and
        /// decremented together with m_endTime_0.
        /// </summary>
        ulong m_hours_0;
        ulong m_minutes_0;
        ulong m_seconds_0;
        /// <summary>
        /// Total seconds left; zero means no countdown runs.
        /// </summary>
        uint m_endTime_0                = 0;

        #region 生命周期函数 体
        void Awake()
        {
            m_list                      = transform.Find("Rewards/List");
            m_node                      = m_list.Find("Copy");
            m_node.gameObject.SetActive(false);
            m_days                      = transform.Find("TitlePrompt").GetComponent<UILabel>();
            m_Residualtime              = transform.Find("Residualtime").GetComponent<UILabel>();

            // Loaded synchronously so it already exists when a list reply needs to clone it.
            m_itemNode                  = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/Diamond/GoodsNode", null);

            // Both handlers are overloads of OnNetMessage, picked by the message type they are
            // bound to.
            m_msgReg                    = new Network.NetMessageReg(
                Network.NetMessageReg.Bind<Network.Messages.GS2U_SevenMissionDataList>       (OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_SevenMissionDataUpdate>     (OnNetMessage)
                );
        }

        void Update()
        {
            // Time.time counts seconds, so with m_waitTime of 1 the body runs at most once a
            // second, whatever the frame rate.
            if (m_initTime < Time.time)
            {
                if (m_endTime_0 > 0)
                {
                    CountDown(ref m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0, m_Residualtime);
                }

                // Rescheduled even when no countdown is running, so a countdown started by a list
                // reply waits at most one second before its first tick.
                m_initTime              = Time.time + m_waitTime;
            }
        }

        /// <summary>
        /// Takes one second off both the total and the split fields, then redraws the label. The
        /// label is only written here, so after a list reply it first changes one tick later.
        /// </summary>
        void CountDown(ref uint time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown)
        {
            // time is unsigned, so this only stops at exactly zero.
            if (time <= 0) { return; }
            time                        -= 1;

            // Borrows down the units: 1:00:00 becomes 0:59:59 on the next tick.
            // At 0:00:00 it stops with the label left as it was.
            if (seconds <= 0)
            {
                if (minutes <= 0)
                {
                    if (hours <= 0) { return; }
                    hours               -= 1;
                    minutes             = 59;
                    seconds             = 59;
                }
                else
                {
                    minutes             -= 1;
                    seconds             = 59;
                }
            }
            else
            {
                seconds                 -= 1;
            }

            // Fields are not zero-padded: 1 hour, 2 minutes and 5 seconds shows as 1:2:5.
            string strCountdown = string.Format("{0}:{1}:{2}", hours, minutes, seconds);

            // 设置显示
            textCountdown.text          = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Today_remaining_time), strCountdown);
        }

        /// <summary>
        /// Runs each time the panel is shown, so every reopening refetches the list and restarts
        /// the countdown from the server value.
        /// </summary>
        void OnEnable()
        {
            // 显示之前初始化
            InitSendMessage();
        }

        // 从服务器获取 初始化数据
        void InitSendMessage()
        {
            // 获取限时任务信息
            var req                     = new Network.Messages.U2GS_QuerySevenMissionData();
            Network.Networker.Instance.SendMessage(req);
        }

        // =====================================================================================================
        /// <summary>
        /// 活动列表显示
        /// </summary>
        /// <param name="ary"></param>
        // =====================================================================================================
        void DisplayList(List<Network.Messages.SevenDayMissionData> ary)
        {
            // A null list leaves any existing rows as they are.
            if (ary == null) { return; }

            int index                   = 0;

            // Row height comes from the template's collider, so rows stack at that spacing.
            Vector3 size                = m_node.GetComponent<BoxCollider>().size;
            float sizeY                 = size.y;
            // Puts the first row at the top of the clip region: with a clip height of 400 and a
            // row height of 100, beginY is 149.9 and rows land at 149.9, 49.9 and -50.1.
            float beginY                = (m_list.GetComponent<UIPanel>().baseClipRegion.w - sizeY) / 2f - 0.1f;
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                var missionData         = ary[i];
                int missionId           = missionData.m_missionid;

                // Missions without a table row are skipped and take no position, since index only
                // grows for rows that are drawn.
                var pTable              = Database.Severday_task.Get(missionId);
                if (pTable == null) { continue; }

                // Rows are named by mission id, so a second list reply reuses and repositions the
                // existing rows instead of cloning again.
                var node                = m_list.Find(missionId.ToString());
                if (node == null)
                {
                    var go              = UnityEngine.Object.Instantiate(m_node.gameObject) as GameObject;
                    node                = go.transform;
                    node.name           = missionId.ToString();
                    node.parent         = m_list;
                    node.localScale     = Vector3.one;
                }
                node.localPosition      = new Vector3(m_node.localPosition.x, beginY - sizeY * index, 0F);

                node.gameObject.SetActive(true);

                // 进度
                string progress         = "{0}{1}/{2}";
                progress                = string.Format(progress, Locale.TextManager.GetText_S(Locale.TextDef.Complete_progress), missionData.m_number, missionData.m_max);
                node.Find("txtProgress").GetComponent<UILabel>().text = progress;

                node.Find("Prompt").GetComponent<UILabel>().text = string.Format(pTable.show, pTable.task_num);

                // 去完成 按钮
                var button              = UIEventListener.Get(node.Find("LeftInfo/NotGet").gameObject);
                // The mission data object rides on the button; OnButton reads it, and the update
                // handler finds rows through it and changes it in place.
                button.parameter        = missionData;
                button.onClick          = OnButton;

                // 更新蒙版
                UpdateOne(node, missionData);

                // 奖励 物品
                DisplayGift(node, pTable);

                // 索引
                ++index;
            }
        }

        /// <summary>
        /// Picks the row state. Progress reached but unclaimed shows the button with the claim
        /// text, progress below max shows it with the other text, and claimed hides it and shows
        /// the Geted marker.
        /// </summary>
        void UpdateOne(Transform node, Network.Messages.SevenDayMissionData missionData)
        {
            var notGet                  = node.Find("LeftInfo/NotGet");
            var geted                   = node.Find("LeftInfo/Geted");

            if(missionData.m_isFinish == false && missionData.m_number >= missionData.m_max)
            {
                notGet.gameObject.SetActive(true);
                geted.gameObject.SetActive(false);
                notGet.Find("Text").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_get);
            }
            else if(missionData.m_isFinish == false && missionData.m_number < missionData.m_max)
            {
                notGet.gameObject.SetActive(true);
                geted.gameObject.SetActive(false);
                notGet.Find("Text").GetComponent<UILabel>().text = Locale.TextManager.GetText_S((Locale.TextDef)288134);
            }
            else if (missionData.m_isFinish == true)
            {
                notGet.gameObject.SetActive(false);
                geted.gameObject.SetActive(true);
            }
        }

        // =====================================================================================================
        /// <summary>
        /// 显示 礼包
        /// </summary>
        /// <param name="p"></param>
        /// <param name="r"></param>
        // =====================================================================================================
        void DisplayGift(Transform p, Database.Severday_task r)
        {
            // Reward slots go under the row's List child.
            var parent                  = p.Find("List");

            var gift                    = new List<Network.Messages.PveItem>();

            // Both reward entries are always built from the table row, with ids and counts
            // narrowed to short.
            var item1                   = new Network.Messages.PveItem();
            item1.m_id                  = (short)r.item1;
            item1.m_num                 = (short)r.num1;
            gift.Add(item1);

            var item2                   = new Network.Messages.PveItem();
            item2.m_id                  = (short)r.item2;
            item2.m_num                 = (short)r.num2;
            gift.Add(item2);

            int index                   = 0;

            for (int i = 0; i < gift.Count; i++)
            {
                var item                = gift[i];

                var itemTable           = Database.Item.Get(item.m_id);
                // Items missing from the item table are skipped and leave no gap, because index
                // only counts the slots that are drawn.
                if (itemTable == null)
                {
                    continue;
                }

                // Slots are named by position, so redrawing a row reuses its existing slot
                // objects.
                var node                = parent.Find(index.ToString());
                if (node == null)
                {
                    var go              = UnityEngine.Object.Instantiate(m_itemNode) as GameObject;
                    node                = go.transform;
                    node.name           = index.ToString();
                    node.parent         = parent;
                    node.localScale     = Vector3.one;
                }
                // Slots sit 90 units apart along x: the first at 0, the next at 90.
                node.localPosition      = new Vector3(90f * index, 0f, 0f);

                Goods.ItemInfo info     = new Goods.ItemInfo();
                info.isBind             = false;
                info.m_id               = (uint)item.m_id;
                info.m_count            = (uint)item.m_num;
                // The item info stored on the slot is what OnSelectedGift reads back to show the
                // tip.
                Common.UICustomDataHolder.Get(node.gameObject).data = info;

                node.GetComponent<GoodsNodeInfo>().UpdateData(null, null);

                UIEventListener.Get(node.gameObject).onClick = OnSelectedGift;

                ++index;
            }
        }

        /// <summary>
        /// Shows the item tip for the clicked slot and moves the single Selected highlight to it.
        /// </summary>
        void OnSelectedGift(GameObject go)
        {
            var info                    = Common.UICustomDataHolder.Get(go).data as Goods.GoodsInfoBase;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }

            // 清除上次的选项
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelectedGift           = go;
            // 显示选项
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(true);
            }
        }

        // 跳转到对应的页面
        void OpenOtherPanel(TMenuType type, int sonType = 0)
        {
            // If the target menu is active, it opens that menu and closes the enclosing welfare
            // panel so the target page is in front. Otherwise it shows a not-yet-developed prompt.
            if (MainMenuPanel.IsMenuActive(type))
            {
                MainMenuPanel.MainMenuFunc(type, sonType);
                var welfarePanel        = Singleton<Common.UIManager>.Instance.FindUISceneByType<WelfarePanel>();
                if (welfarePanel != null)
                {
                    Singleton<Common.UIManager>.Instance.CloseScene(welfarePanel);
                }
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_notyet_developed), null);
            }
        }

        /// <summary>
        /// Progress decides the action. Below max jumps to the page named by the mission's JumpId
        /// and JumpSonId. At or above max and unclaimed sends the claim request. A claimed mission
        /// does nothing here.
        /// </summary>
        void OnButton(GameObject go)
        {
            var missionData             = UIEventListener.Get(go).parameter as Network.Messages.SevenDayMissionData;
            if (missionData != null)
            {
                if (missionData.m_number < missionData.m_max)
                {
                    var optable         = Database.Severday_task.Get(missionData.m_missionid);
                    if (optable != null)
                    {
                        OpenOtherPanel((TMenuType)optable.JumpId, optable.JumpSonId);
                    }
                }
                // 领取奖励
                else if (missionData.m_isFinish == false && missionData.m_number >= missionData.m_max)
                {
                    // The row does not change here; it changes when the server sends an update
                    // message, which the handler below applies.
                    var req             = new Network.Messages.U2GS_SevenMissionCompletion();
                    req.m_missionid     = missionData.m_missionid;
                    Network.Networker.Instance.SendMessage(req);
                }
            }
        }
        #endregion

        #region 网络消息 响应
        /// <summary>
        /// Fills the day title and the countdown, then the rows; a reply without a list changes
        /// nothing.
        /// </summary>
        void OnNetMessage(Network.Messages.GS2U_SevenMissionDataList msg)
        {
            if (msg == null || msg.m_lists == null) { return; }

            m_days.text                 = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.SevendayTarget), msg.m_days);

            // Replaces any running countdown with the server's remaining seconds.
            m_endTime_0                 = msg.m_timeoutSeconds;
            GetCountDownTime(m_endTime_0, out m_hours_0, out m_minutes_0, out m_seconds_0);

            DisplayList(msg.m_lists);
        }

        // 更新
        void OnNetMessage(Network.Messages.GS2U_SevenMissionDataUpdate msg)
        {
            if (msg == null) { return;}

            Transform node = null;
            // Walks every child of the list and matches on the mission id carried by each row's
            // button.
            for (int i = 0; i < m_list.childCount; ++i)
            {
                node                    = m_list.GetChild(i);
                if (node != null)
                {
                    var button          = UIEventListener.Get(node.Find("LeftInfo/NotGet").gameObject);
                    if (button != null)
                    {
                        var missionData = button.parameter as Network.Messages.SevenDayMissionData;
                        if (missionData != null && missionData.m_missionid == msg.m_missionid)
                        {
                            // 进度
                            string progress = "{0}{1}/{2}";
                            progress        = string.Format(progress, Locale.TextManager.GetText_S(Locale.TextDef.Complete_progress), msg.m_number, msg.m_max);
                            node.Find("txtProgress").GetComponent<UILabel>().text = progress;

                            // 更新
                            missionData.m_isFinish  = msg.m_isFinish;
                            // The stored object is changed in place, so later clicks see the new
                            // progress and finish state.
                            missionData.m_max       = msg.m_max;
                            missionData.m_number    = msg.m_number;
                            button.parameter        = missionData;

                            // 更新蒙版
                            UpdateOne(node, missionData);
                        }
                    }
                }
            }
        }

        // 获取 倒计时时间
        void GetCountDownTime(ulong time, out ulong hours, out ulong minutes, out ulong seconds)
        {
            // Splits seconds into hours, minutes and seconds: 3725 gives 3725/3600 = 1 hour,
            // 3725%3600 = 125, then 125/60 = 2 minutes and 125%60 = 5 seconds.
            hours                       = time / (60 * 60);
            minutes                     = time % (60 * 60) / 60;
            seconds                     = (time % (60 * 60)) % 60;
        }
        #endregion

        /// <summary>
        /// Disposing the registration stops the handlers from being called after the panel is
        /// destroyed, and clearing the field keeps a second call from disposing twice.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg                = null;
            }
        }
    }
}
