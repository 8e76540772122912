/*
 * Shows one operator activity (recharge or spending) in a panel: SetType picks the activity, and
 * SetupUI reads its data from RechargeActivityPanel to fill the time range, the description and
 * one reward row per rule. Each row gets a nested TOptItem that draws the rule's target, progress,
 * rewards and claim button. Claiming sends a request to the server, and the reward-ack signal
 * redraws the matching row. Both classes subscribe to Game.Sig signals in Awake and unsubscribe in
 * OnDestroy, so a destroyed panel or row stops receiving updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 运营活动公共界面
/// </summary>
public class RechargeOpteratorActivity : MonoBehaviour
{
    /// <summary>
    /// Recharge (3) and Consumption (4) are the two types that TOptItem tells apart when choosing
    /// the condition text and the handler for an unreachable reward.
    /// </summary>
    public enum TType
    {
        None = 0,

        Start = 3,

        Recharge = 3,
        Consumption = 4,

        End = 5,
    }

    /// <summary>
    /// Stays None until SetType is called, so activity signals that arrive earlier are ignored
    /// unless their type equals None.
    /// </summary>
    int m_type = (int)TType.None;

    void Awake()
    {
        // Redraws when new activity data arrives. The matching removal in OnDestroy keeps the
        // signal from calling a destroyed panel.
        Game.Sig.OperatorActivity.slot_OnRecvActivity += OnRecvOperatorActivity;

        Transform goButRecharge = transform.FindChild("Recharge");
        // The Recharge button is optional, and a layout without it still works.
        if (goButRecharge)
            UIEventListener.Get(goButRecharge.gameObject).onClick = OnClickRecharge;
    }

    void OnDestroy()
    {
        Game.Sig.OperatorActivity.slot_OnRecvActivity -= OnRecvOperatorActivity;
    }

    void OnRecvOperatorActivity(int type)
    {
        // Many panels may be listening, and only the one showing this activity type redraws.
        if (m_type != type)
            return;

        SetupUI();
    }

    public void SetType(int type)
    {
        // The type is stored before SetupUI runs, because SetupUI and later signals both look up
        // data by m_type.
        m_type = type;
        SetupUI();
    }

    void SetupUI()
    {
        RechargeActivityPanel.TActivityData ad = RechargeActivityPanel.GetData(m_type);
        // With no data for this type, the panel keeps whatever it showed before.
        if (ad == null)
            return;

        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The times are read as whole seconds since 1970-01-01 UTC, because TicksPerMillisecond ×
        // 1000 is ticks per second. For example, 86400 adds 864,000,000,000 ticks, which gives
        // 1970-01-02 00:00.
        DateTime begin = new DateTime(startTime.Ticks + ad.m_info.m_beginTime * TimeSpan.TicksPerMillisecond * 1000);
        DateTime end = new DateTime(startTime.Ticks + ad.m_info.m_endTime * TimeSpan.TicksPerMillisecond * 1000);
        UILabel timeLabel = transform.FindChild("Time").GetComponent<UILabel>();
        timeLabel.text = GameTime.GetTimeYMDHM(begin) + "--" + GameTime.GetTimeYMDHM(end);

        UILabel content = transform.FindChild("Content").GetComponent<UILabel>();
        content.text = Locale.TextManager.GetText_S(Locale.TextDef._80021) + ad.m_info.m_activityDesc;

        Transform listgrid = transform.FindChild("Rewards/List/Grid");
        UIGrid uiGrid = listgrid != null ? listgrid.GetComponent<UIGrid>() : null;
        // Child 0 is only the template for cloning extra rows. It is itself reused as row 0.
        Transform childTrans = listgrid != null ? listgrid.GetChild(0) : null;
        GameObject itemBack = childTrans != null ? childTrans.gameObject : null;
        if (uiGrid)
        {
            for (int i = 0; ad.m_info.m_ruleInfoList != null && i < ad.m_info.m_ruleInfoList.Count; ++i)
            {
                GameObject go = null;
                // Existing grid children are reused first, and only the missing rows are cloned
                // from child 0. Rows left over from a longer earlier list are hidden below.
                if (i < listgrid.childCount)
                {
                    go = listgrid.GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(listgrid.gameObject, itemBack);
                }
                go.SetActive(true);

                TOptItem opt = NGUITools.AddMissingComponent<TOptItem>(go);
                // AddMissingComponent attaches a TOptItem only the first time a row is used. On
                // later redraws the same component receives the new rule.
                opt.SetData(m_type, ad.m_info.m_ruleInfoList[i], ad.m_info.m_amountInTime);
            }

            int ruleCount = ad.m_info.m_ruleInfoList != null ? ad.m_info.m_ruleInfoList.Count : 0;
            // If a new list has 2 rules and a 5-row grid, rows 2 to 4 are hidden rather than
            // destroyed, so a later longer list can reuse them.
            for (int j = ruleCount; j < listgrid.childCount; ++j)
            {
                listgrid.GetChild(j).gameObject.SetActive(false);
            }

            UIGrid grid = listgrid.GetComponent<UIGrid>();
            UIScrollView scrollView = listgrid.parent.GetComponent<UIScrollView>();
            // repositionNow lays out only active children on the grid's next update, so hidden
            // rows leave no gaps. ResetPosition then scrolls the view back to the start.
            if (grid)
                grid.repositionNow = true;

            if (scrollView)
                scrollView.ResetPosition();
        }
    }

    void OnClickRecharge(GameObject go)
    {
        RechargePanel.Open();
    }

    /// <summary>
    /// One reward entry parsed from a rule's item JSON.
    /// </summary>
    class TReward
    {
        public int id;
        public int num;
        public bool isBind;
    }

    class TOptItem : MonoBehaviour
    {
        void Awake()
        {
            Game.Sig.OperatorActivity.slot_OnRecvGetRewardAck += OnGetRewardAck;
        }

        void OnDestroy()
        {
            Game.Sig.OperatorActivity.slot_OnRecvGetRewardAck -= OnGetRewardAck;
        }

        /// <summary>
        /// Only the row whose activity type and rule ID both match the ack refreshes its button. It
        /// uses the info and total that SetData cached.
        /// </summary>
        void OnGetRewardAck(int type, int id)
        {
            if ((int)m_type != type)
                return;

            if (m_info.m_ruleID != id)
                return;

            Transform trans = transform.FindChild("Get");
            SetButtonGet(trans, m_info, m_total);
        }

        /// <summary>
        /// These are cached by SetData so that the ack handler can redraw without being passed the
        /// data again.
        /// </summary>
        Network.Messages.ChargeOrUseRuleInfo m_info;
        uint m_total;
        int m_type;

        public void SetData(int type, Network.Messages.ChargeOrUseRuleInfo info, uint total)
        {
            m_type = type;
            m_info = info;
            m_total = total;
            // The fields are set first, because SetupReward and SetButtonGet branch on m_type.
            SetupReward(gameObject, info, total);
        }

        void SetupReward(GameObject go, Network.Messages.ChargeOrUseRuleInfo info, uint total)
        {
            if (go != null && info != null)
            {
                Transform condition = go.transform.FindChild("Condition");
                UILabel cl = condition != null ? condition.GetComponent<UILabel>() : null;
                if (cl)
                {
                    string str = string.Empty;
                    // Types other than Recharge and Consumption leave str empty, so the label ends
                    // up blank.
                    switch ((RechargeOpteratorActivity.TType)m_type)
                    {
                        case RechargeOpteratorActivity.TType.Recharge:
                            str = Locale.TextManager.GetText_S(Locale.TextDef._35022);
                            break;
                        case RechargeOpteratorActivity.TType.Consumption:
                            str = Locale.TextManager.GetText_S(Locale.TextDef._30020);
                            break;
                    }

                    str = string.Format(str, info.m_diamon);
                    cl.text = str;
                }

                Transform countText = go.transform.FindChild("Amount");
                UILabel al = countText != null ? countText.GetComponent<UILabel>() : null;
                if (al)
                {
                    al.text = total + "/" + info.m_diamon;
                    // The label is white while the target is unmet and green once it is met. For
                    // example, total 50 and m_diamon 100 show a white "50/100", while total 120
                    // shows green.
                    al.color = info.m_diamon > total ? Color.white : Color.green;
                }

                Transform get = go.transform.FindChild("Get");
                UIEventListener gel = get != null ? UIEventListener.Get(get.gameObject) : null;
                if (gel)
                {
                    gel.parameter = (int)info.m_ruleID;
                    // SetButtonGet, called next, reassigns onClick according to whether the target
                    // is met, so this assignment only lasts until then.
                    gel.onClick = OnClickGet;
                    SetButtonGet(get, info, total);
                }

                Transform listGrid = go.transform.FindChild("List/Grid");
                // Every reward slot is hidden first. Only the slots filled below are shown again,
                // so rewards from a previous rule never remain visible.
                for (int i = 0; i < listGrid.childCount; ++i)
                {
                    listGrid.GetChild(i).gameObject.SetActive(false);
                }

                int outCount = 0;
                if (listGrid)
                {
                    List<TReward> rewardList = GetRewards(info.m_itemJson);
                    for (int i = 0; i < rewardList.Count; ++i)
                    {
                        Database.Item item = null;
                        item = Database.Item.Get(rewardList[i].id);

                        GoodGrid grid = null;
                        // Existing slots are reused in order. Past them, new GoodGrids are created
                        // and parented under the grid with an identity local transform and the
                        // grid's layer so that they render with it. Each slot is named after its
                        // item id.
                        if (listGrid.childCount > outCount)
                        {
                            grid = listGrid.GetChild(outCount).GetComponent<GoodGrid>();
                            grid.Set(item, rewardList[i].num);
                            grid.gameObject.name = rewardList[i].id.ToString();
                        }
                        else
                        {
                            grid = GoodGrid.Create(item, rewardList[i].num);
                            grid.gameObject.name = rewardList[i].id.ToString();

                            Transform trans = grid.transform;
                            trans.parent = listGrid.transform;
                            trans.localPosition = Vector3.zero;
                            trans.localRotation = Quaternion.identity;
                            trans.localScale = Vector3.one;
                            grid.gameObject.layer = listGrid.gameObject.layer;
                        }

                        grid.transform.gameObject.SetActive(true);
                        grid.SetBind(rewardList[i].isBind);

                        ++outCount;
                    }

                    UIGrid uiGrid = listGrid.GetComponent<UIGrid>();
                    UIScrollView scrollView = listGrid.parent.GetComponent<UIScrollView>();
                    if (uiGrid)
                        uiGrid.repositionNow = true;

                    if (scrollView)
                        scrollView.ResetPosition();
                }
            }
        }

        private List<TReward> GetRewards(string json)
        {
            var rewards = new List<TReward>();
            // The JSON is expected to be an array of objects with item_id, item_num and item_bind.
            // If Parse yields null, the list is empty. Convert.ToInt32 throws a FormatException on
            // non-numeric text, and Convert.ToBoolean expects "True" or "False".
            SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(json);
            if (node != null)
            {
                for (int i = 0; i < node.Count; ++i)
                {
                    TReward reward = new TReward();
                    reward.id = Convert.ToInt32(node[i]["item_id"].Value);
                    reward.num = Convert.ToInt32(node[i]["item_num"].Value);
                    reward.isBind = Convert.ToBoolean(node[i]["item_bind"].Value);
                    rewards.Add(reward);
                }
            }

            return rewards;
        }

        void OnClickGet(GameObject go)
        {
            // The rule ID is read from the listener's parameter, which SetupReward stored there.
            UIEventListener listener = go.GetComponent<UIEventListener>();
            if (listener)
            {
                Network.Messages.U2GS_GetChargeOrUseGift req = new Network.Messages.U2GS_GetChargeOrUseGift();
                req.m_type = (byte)(int)m_type;
                req.m_ruleID = (byte)(int)listener.parameter;  //领奖的id
                Network.Networker.Instance.SendMessage(req);
            }
        }

        void OnClickUnGeteableRecharge(GameObject go)
        {
            ButtonInformation btnCancle = new ButtonInformation();
            btnCancle.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            ButtonInformation btnConfirm = new ButtonInformation();
            btnConfirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            // Confirming opens the recharge panel, and cancelling just closes the message.
            btnConfirm.buttonDelegate = delegate (GameObject o)
            {
                RechargePanel.Open();
            };

            string str = Locale.TextManager.GetText_S(Locale.TextDef._75007);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnConfirm, btnCancle, 0, MsgPriority.Low, true);
        }

        void OnClickUnGeteableConsumption(GameObject go)
        {
            ButtonInformation btnCancle = new ButtonInformation();
            btnCancle.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            ButtonInformation btnConfirm = new ButtonInformation();
            btnConfirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            // Confirming opens the shop and closes the activity panel.
            btnConfirm.buttonDelegate = delegate (GameObject o)
            {
                Shop.ShopPanel.Open();
                RechargeActivityPanel.Close();
            };

            string str = Locale.TextManager.GetText_S(Locale.TextDef._40007);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnConfirm, btnCancle, 0, MsgPriority.Low, true);
        }

        bool SetButtonGet(Transform trans, Network.Messages.ChargeOrUseRuleInfo info, uint total)
        {
            // A reward that has already been taken hides the Get button and shows the sibling
            // "Geted" marker instead.
            bool isget = info.m_hasTake;
            if (trans)
            {
                UIEventListener listener = trans.GetComponent<UIEventListener>();
                int id = listener != null ? (int)listener.parameter : 0;
                trans.gameObject.SetActive(!isget);

                Transform otherTrans = trans.parent.FindChild("Geted");
                if (otherTrans)
                {
                    otherTrans.gameObject.SetActive(isget);
                }

                // The target counts as reached when the total is at least m_diamon. Otherwise the
                // button opens a message pointing to the shop for spending activities, or to
                // recharge for every other type.
                bool geteable = info.m_diamon <= total;
                if (geteable)
                {
                    listener.onClick = OnClickGet;
                }
                else
                {
                    if (m_type == (int)TType.Consumption)
                        listener.onClick = OnClickUnGeteableConsumption;
                    else
                        listener.onClick = OnClickUnGeteableRecharge;
                }

            }
            return isget;
        }
    }
}
