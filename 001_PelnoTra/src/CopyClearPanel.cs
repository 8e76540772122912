/*
 * Runs the sweep (instant clear) of a copy map, once per click or repeatedly, and lists each
 * sweep's rewards as stacked rows in a scroll view. Open checks two level gates and then calls
 * OpenCopyClearPanel, which picks the mode. If a callback is passed, the panel runs in
 * warrior-trial mode and invokes that callback instead of sending U2GS_RequestAutoDeal. Each send
 * must first pass the times, gold and bag checks. SetSweepResult handles a server ack: it adds a
 * reward row and re-arms loopSweepRet, and Update then sends the next sweep no sooner than one
 * second after the last send, stopping the loop when a send fails.
 */
using UnityEngine;
using System.Collections.Generic;
using Daily;
using Locale;
using Db = Database;
using Gw = Goods;
using Goods;
using Game;
using Network.Messages;
using Network;

public class CopyClearPanel : UIScene
{
    /// <summary>
    /// Reward icons per row in a drop entry; the ninth icon wraps to a new row.
    /// </summary>
    private const int lineMaxNum = 8;
    /// <summary>
    /// Width and height in pixels of one reward cell, used both for icon spacing and for each extra
    /// row's height.
    /// </summary>
    private const float spaceIng = 90;
    private int costMoney = 0;
    private int sweepTimes;
    private int mapId;
    private int allTimes;
    private float posY;
    private int bgHeight;
    private float sweepTime;
    /// <summary>
    /// isLoopSweep is the user's on/off choice for repeated sweeping; loopSweepRet is a one-shot
    /// permission that SendSweepCopyMsg clears and SetSweepResult re-arms, so Update never sends
    /// again before the previous result arrives.
    /// </summary>
    private bool isLoopSweep = false;
    private bool loopSweepRet;
    /// <summary>
    /// Callback for warrior-trial mode; when it is non-null, the gold check and the network request
    /// are skipped.
    /// </summary>
    private System.Action tempAction;

    /// <summary>
    /// Level margin from the "sweep_level" config (default 8): the player's level must exceed a
    /// map's entry level by at least this much.
    /// </summary>
    public static int getSweepLv
    {
        get
        { 
            return Goods.GoodsValue.GetValue<int>("sweep_level",8);
        }
    }
    /// <summary>
    /// Minimum player level to sweep at all, read from the "sweeplv" config with a default of 35.
    /// </summary>
    public static int getSweepOpenMinLv
    {
        get
        {
            int level = Goods.GoodsValue.GetValue<int>("sweeplv",35);
            return level;
        }
    }

    #region UI
    private Transform offsetTrs;
    private Transform dropParent;
    private UIScrollView dropView;
    private GameObject dropClone;
    private UISprite m_dropBg;
    private UILabel m_sweepTimes;
    private UILabel m_resetInfo;
    private UILabel m_dropExp;
    private UILabel m_dropGold;
    private GameObject m_dropItemBg;
    private GameObject m_Prompt;
    private GameObject m_noPrompt;
    private GameObject m_warriortrialBtn;
    private GameObject m_btnInfo;
    private GameObject m_btnSweep;
    private GameObject m_ClearOne;
    private GameObject m_ClearAll;
    #endregion

    private void Awake()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");
        dropParent = offsetTrs.FindChild("Items/DropItem");
        dropView = dropParent.GetComponent<UIScrollView>();
        // Hidden template that every reward row is copied from; the label fields below point into
        // this template, not into the shown rows.
        dropClone = dropParent.FindChild("Clone").gameObject;
        m_dropBg = dropClone.GetComponent<UISprite>();
        m_sweepTimes = dropClone.transform.FindChild("SweepTimes").GetComponent<UILabel>();
        m_dropExp = dropClone.transform.FindChild("Exp").GetComponent<UILabel>();
        m_dropGold = dropClone.transform.FindChild("Gold").GetComponent<UILabel>();
        m_dropItemBg = dropClone.transform.FindChild("Items/0").gameObject;

        m_Prompt = offsetTrs.transform.FindChild("Prompt").gameObject;
        m_resetInfo = offsetTrs.FindChild("Prompt/TimesDesc").GetComponent<UILabel>();

        m_noPrompt = offsetTrs.transform.FindChild("NoPrompt").gameObject;
        m_warriortrialBtn = offsetTrs.transform.FindChild("warriortrialBtn").gameObject;
        m_warriortrialBtn.SetActive(false);
        m_btnInfo = m_warriortrialBtn.transform.FindChild("btnInfo").gameObject;
        m_btnSweep = m_warriortrialBtn.transform.FindChild("btnSweep").gameObject;
        m_ClearAll = offsetTrs.transform.FindChild("ClearAll").gameObject;
        m_ClearOne = offsetTrs.transform.FindChild("ClearOne").gameObject;

        UIEventListener.Get(m_ClearOne).onClick = OnOneClear;
        UIEventListener.Get(m_btnSweep).onClick = OnAllClear;
        UIEventListener.Get(m_btnInfo).onClick = btnOnClick_ExplainHandler;
        UIEventListener.Get(offsetTrs.FindChild("Close").gameObject).onClick = delegate { Common.UIManager.Instance.CloseScene(this); };
        dropClone.SetActive(false);
        // Template background height, taken as the height of a row that holds a single line of
        // icons.
        bgHeight = this.m_dropBg.height;

        // Subscribes to warrior-trial sweep success messages; OnPreDestroy disposes this
        // registration.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
		{
			NetMessageReg.Bind<GS2U_SweepWarriorTrialSuccess>(OnNetMessage),
		});
    }

    /// <summary>
    /// Writes the server's current trial point into the template count label and stores it for the
    /// m_curPoint &lt; m_allPoint test in SendSweepCopyMsg.
    /// </summary>
    private void OnNetMessage(GS2U_SweepWarriorTrialSuccess msg)
    {
        m_sweepTimes.text = System.String.Format(TextManager.GetText_S(TextDef.Warriortrial_Txt_Win01), msg.m_cur);
        m_curPoint = msg.m_cur;
    }
    void OnOneClear(GameObject _go)
    {
        SendSweepCopyMsg();
    }

    /// <summary>
    /// Toggles looping and sets loopSweepRet to match, so turning it on lets Update send at once if
    /// the one-second wait has already passed.
    /// </summary>
    void OnAllClear(GameObject _go) 
    {
        this.isLoopSweep = !this.isLoopSweep;
        this.loopSweepRet = this.isLoopSweep;
        this.RefreshClearAllState();
    }
    void btnOnClick_ExplainHandler(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, 
             TextManager.GetText_S(TextDef.WarriorTrialTipKey),
            null, null, 0, MsgPriority.Low, true);
	   // The tip box is found after it opens so its text can be left-aligned.
	   MessageBoxPanel panel = Common.UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
		if (panel != null)
		{
			panel.transform.Find("Anchor/Offset/InformationText/Text").GetComponent<UIWidget>().pivot = 
				UIWidget.Pivot.Left;
		}
    }
    /// <summary>
    /// Count of Warriortrial table keys, set only in warrior-trial mode, and the upper bound for
    /// m_curPoint.
    /// </summary>
    private int m_allPoint;
    private Network.NetMessageReg m_msgReg;
    public int m_curPoint;
    /// <summary>
    /// While looping is armed and the wait has passed, tries a sweep. If a send fails while
    /// looping, the mismatch turns looping off and relabels the button; otherwise the next attempt
    /// is held back one second.
    /// </summary>
    private void Update()
    {
        if (this.loopSweepRet && Time.time > this.sweepTime)
        {
            if (this.isLoopSweep != this.SendSweepCopyMsg())
            {
                this.isLoopSweep = !this.isLoopSweep;
                this.RefreshClearAllState();    
            }
            else
            {
                this.sweepTime = Time.time + 1.0f;
            }
        }
    }

    public static CopyClearPanel Open(Db.Mapsetting mapInfo)
    {
        if (mapInfo != null)
        {
            // First gate is the player's level against the sweep minimum. Second gate, for
            // example: player level 40 with margin 8 allows maps whose entry level is at most 32;
            // a map needing 35 shows the prompt with level 43.
            int oplv = getSweepOpenMinLv;
            if (ItemCheck.GetLevel < oplv)
            {
               Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Sweep_Level) + oplv, null, null, 0, MsgPriority.Low, true);
                return null;
            }
            if (mapInfo.playerEnter_MinLevel <= ItemCheck.GetLevel - getSweepLv)
            {
                // The panel instance comes from the shared UI group and is reconfigured for the
                // given map on each open.
                var panel = GlobalUI.sharedInstance.Get<CopyClearPanel>(GlobalUI.GroupId.Default);
                panel.OpenCopyClearPanel(mapInfo);
                return panel;
            }
            else {

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Sweep_Level) + (mapInfo.playerEnter_MinLevel + getSweepLv), null, null, 0, MsgPriority.Low, true);
            
            }
        }
        return null;
    }

    public void OpenCopyClearPanel(Db.Mapsetting mapInfo , System.Action action = null)
    {
        this.tempAction = action;
        // Warrior-trial mode hides the normal clear buttons and prompt and shows the trial
        // buttons.
        if (action != null)
        {
            m_Prompt.SetActive(false);
			m_warriortrialBtn.SetActive(true);
            m_ClearOne.SetActive(false);
            m_ClearAll.SetActive(false);
            m_allPoint = Database.Warriortrial.GetKeys().Count;
        }
		else 
		{
			m_Prompt.SetActive(true);
			m_warriortrialBtn.SetActive(false);
            m_ClearOne.SetActive(true);
            m_ClearAll.SetActive(true);
		}
        mapId = mapInfo.id;
        costMoney = 0;
        allTimes = mapInfo.daily_entercount;

        RefreshRestTimes();

        string title = mapInfo.show_name;
        // Subtype 6 maps get the tab-description text added to the title.
        if (mapInfo.subtype == 6)
        {
            title += "(" + TextManager.GetText_S(TextDef.BM_TabDescription) + ")";
        }
        offsetTrs.FindChild("Title").GetComponent<UILabel>().text = title;
        // Assigned with '=', so reopening replaces the ClearAll handler instead of stacking
        // another one; it toggles looping just as OnAllClear does.
        UIEventListener.Get(offsetTrs.FindChild("ClearAll").gameObject).onClick = delegate(GameObject go) 
        {
            this.isLoopSweep = !this.isLoopSweep;
            this.loopSweepRet = this.isLoopSweep;
            this.RefreshClearAllState();    
        };
    }

    /// <summary>
    /// An ack counts only if it is a success for the current map. Any other ack turns looping off.
    /// </summary>
    public void SetSweepResult(Network.Messages.GS2U_RequestAutoDealAck msg)
    {
        if (msg == null)
            return;
        if (msg.m_copyMapID == mapId && msg.m_isSuccess)
        {
            m_noPrompt.SetActive(false);
            sweepTimes++;
            if (this.tempAction == null)
            {
                // The sweep count and exp are written into the template before it is copied, so
                // the new row carries them.
                m_sweepTimes.text = System.String.Format(TextManager.GetText_S(TextDef.Warriortrial_Txt_Win01), sweepTimes);
            }
            m_dropExp.text = msg.m_expReward.ToString();

            // The row is placed at posY, which each earlier row has already moved down by its own
            // height.
            GameObject clone = NGUITools.AddChild(dropParent.gameObject, dropClone);
            clone.SetActive(true);
            clone.transform.localPosition = new Vector3(0, posY, 0);
            int count = 0;

            GameObject items = clone.transform.FindChild("Items").gameObject;
            if (msg.m_coinReward != null)
            {
                for (int i = 0; i < msg.m_coinReward.Count; i++)
                {
                    if (msg.m_coinReward[i].m_value > 0)
                    {
                        GameObject go = ItemSet.SetWealthyItem(items, (WealthType)msg.m_coinReward[i].m_coinType, msg.m_coinReward[i].m_value);
                        if (go != null)
                        {
                            // Grid position, for example count 9: x = 9 % 8 * 90 = 90, y = -9 / 8
                            // * 90 = -90, which is the second cell of the second line.
                            go.transform.localPosition = new Vector3(count % lineMaxNum * spaceIng, -count / lineMaxNum * spaceIng, 0);
                            go.AddComponent<UIDragScrollView>();
                            count++;
                        }
                    }
                }
            }

            if (msg.m_dropItems != null)
            {
                for (int i = 0; i < msg.m_dropItems.Count; i++)
                {
                    CopyMapDropItem temp = msg.m_dropItems[i];
                    if (temp.m_number > 0)
                    {
                        GameObject item = null;
                        // A drop that SetItem cannot show is retried as equipment with its
                        // quality.
                        if ((item = ItemSet.SetItem(items, (int)temp.m_itemID, (uint)temp.m_number, temp.m_isBind, false)) == null)
                        {
                            item = ItemSet.SetEquip(items, (int)temp.m_itemID, false, temp.m_isBind, (int)temp.m_quality, false);
                        }

                        if (item != null)
                        {
                            // The collider covers the whole cell so a tap opens tips for this
                            // drop's UID; temp is declared inside the loop, so each handler keeps
                            // its own drop.
                            BoxCollider _collider = item.AddComponent<BoxCollider>();
                            _collider.size = new Vector3(spaceIng, spaceIng, 0);
                            UIEventListener.Get(item).onClick = delegate(UnityEngine.GameObject _go) {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(temp.m_itemUID, _go);
                            };
                            item.AddComponent<UIDragScrollView>();
                            item.transform.localPosition = new Vector3(count % lineMaxNum * spaceIng, -count / lineMaxNum * spaceIng, 0);
                            count++;
                        }
                    }
                }
            }

            // Extra lines add 90 each. For example, 10 icons give (10 - 1) / 8 = 1 extra line;
            // zero icons give -1 / 8 = 0 because integer division truncates, so the base height is
            // used.
            int temph = (int)(bgHeight + ((count - 1) / lineMaxNum) * spaceIng);
            clone.GetComponent<UISprite>().height = temph;
            posY -= temph;
            // Scrolls to the newest row at the bottom when content overflows; otherwise keeps the
            // view at the top.
            if (dropView.shouldMoveVertically)
            {
                dropView.SetDragAmount(1, 1, false);
            }
            else
            {
                dropView.SetDragAmount(0, 0, false);
            }
            RefreshRestTimes();
            // Re-arms Update's send only after a successful result, and only if looping is still
            // on.
            this.loopSweepRet = this.isLoopSweep;
        }
        else
        {
            this.isLoopSweep = false;
            this.RefreshClearAllState();    
        }
    }

    private void RefreshRestTimes()
    {
        // The cost is looked up once from SweepingDrop and then cached; if it stays 0 or the map
        // has no entry, it is looked up again on each refresh.
        if (costMoney <= 0)
        {
            Db.SweepingDrop sweepingDrop = Db.SweepingDrop.Get(mapId);
            if (sweepingDrop != null)
                costMoney = sweepingDrop.cost_money;
        }
        // Remaining sweeps are the daily limit minus today's enter count for this map, queried
        // with type 1.
        m_resetInfo.text = System.String.Format(TextManager.GetText_S(TextDef.Copy_Clear_Ple), allTimes - Singleton<DailyManager>.Instance.GetMapEnterCount(mapId, 1), costMoney);
    }

    /// <summary>
    /// Returns true whenever all checks pass, even in trial mode when the callback is skipped
    /// because every point is reached. It always clears loopSweepRet, so the next loop step waits
    /// for SetSweepResult.
    /// </summary>
    private bool SendSweepCopyMsg()
    {
        bool ret = false;
        if (CheckTimes() && CheckMoney() && CheckBag())
        {
            if (this.tempAction!=null)
            {
                if (m_curPoint < m_allPoint)
                {
                    this.tempAction();
                  
                }
               
            }
            else {
                U2GS_RequestAutoDeal msg = new U2GS_RequestAutoDeal();
                msg.m_mapID = (System.UInt16)mapId;
                Networker.Instance.SendMessage(msg);
            }
            ret = true;
        }
        this.loopSweepRet = false;
        return ret;
    }
    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            // Disposed and nulled so a repeated call does nothing.
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    /// <summary>
    /// 检测扫荡次数
    /// </summary>
    private bool CheckTimes()
    {
        // At least one daily entry must remain.
        if ((allTimes - Singleton<DailyManager>.Instance.GetMapEnterCount(mapId, 1)) > 0)
        {
            return true;
        }
        // 今日副本达到指定数量,无法扫荡
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Can_Not_Clear), null, null, 0, MsgPriority.Low, true);
        return false;
    }

    /// <summary>
    /// 检测荷包金币
    /// </summary>
    private bool CheckMoney()
    {
        if (this.tempAction!=null)
        {
            return true;
        }
        System.UInt64 goldNum = 0;
        // Gold and bound gold are summed. Without loaded props the total is 0, so only a zero cost
        // passes.
        if (PelnoTra.LPersistentData.props != null)
        {
            goldNum += (System.UInt64)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            goldNum += (System.UInt64)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);
        }


        if (goldNum >= (ulong)costMoney)
        {
            return true;
        }

     
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Gold_No_Enough), null, null, 0, MsgPriority.Low, true);
        return false;
    }

    /// <summary>
    /// 检测背包--包裹
    /// </summary>
    private bool CheckBag()
    {
        // Needs at least 5 free slots in each of the equip bag, the item bag and the gem bag,
        // checked in that order; only the first bag that is short gets a message.
        if (Singleton<BackpackInfoManager>.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Equip_Bag) >= 5)
        {
            if (Singleton<BackpackInfoManager>.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) >= 5)
            {
                if (Singleton<BackpackInfoManager>.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Gem_Bag) >= 5)
                {
                    return true;
                }
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Card_Bag_Full_No_Enough), null, null, 0, MsgPriority.Low, true);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Bag_Full_No_Enough), null, null, 0, MsgPriority.Low, true);
            }
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Copy_Equip_Bag_Full_No_Enough), null, null, 0, MsgPriority.Low, true);
        }
        return false;
    }

    private void RefreshClearAllState()
    {
        // The ClearAll label shows one text while idle and another while looping.
        offsetTrs.FindChild("ClearAll").GetComponent<UILabel>().text = !this.isLoopSweep?TextManager.GetText_S(TextDef.BG_FaceTo):TextManager.GetText_S(TextDef.WarriorTrial_Auto_Challenge);
    }
}
