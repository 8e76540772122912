/*
 * Runs a tower-style lottery panel. On start it asks the server for lottery info, then fills the
 * reward slots, the prices, the current floor effect and a list of winner notices, and counts down
 * to the event's end. The three draw buttons check diamonds locally, ask for confirmation and send
 * a draw request with a count of 1, 10 or 50 plus the skip-animation flag. When a result arrives,
 * one of two things happens. Normally each won reward is cloned as a fly item, and Update moves
 * the items one at a time toward a target point while the floor effect follows. With skipping on,
 * the floor effect jumps straight to the current floor. m_speed, set at confirm time, paces both
 * the fly steps and the button lockout.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using PelnoTra;
using Locale;
using Common;

public class LotterydrawPanel : UIScene
{
    /// <summary>
    /// One transform per child of rewardItem. Slot j shows m_LotteryInfo.m_itemList[j] and is the
    /// parent of fly items made for that reward.
    /// </summary>
    List<Transform> m_rewardList = new List<Transform>() ;
    Transform m_rewardItem;
    GameObject m_rankCloneItem;
    GameObject m_lotteryListParent;

    /// <summary>
    /// Floor effects indexed by floor minus one, that is, pool id minus one. m_curShowEffect tracks
    /// the one currently shown.
    /// </summary>
    List<GameObject> m_effectList = new List<GameObject>();
    /// <summary>
    /// Seconds per fly step. Each confirm callback overwrites it before sending the request: 1.2
    /// for one draw, 0.4 for ten, 0.2 for fifty. A result therefore uses the pace of the last
    /// confirmed draw.
    /// </summary>
    float m_speed = 0.3f;
    /// <summary>
    /// The countdown parts are static, so they are shared by all instances and survive a reopen.
    /// InitPanel resets them from the server's end time and Update decrements them.
    /// </summary>
    static int _day;
    static int _hour;
    static int _min;
    static int _sec;
    static int _total;
    /// <summary>
    /// Vertical distance between notice rows in UpdateLetteryInfo.
    /// </summary>
    const float spaceIng = 98;
    const int KSecPerDay = 86400;
    const int KSecPerHour = 3600;
    /// <summary>
    /// Adds up frame time so the countdown ticks once per second.
    /// </summary>
    float m_timer;
    UILabel m_txtResidualtime;
    UILabel m_txtCurLayer;
    UILabel m_oncePrice;
    UILabel m_fityPrice; 
    UILabel m_tenPrice;

    private const string KItemEffect_0 = "UI/Skin/ItemEffect_0";
    /// <summary>
    /// The last info message. It stays null until the server replies, and the draw buttons do
    /// nothing until then.
    /// </summary>
    GS2U_LotteryForTowerInfo m_LotteryInfo;
	
	NetMessageReg m_msgReg;
	
	Transform m_curRewardItem = null;
    /// <summary>
    /// Mirrors the skip-animation toggle. It is sent with each draw and selects the branch taken in
    /// ShowFlyRewardItemEffect.
    /// </summary>
    bool m_isShowItemPanel;
    GameObject m_SkipAnimation;



    /// <summary>
    /// The world-space point that fly items tween toward.
    /// </summary>
    Transform m_targetPos;


    /// <summary>
    /// The number of effect_i children looked up in Awake.
    /// </summary>
    static int FLOOR_LEN = 6;
    GameObject m_curShowEffect = null;


    /// <summary>
    /// Reuses an existing panel by reactivating it, or loads the prefab scene if none exists.
    /// </summary>
    public static LotterydrawPanel Open()
    {
        LotterydrawPanel panel = UIManager.Instance.FindUISceneByType<LotterydrawPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<LotterydrawPanel>("UI/Panel/LotterydrawPanel/LotterydrawPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }
    


    /// <summary>
    /// Caches widgets by child path, so renaming prefab children breaks these lookups. It also
    /// wires the buttons and registers the network handlers before Start sends the info request.
    /// </summary>
    void Awake()
    {
        Transform offset = transform.FindChild("Offset");

        m_txtResidualtime = offset.FindChild("letteryInfo/letteryInfoBg/txtResidualtime").GetComponent<UILabel>();
        m_txtCurLayer = offset.FindChild("txtCurLayer").GetComponent<UILabel>();
        m_oncePrice = offset.FindChild("Btns/oncePrice").GetComponent<UILabel>();
        m_tenPrice = offset.FindChild("Btns/tenPrice").GetComponent<UILabel>();
        m_fityPrice = offset.FindChild("Btns/fityPrice").GetComponent<UILabel>();
        m_rewardItem = offset.FindChild("rewardItem");
        m_lotteryListParent = offset.FindChild("letteryInfo/List/Grid").gameObject;
        m_rankCloneItem = offset.FindChild("letteryInfo/RankItemClone").gameObject;
        m_SkipAnimation = offset.Find("SkipAnimation").gameObject;

        m_targetPos = offset.FindChild("letteryInfo/letteryInfoBg/targetPos");

     
        GameObject switchtemp = m_SkipAnimation.transform.FindChild("Switch").gameObject;
        
        UIToggle toggle;
    

        // Starting the toggle off matches m_isShowItemPanel's default of false when the panel
        // opens.
        if (switchtemp != null)
        {
            toggle = switchtemp.GetComponent<UIToggle>();
            toggle.value = false;
        }
        
        if (m_SkipAnimation != null)
        {
            // After each click the flag is re-read from the toggle. GetCheckBoxState reports 1
            // when the toggle can't be found, which counts as skipping.
            AccessCheckBoxClickFunc(m_SkipAnimation, delegate(GameObject _go)
            {
                m_isShowItemPanel = (GetCheckBoxState(m_SkipAnimation) == 1) ? true : false;	
            });    
        }



        for (int i = 0; i < FLOOR_LEN; i++)
        {
            m_effectList.Add(offset.FindChild("effect/effect_" + i).gameObject);
        }

        // The row template stays hidden; UpdateLetteryInfo activates each clone on its own.
        m_rankCloneItem.SetActive(false);
        for (int i = 0; i < m_rewardItem.childCount; i++)
        {
            m_rewardList.Add(m_rewardItem.GetChild(i).transform) ;
        }

        UIEventListener.Get(offset.FindChild("Btns/CloseBtn").gameObject).onClick += delegate(GameObject _go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };
        UIEventListener.Get(offset.FindChild("Btns/btnPlaystrategy").gameObject).onClick += delegate(GameObject _go)
        {
             LotteryPlaystrategy.Open();
        };

        // Assigning with = replaces any earlier handler, unlike the += used for the close and
        // strategy buttons.
        UIEventListener.Get(offset.FindChild("Btns/btnletteryFifty").gameObject).onClick = btnLotteryFityHandler;
        UIEventListener.Get(offset.FindChild("Btns/btnletteryTen").gameObject).onClick = btnletteryTenHandler;
        UIEventListener.Get(offset.FindChild("Btns/btnletteryonce").gameObject).onClick = btnletteryonceHandler;

        // Both message types route to the OnNetMessage overloads. OnPreDestroy disposes this
        // registration.
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_LotteryForTowerInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LotteryForTowerRandonAward>(OnNetMessage)
        );
    }

    /// <summary>
    /// The draw buttons ignore clicks until Time.time passes m_waitTime, which
    /// ShowFlyRewardItemEffect sets. m_MoveWaitTime is when Update may start the next fly step.
    /// </summary>
    private float m_waitTime = 0;
    private float m_MoveWaitTime = 0;
    /// <summary>
    /// Ignores clicks while locked, while animating, or before info has arrived. It refuses with a
    /// prompt if the diamond balance is below the fifty-draw cost, and otherwise shows a
    /// confirm/cancel dialog.
    /// </summary>
    void btnLotteryFityHandler(GameObject go)
    {
        if(Time.time < m_waitTime || m_isCanMove)
        {
            return;
        }
        if(m_LotteryInfo == null)
        {
            return;
        }
        if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_LotteryInfo.m_fiftyTimeCost)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.NotEnough_dimond), null, null);
            return;
        }

        ButtonInformation bi1 = new ButtonInformation();
        bi1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // The request is sent only on confirm, and the pace for its animation is set at the same
        // moment.
        bi1.buttonFunc = delegate()
        {
            U2GS_LotteryForTowerRandonAward msg = new U2GS_LotteryForTowerRandonAward();

            msg.m_randomNumber = 50;
            m_speed = 0.2f;
            msg.m_isShowPanel = m_isShowItemPanel;
            Networker.Instance.SendMessage(msg);
        };

        ButtonInformation bi2 = new ButtonInformation();
        bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        bi2.buttonFunc = null;

        // The text template receives the cost first and then the draw count.
        string content = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_money), m_LotteryInfo.m_fiftyTimeCost, 50);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, bi1, bi2);
    }

    /// <summary>
    /// Same flow as the fifty-draw handler, but with count 10 and a step pace of 0.4 seconds.
    /// </summary>
    void btnletteryTenHandler(GameObject go)
    {
        if(Time.time < m_waitTime || m_isCanMove)
        {
            return;
        }
        if(m_LotteryInfo == null)
        {
            return;
        }
        if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_LotteryInfo.m_tenTimeCost)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.NotEnough_dimond), null, null);
            return;
        }

        ButtonInformation bi1 = new ButtonInformation();
        bi1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        bi1.buttonFunc = delegate()
        {
            U2GS_LotteryForTowerRandonAward msg = new U2GS_LotteryForTowerRandonAward();
            msg.m_randomNumber = 10;
            m_speed = 0.4f;
            msg.m_isShowPanel = m_isShowItemPanel;
            Networker.Instance.SendMessage(msg);
        };

        ButtonInformation bi2 = new ButtonInformation();
        bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        bi2.buttonFunc = null;

        string content = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_money), m_LotteryInfo.m_tenTimeCost, 10);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, bi1, bi2);
    }

    /// <summary>
    /// Same flow for a single draw, with the slowest pace of 1.2 seconds per step.
    /// </summary>
    void btnletteryonceHandler(GameObject go)
    {
        if (Time.time < m_waitTime || m_isCanMove)
        {
            return;
        }
        if (m_LotteryInfo == null)
        {
            return;
        }
        if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_LotteryInfo.m_oneTimeCost)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond), null, null);
            return;
        }

        ButtonInformation bi1 = new ButtonInformation();
        bi1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
      
        bi1.buttonFunc = delegate()
        {
            U2GS_LotteryForTowerRandonAward msg = new U2GS_LotteryForTowerRandonAward();
            msg.m_randomNumber = 1;
            m_speed = 1.2f;
            msg.m_isShowPanel = m_isShowItemPanel;
            Networker.Instance.SendMessage(msg);
        };

        ButtonInformation bi2 = new ButtonInformation();
        bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        bi2.buttonFunc = null;

        string content = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_money), m_LotteryInfo.m_oneTimeCost, 1);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, bi1, bi2);
    }

    /// <summary>
    /// Builds a GoodGrid for a won reward under its slot and appends it to m_MoveItemList. It
    /// returns without adding anything when lot is null, the id is 30000 or more, or the item isn't
    /// in the database. The caller detects this by comparing list counts.
    /// </summary>
    void CreateFlyItemGrood(Transform parent, lotteryForToweItem lot)
    {
        if (lot == null)
        {
            return ;
        }
        Database.Item temItem = null;
        GoodGrid goodgrid = null;

        bool isItem = (lot.m_itemID < 30000);

        if (isItem)
        {
            temItem = (Database.Item.Get((int)lot.m_itemID));
        }

        if (isItem && temItem != null)
        {
            goodgrid = GoodGrid.Create(temItem, (int)lot.m_itemNumber);
        }
        if (goodgrid == null)
        {
            return;
        }
        goodgrid.gameObject.name = lot.m_itemID.ToString();
        goodgrid.gameObject.SetActive(true);
        // Depths 27 to 35 place the fly copy above the static slot grid, which uses 11 to 13.
        goodgrid.transform.Find("Icon").GetComponent<UISprite>().depth = 28;

        goodgrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 27;

        //给道具设置绑定标志
        goodgrid.SetBind(lot.m_isBind < 1? false: true);
        goodgrid.sprBind.depth = 28;

        Transform bgSprite = goodgrid.transform.Find("BG");
        bgSprite.GetComponent<UISprite>().depth = 27;
        goodgrid.lbNum.depth = 35;
        Transform trans = goodgrid.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one ;
        goodgrid.gameObject.layer = parent.gameObject.layer;

        // Winning entries get the larger 95×95 frame sprite.
        if (lot != null && lot.m_isWin > 0)
        {
            goodgrid.sprBg.spriteName = "BaseFrame_Layer2_3";
            goodgrid.sprBg.width = 95;
            goodgrid.sprBg.height = 95;

        }
        m_MoveItemList.Add(goodgrid.gameObject);
    }

    List<float> m_MoveTimeList = new List<float>();
    /// <summary>
    /// m_MoveItemList and m_MoveFloorList run in parallel: entry k holds a fly item and its 0-based
    /// floor.
    /// </summary>
    List<GameObject> m_MoveItemList = new List<GameObject>();
    List<int> m_MoveFloorList = new List<int>();
    /// <summary>
    /// Runs one fly step. It hides the previous floor effect and enlarges the next item so it
    /// stands out before its turn. Then it shows this item's floor effect and tweens the item to
    /// the target while shrinking it to zero over m_speed seconds.
    /// </summary>
    void PlayForward(GameObject go, int index)
    {
        if (m_curShowEffect != null)
        {
            m_curShowEffect.SetActive(false);
        }

        // With three items, step 0 enlarges item 1 and step 2 enlarges nothing.
        if ((index + 1) < m_MoveItemList.Count)
        {
            m_MoveItemList[index + 1].transform.localScale = new Vector3(kItemStartScale, kItemStartScale, kItemStartScale);
        }

        int curFloor = m_MoveFloorList[index];
        // The label shows the floor 1-based, so a curFloor of 2 reads as 3.
        m_txtCurLayer.text = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_floors), (curFloor + 1));
        m_curShowEffect = m_effectList[curFloor];
        if (m_curShowEffect != null)
        {
            m_curShowEffect.SetActive(true);
        }

        // Moving in world space makes items from different slots converge on the same point.
        TweenPosition tp = TweenPosition.Begin(go, m_speed, m_targetPos.transform.position, true);
        // TweenPosition.Begin reuses an existing tween component, so stale finish callbacks are
        // cleared first.
        tp.onFinished.Clear();
        EventDelegate.Add(tp.onFinished, delegate()
        {
            moveFinish(this.gameObject, 5);
        });
        TweenScale.Begin(go, m_speed, new Vector3(0, 0, 0));
    }
    const float kItemStartScale = 1.4f;




    /// <summary>
    /// A draw result refreshes the notice list first and then animates.
    /// </summary>
    void OnNetMessage(GS2U_LotteryForTowerRandonAward msg)
    {
        UpdateLetteryInfo(msg.m_noticeList);
        ShowFlyRewardItemEffect(msg);
    }

    void ShowFlyRewardItemEffect(GS2U_LotteryForTowerRandonAward msg)
    {
        if (!m_isShowItemPanel)
        {
            // Each id is handled in order, so duplicate ids give several fly items. For example,
            // the ids {3, 3} make two items under slot index 2.
            for (int i = 0; i < msg.m_reward_cfg_id_list.Count; i++)
            {
                for(int j = 0; j < m_rewardList.Count && j < m_LotteryInfo.m_itemList.Count; j++)
                {
                    // A reward id of n selects reward slot n−1. AddLotteryfloors runs before
                    // CreateFlyItemGrood, so m_MoveFloorList and m_MoveItemList stay index-aligned
                    // for PlayForward. A floor whose reward makes no fly item is taken back, so
                    // they stay aligned.
                    if (j + 1 == msg.m_reward_cfg_id_list[i])
                    {
                        int floorCount = m_MoveFloorList.Count;
                        int itemCount = m_MoveItemList.Count;
                        AddLotteryfloors(msg.m_reward_cfg_id_list[i]);
                        CreateFlyItemGrood(m_rewardList[j], m_LotteryInfo.m_itemList[j]);
                        if (m_MoveItemList.Count == itemCount)
                        {
                            m_MoveFloorList.RemoveRange(floorCount, m_MoveFloorList.Count - floorCount);
                        }
                    }
                }
            }

            // The first item is enlarged here because PlayForward only enlarges the item after the
            // current one.
            if (m_MoveItemList.Count > 0 && m_MoveItemList[0] != null)
            {
                m_MoveItemList[0].transform.localScale = new Vector3(kItemStartScale, kItemStartScale, kItemStartScale);
            }

            // Locks the buttons for the result count times m_speed. For example, 10 draws at 0.4
            // gives 4 seconds from now. The lock uses the number of ids, not the number of fly
            // items made.
            m_waitTime = msg.m_reward_cfg_id_list.Count * m_speed;
            m_waitTime += Time.time;

            m_MoveIndex = 0;
            // The animation starts only if at least one item was made; Update then walks the lists
            // from index 0.
            m_isCanMove = m_MoveItemList.Count > 0;
        }
        else
        {
            // Skip branch: no fly items are made. All effects are hidden and only the pool of the
            // current cfg id is shown. Pool ids are 1-based, so the label uses the id directly.
            for (int i = 0; i < m_effectList.Count; i++)
            {
                m_effectList[i].SetActive(false);
            }

            for (int j = 0; j < m_LotteryInfo.m_itemList.Count; j++)
            {
                if (m_LotteryInfo.m_itemList[j].m_cfg_id == msg.m_current_cfg_id)
                {
                    GameObject item = m_effectList[(int)m_LotteryInfo.m_itemList[j].m_pool_id - 1];
                    if (item != null)
                    {
                        item.SetActive(true);
                        m_txtCurLayer.text = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_floors), m_LotteryInfo.m_itemList[j].m_pool_id);
                    }
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Destroys the object whose tween is finishing, read from UITweener.current during the
    /// callback. This removes the fly copy once it reaches the target.
    /// </summary>
    void moveFinish(GameObject label, int sc)
    {
        UnityEngine.GameObject.Destroy(UITweener.current.gameObject);
    }

    /// <summary>
    /// Appends the 0-based floor (pool id minus 1) of every item entry whose cfg id matches, one
    /// floor per matching entry.
    /// </summary>
    void AddLotteryfloors(short current_cfg_id)
    {
        for (int i = 0; i < m_LotteryInfo.m_itemList.Count; i++)
        {
            if (m_LotteryInfo.m_itemList[i].m_cfg_id == current_cfg_id)
            {
                m_MoveFloorList.Add((int)m_LotteryInfo.m_itemList[i].m_pool_id - 1);
            }
        }
    }

    /// <summary>
    /// Stores the info, refreshes the notices and rebuilds the panel. A null message is ignored.
    /// </summary>
    void OnNetMessage(GS2U_LotteryForTowerInfo msg)
    {
        if (msg != null)
        {
            m_LotteryInfo = msg;
            UpdateLetteryInfo(msg.m_noticeList);
            InitPanel(msg);
        }
    }

    /// <summary>
    /// Builds a day, hour, minute and second string, with each number wrapped in NGUI color tags
    /// and followed by a localized unit. Once _total reaches zero it returns the event-ended text
    /// instead.
    /// </summary>
    string getTime()
    {
        if (_total > 0)
        {
            string txt = "[ff0000]" + _day.ToString() + "[-]";
            txt += TextManager.GetText_S(TextDef.oneDay);

            txt += "[ff0000]" + _hour.ToString() + "[-]";
            txt += TextManager.GetText_S(TextDef.hour);

            txt += "[ff0000]" + _min.ToString() + "[-]";
            txt += TextManager.GetText_S(TextDef.minute);

            txt += "[ff0000]" + _sec.ToString() + "[-]";
            txt += TextManager.GetText_S(TextDef.second);
            return txt;
        }
        return TextManager.GetText_S(TextDef.recharge_activity__end);
    }


    bool m_isCanMove = false;
    int m_MoveIndex = 0;
    /// <summary>
    /// Advances the countdown and steps the fly animation.
    /// </summary>
    void Update()
    {
        m_timer += Time.deltaTime;
        // Ticks once per second while time remains. The text is built before the parts are
        // decremented, so it shows the value at the start of that second. For example, 1d 0h 0m 0s
        // becomes 0d 23h 59m 59s through the borrows below.
        if (_total > 0 && m_timer >= 1.0f)
        {
            _total--;
            m_timer = 0;
            m_txtResidualtime.text = getTime();
            if (--_sec < 0)
            {
                _sec = 59;
                if (--_min < 0)
                {
                    _min = 59;
                    if (--_hour < 0)
                    {
                        _hour = 23;
                        if (_day > 0)
                        {
                            _day--;
                        }
                    }
                }
            }
        }

        if(m_isCanMove )
        {
  
            // Starts one PlayForward every m_speed seconds. After the last item it resets the
            // state and clears both lists. The tweened objects themselves are destroyed by
            // moveFinish, not by Clear.
            if (m_MoveIndex < m_MoveItemList.Count )
            {
                if (Time.time > m_MoveWaitTime)
                {
                    m_MoveWaitTime = Time.time;
                    m_MoveWaitTime += m_speed;
                    PlayForward(m_MoveItemList[m_MoveIndex], m_MoveIndex);
                    m_MoveIndex++;
                    if (m_MoveIndex >= m_MoveItemList.Count)
                    {
                        m_MoveIndex = 0;
                        m_isCanMove = false;
                        m_MoveItemList.Clear();
                        m_MoveFloorList.Clear();

                    }
                }
            }
        }
    }







    /// <summary>
    /// Loads the background asynchronously. The callback looks the panel up again because it may
    /// have closed. If it is gone, the texture is unloaded; otherwise it is applied and tracked in
    /// m_dynaUsedTextures. Then the info request is sent.
    /// </summary>
    void Start()
    {
        base.Start();
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate(UnityEngine.Object retObject)
        {
            LotterydrawPanel panel = UIManager.Instance.FindUISceneByType<LotterydrawPanel>();
            Texture2D renderTexture = retObject as Texture2D;
            if (panel != null)
            {
                UITexture texture = panel.transform.FindChild("Offset/FrameBg").GetComponent<UITexture>();
                if (texture != null && renderTexture != null)
                {
                    texture.mainTexture = renderTexture;
                }
                m_dynaUsedTextures.Add(renderTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref renderTexture);
            }
        });

        U2GS_LotteryForTowerInfo msg = new U2GS_LotteryForTowerInfo();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// A null list leaves the existing rows. Destroy is deferred to the end of the frame, so
    /// childCount stays stable during the removal loop.
    /// </summary>
    private void UpdateLetteryInfo( List<lotteryForTowerNotice> m_noticeList)
    {
        if (m_noticeList != null)
        {
            int i;
            for (i = 0; i < m_lotteryListParent.transform.childCount; i++)
            {
                UnityEngine.GameObject.Destroy(m_lotteryListParent.transform.GetChild(i).gameObject);
            }
            int iter = 0;
            for (int curTab = 0; curTab < m_noticeList.Count; curTab++)
            {
                GameObject label = NGUITools.AddChild(m_lotteryListParent, m_rankCloneItem);
                if (label != null)
                {
                    label.SetActive(true);
                    label.transform.FindChild("0").GetComponent<UILabel>().text = m_noticeList[curTab].m_roleName;
                    Database.Item temItem = Database.Item.Get((int)m_noticeList[curTab].m_itemID);
                    // Rows whose item id is unknown keep the template's item name and count text.
                    if (temItem != null)
                    {

                        label.transform.FindChild("1").GetComponent<UILabel>().text = temItem.name;
                        label.transform.FindChild("num").GetComponent<UILabel>().text = "×" + m_noticeList[curTab].m_itemNumber;
                    }

                    // Rows stack downward from y=0; for example, the third row sits at y=-196.
                    label.transform.localPosition = new Vector3(3, -iter * spaceIng, 0);

                    iter++;
                }
            }
        }
    }


    /// <summary>
    /// Splits the end time in seconds into parts. For example, 90061 gives 1 day, 1 hour, 1 minute
    /// and 1 second. The current floor is the 1-based pool id of the entry matching the current cfg
    /// id.
    /// </summary>
    void InitPanel(GS2U_LotteryForTowerInfo msg)
    {
        _total = (int)msg.m_endTime;
        _day = _total / KSecPerDay;
        _hour = (_total % KSecPerDay) / KSecPerHour;
        _min = (_total % KSecPerDay - _hour * KSecPerHour) / 60;
        _sec = _total % 60;
        int floor = 0;
        for (int i = 0; i < msg.m_itemList.Count; i++)
        {
            if (msg.m_itemList[i].m_cfg_id == msg.m_current_cfg_id)
            {
                floor = (int)msg.m_itemList[i].m_pool_id;
                break;
            }
        }

        for (int i = 0; i < m_effectList.Count; i++)
        {
            m_effectList[i].SetActive(false);
        }

        m_curShowEffect = m_effectList[floor - 1];
        if (m_curShowEffect != null)
        {
            m_curShowEffect.SetActive(true);
        }

        m_txtCurLayer.text = string.Format(TextManager.GetText_S(TextDef.LotteryForTower_floors), floor);
        m_tenPrice.text = msg.m_tenTimeCost.ToString() + TextManager.GetText_S(TextDef.role_diamond);
        m_fityPrice.text = msg.m_fiftyTimeCost.ToString() + TextManager.GetText_S(TextDef.role_diamond);
        m_oncePrice.text = msg.m_oneTimeCost.ToString() + TextManager.GetText_S(TextDef.role_diamond);
        // Fills slots up to the shorter of the item list and the slot list.
        for (int t = 0; t < m_LotteryInfo.m_itemList.Count && t < m_rewardList.Count; t++)
        {
            UpdateItemGroodData(m_rewardList[t], m_LotteryInfo.m_itemList[t]);
        }
    }


    /// <summary>
    /// Instantiates the effect prefab under parent, resets its transform, and sets every UITexture
    /// in it, including inactive ones, to depth 13.
    /// </summary>
    void AddEffcet(Transform parent)
    {
        UnityEngine.Object shakeEff = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(KItemEffect_0);
        GameObject go;
        if (shakeEff != null)
        {
            go = (UnityEngine.Object.Instantiate(shakeEff)) as GameObject;
            go.name = "effect_0";
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            UITexture[] order = go.transform.GetComponentsInChildren<UITexture>(true);
            for (int i = 0; i < order.Length; ++i)
            {
                order[i].depth = 13;
            }
        }
    }

    /// <summary>
    /// Builds the static grid for a slot the same way as CreateFlyItemGrood. It uses lower depths
    /// and is not added to the move list, so it stays under the slot.
    /// </summary>
    void UpdateItemGroodData(Transform parent, lotteryForToweItem lot)
    {
        if (lot == null)
        {
            return ;
        }
        Database.Item temItem = null;
        GoodGrid goodgrid = null;

        bool isItem = (lot.m_itemID < 30000);

        if (isItem)
        {
            temItem = (Database.Item.Get((int)lot.m_itemID));
        }

        if (isItem && temItem != null)
        {
            goodgrid = GoodGrid.Create(temItem, (int)lot.m_itemNumber);
        }
        if (goodgrid == null)
        {
            return;
        }
        goodgrid.gameObject.name = lot.m_itemID.ToString();
        goodgrid.gameObject.SetActive(true);
        goodgrid.transform.Find("Icon").GetComponent<UISprite>().depth = 12;
      
        goodgrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 11;
       
        //给道具设置绑定标志
        goodgrid.SetBind(lot.m_isBind < 1? false: true);
        goodgrid.sprBind.depth = 13;
    
        Transform bgSprite = goodgrid.transform.Find("BG");
        bgSprite.GetComponent<UISprite>().depth = 11;

        Transform trans = goodgrid.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one ;
        goodgrid.gameObject.layer = parent.gameObject.layer;

        if (lot != null && lot.m_isWin > 0)
        {
            goodgrid.sprBg.spriteName = "BaseFrame_Layer2_3";
            goodgrid.sprBg.width = 95;
            goodgrid.sprBg.height = 95;

        }
    }



    /// <summary>
    /// Replaces any click handler on the Switch child with func; a null func just clears the
    /// handler.
    /// </summary>
    private void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
    {
        if (go != null)
        {
            GameObject child = go.transform.FindChild("Switch").gameObject;
            if (child != null)
            {
                UIEventListener.Get(child).onClick = null;
                if (func != null)
                {

                    UIEventListener.Get(child).onClick += func;
                }
            }
        }
    }
	/// <summary>
	/// Returns 1 when the toggle is on and 0 when it is off. It also returns 1 when the object, the
	/// child or the toggle is missing.
	/// </summary>
	private int GetCheckBoxState(GameObject go)
	{
		if (go != null)
		{
			GameObject child = go.transform.FindChild("Switch").gameObject;
			if (child != null)
			{
				UIToggle toggle = child.GetComponent<UIToggle>();
				if (toggle != null)
				{
					if(toggle.value == true)
					{
						return 1;
					}
					else if(toggle.value == false)
					{
						return 0;
					}
				}
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Clears the fly lists and disposes the message registration so no further results reach this
	/// panel. It then destroys the grids under every reward slot.
	/// </summary>
	protected override void OnPreDestroy()
	{
        m_MoveFloorList.Clear();
        m_MoveFloorList = null;
        m_MoveItemList.Clear();
        m_MoveItemList = null;
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        for (int i = 0; i < m_rewardList.Count; i++)
        {
            Transform grid = m_rewardList[i];

            for (int n = 0; n < grid.childCount; n++)
            {
                GameObject.Destroy(grid.transform.GetChild(n).gameObject);
            }
        }
	}
}
