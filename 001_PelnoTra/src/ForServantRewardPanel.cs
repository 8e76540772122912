/*
 * Runs a lottery draw panel that charges gold or diamonds, chosen by the flag passed to Open, for
 * single draws and ten draws, and counts down to the next free single draw. Awake caches widgets,
 * reads the free-draw limits, binds the network handlers and asks the server for the reset time.
 * Start then runs InitPanel, which reads the costs and loads the preview model. The reset-time
 * reply seeds a countdown that Update ticks once per second; at zero the single draw becomes free.
 * The button handlers check currency, confirm and send a request, and the result reply shows the
 * items either immediately or after the draw effects.
 */
using Network;
using Common;
using System;
using UnityEngine;
using Locale;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Xft;
using PelroTo;
using PelroTo.VFX;
using System.Collections;
using Item = Database.Item;

public class ForServantRewardPanel : UIScene
{
    private const string m_effect_0 = "VFX/ui/g_38";
    private const string m_effect_1 = "VFX/ui/g_39";

    /// <summary>
    /// Slot objects under the ten-draw list, filled in Awake in child-index order from "item_0"
    /// upward; ShowLetteryResult maps result entry i to slot i.
    /// </summary>
    private List<GameObject> m_rewardItemList = new List<GameObject>();

    private Network.NetMessageReg m_msgReg;
    private Transform m_Offset;
    private Transform m_itemOneList;
    private Transform m_itemTenList;
    private Transform m_playEffect;

    private Transform m_model_0 ;
    private Transform m_modelParent_0;
    /// <summary>
    /// Local position given to the loaded preview model under its parent in OnModelLoaded.
    /// </summary>
    private Vector3 m_modelPos = new Vector3(50f, -166.7f, 1000f);

    private GameObject m_SkipAnimation = null;

    private UILabel m_CountDown_0 = null;

    private UILabel m_needMoney_1 = null;
    private UILabel m_needMoney_0 = null;
    private UILabel m_tips = null;

    private UILabel m_title_labe = null;
    /// <summary>
    /// Seconds between countdown ticks in Update.
    /// </summary>
    private float m_waitTime = 1.0f;
    /// <summary>
    /// Button lock-out after a draw and the effect delay before results show: 1.0 by default, 0.5
    /// when skip-animation is on.
    /// </summary>
    private float m_waitCheckTime = 1.0f;

    private int m_moneyType = 0;
    private int m_neeOnceMoney = 0;
    private int m_neeTensMoney = 0;
    /// <summary>
    /// Time.time after which Update may tick the countdown again.
    /// </summary>
    private float m_initTime = 0.0f;

    /// <summary>
    /// Seconds left until the free single draw, taken from the reset-time reply and lowered by one
    /// per tick; zero stops Update from ticking.
    /// </summary>
    private ulong m_endTime_0 = 0;
    private ulong m_endTime_1 = 0;

    /// <summary>
    /// Countdown digits split from m_endTime_0 by GetCountDownTime and stepped by CountDown.
    /// </summary>
    private ulong m_hours_0 = 0;
    private ulong m_minutes_0 = 0;
    private ulong m_seconds_0 = 0;
    private ulong m_hours_1 = 0;
    private ulong m_minutes_1 = 0;
    private ulong m_seconds_1 = 0;

    /// <summary>
    /// Set when the countdown has run out and the daily free limit is not reached; it makes the
    /// single draw skip the confirmation and request a free draw.
    /// </summary>
    private bool m_isCanFreeLettery = false;
    //true,10连抽
    private bool m_isTenLettery = false;
    //true钻石化为
    private bool m_isDiamontLettery = false;
    //跳过动画
    private bool m_isSkipAnimation = false;

    private int m_needMoney = 0;
    private int m_needTensMoney = 0;

    /// <summary>
    /// Daily free-draw limits read from GlobalSetup in Awake; they stay 0 when the row is missing,
    /// so any free count counts as over the limit.
    /// </summary>
    private int m_divine_freegoldlimit = 0;
    private int m_divine_freediamondlimit = 0;

    private GameObject m_diamond_1 ;
    private GameObject m_diamond_10 ;
    private GameObject m_gold_1;
    private GameObject m_gold_10;

    /// <summary>
    /// Last result reply, read later by ShowLetteryResult, possibly after the effect coroutine's
    /// delay.
    /// </summary>
    private GS2U_LotteryResult m_GS2U_LotteryResult = null;

    private BindVFXContainer m_vfxCont;
    private float m_initCheckBtnTime = 0f;
    /// <summary>
    /// Id of the effect started last in OnPlayEffect; ShowLetteryResult removes it by this id.
    /// </summary>
    private uint vfxId = 0;

    private string m_path_0 = "Prefab/card/sc_object_75";
    private string m_path_1 = "Prefab/card/sc_object_76";

    private int m_itemListlen = 10;

    /// <summary>
    /// Reuses an existing panel if one is found, otherwise opens a new one, and always records
    /// whether this is the diamond draw.
    /// </summary>
    public static ForServantRewardPanel Open(bool letteryTpye)
    {
        ForServantRewardPanel ret = Singleton<UIManager>.Instance.FindUISceneByType<ForServantRewardPanel>();
        if (ret == null)
        {
            ret = Singleton<UIManager>.Instance.OpenScene<ForServantRewardPanel>("UI/Panel/ForServantsPanel/ForServantRewardPanel", true, true, true);
        }
        else
        {
            // When an existing component is only reactivated, Unity does not call Start again, so
            // InitPanel does not rerun for it.
            ret.gameObject.SetActive(true);
        }
        // Set after OpenScene returns; InitPanel reads it from Start, which Unity runs later than
        // creation.
        ret.m_isDiamontLettery = letteryTpye;
        return ret;
    }


    /// <summary>
    /// Replaces the model held in mode: the old one is detached and unloaded first, and mode is
    /// only reassigned if the new asset exists and loads.
    /// </summary>
    private void UpdateModel(ref Transform mode, Transform parent, string modelPath)
    {
        if (mode != null)
        {
            mode.parent = null;
            GameAssetsLoader.Unload(ref mode);
        }
        
        if (ResourcesUtils.ExistAsset(modelPath))
        {
            ResHolder result = GameAssetsLoader.LoadModelFromFile(modelPath);
            if (result)
            {
                mode = result;
                OnModelLoaded(result, parent);
            }
        }
   
    }

    /// <summary>
    /// Points every Xffect in the model at the 3D UI camera so its effects render with that camera,
    /// then parents it, moves it to the UI role layer recursively and sets scale 0.4 and
    /// m_modelPos.
    /// </summary>
    private void OnModelLoaded(Transform trans, Transform parent)
    {
  
        if (null != trans)
        {
            UnityEngine.Camera modelCamera = Singleton<UIManager>.Instance.Camera3D;
            XffectComponent[] fxs = trans.GetComponentsInChildren<XffectComponent>();
            for (int i = 0; i < fxs.Length; i++)
            {
                if (fxs[i] != null)
                {
                    fxs[i].MyCamera = modelCamera;
                }
            }
            trans.parent = parent;
            trans.SetLayer(PelroTo.LayerUtils.UIRole, true);

            trans.localScale =new Vector3(.4f, .4f, .4f);
            trans.localPosition = m_modelPos;


        }
      
    }

    private void Awake()
    {
        m_Offset = transform.Find("Offset");
        // The countdown label starts empty until the reset-time reply fills it.
        m_CountDown_0 = m_Offset.Find("Btns/CountDown_0").GetComponent<UILabel>();
        m_CountDown_0.text = string.Empty;
        m_needMoney_0 = m_Offset.Find("Btns/needMoney_0").GetComponent<UILabel>();
        m_needMoney_1 = m_Offset.Find("Btns/needMoney_1").GetComponent<UILabel>();


        m_needMoney_1.text = "98";


        m_title_labe = m_Offset.Find("title_labe").GetComponent<UILabel>();

        m_playEffect = m_Offset.Find("Progressive/playEffect");
        m_itemOneList = m_Offset.Find("Progressive/itemOneList");
        m_itemTenList = m_Offset.Find("Progressive/itemTenList");

        m_diamond_1 = m_Offset.Find("MoneyType/diamond_1").gameObject;
        m_diamond_10 = m_Offset.Find("MoneyType/diamond_10").gameObject;
        m_gold_1 = m_Offset.Find("MoneyType/gold_1").gameObject;
        m_gold_10 = m_Offset.Find("MoneyType/gold_10").gameObject;

        m_tips =  m_Offset.Find("Btns/tips").GetComponent<UILabel>();
        // Slots are looked up by name, so the ten-draw list needs children named item_0 through
        // item_(childCount-1).
        for (int i = 0; i < m_itemTenList.childCount; i++)
        {
            m_rewardItemList.Add(m_itemTenList.Find("item_"+i).gameObject);
        }


        m_SkipAnimation =  m_Offset.Find("SkipAnimation").gameObject;

        m_modelParent_0 = m_Offset.FindChild("Progressive/Preview_0/Model");

        UIEventListener.Get(m_Offset.Find("Btns/onceLetteryBtn/Bg").gameObject).onClick = btnOnceLetteryHandler;
        UIEventListener.Get(m_Offset.Find("Btns/tenLetteryBtn/Bg").gameObject).onClick = btnTensLetteryHandler;
        // Looked up from the root transform instead of m_Offset, so it resolves to the same Offset
        // child.
        UIEventListener.Get(transform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;

        GameObject togle = m_SkipAnimation.transform.FindChild("Switch").gameObject;

        Database.GlobalSetup gs = Database.GlobalSetup.Get("divine_freegoldlimit");
        if (gs != null)
        {
            m_divine_freegoldlimit = gs.setpara.Get<int>(0);
        }

        gs = Database.GlobalSetup.Get("divine_freediamondlimit");
        if (gs != null)
        {
            m_divine_freediamondlimit = gs.setpara.Get<int>(0);
        }

        if (togle != null)
        {
            UIToggle ut = togle.GetComponent<UIToggle>();
            // The skip switch starts off, matching m_isSkipAnimation and m_waitCheckTime defaults.
            ut.value = false;
        }

        if (m_SkipAnimation != null)
        {
            AccessCheckBoxClickFunc(m_SkipAnimation, (GameObject _go) =>
            {
                // Reads the switch after the click: on gives skip mode and a 0.5 second wait, off
                // gives 1.0.
                m_isSkipAnimation = GetCheckBoxState(m_SkipAnimation) == 1 ? true : false;
                m_waitCheckTime = !m_isSkipAnimation ? 1.0f : 0.5f;
            });
        }

        // Handlers must be bound before the reset-time request goes out so the reply is not
        // missed.
        InitMeassage();
    }

    private void btnCloseHandler(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }


    private void btnOnceLetteryHandler(GameObject go)
    {
     
        // Ignores clicks until the lock-out time set by a previous draw has passed.
        if (Time.time < m_initCheckBtnTime)
        {
            return;
        }
        if (!m_isCanFreeLettery) //不是免费的情况下
        {
            // Money type 1 is checked against the Gold attribute and type 3 against Diamond; any
            // other type skips the check.
            if (m_moneyType == 1) //铜钱
            {
                int m_Gold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
                if (m_Gold < m_needMoney)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ForServant_CoinNotEnough), null, null);
                    return;
                }
            }
            else if (m_moneyType == 3) //钻石
            {
                int m_diamond = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                if (m_diamond < m_needMoney)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ForServants_DiamondNotEnough), null, null);
                    return;
                }
            }
            //提示是否花钱抽签
            ButtonInformation surebtInfo = new ButtonInformation();
            surebtInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // The lock-out and clearing of old result items only happen once the player confirms,
            // so cancelling leaves the buttons usable.
            surebtInfo.buttonFunc = delegate()
            { 
                RemoveChild();
                m_initCheckBtnTime = m_waitCheckTime + Time.time;
                m_isTenLettery = false;
                SendOnceLettery();
            };

            ButtonInformation cancelbtInfo = new ButtonInformation();
            cancelbtInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cancelbtInfo.buttonFunc = null;

            string targetString = string.Empty;
            if (m_moneyType == 1)
            {
                targetString = TextManager.GetText_S(TextDef.MainUITex67);
            }
            else if (m_moneyType == 3)
            {
                targetString = TextManager.GetText_S(TextDef.MainUITex68);
            }

            // Builds the amount text, e.g. cost 200 with the coin word gives "200" followed by
            // that word, then inserts it into the confirmation template.
            string messagetext = "{0}{1}";
            messagetext = string.Format(messagetext, m_needMoney, targetString);
            targetString = string.Format(TextManager.GetText_S(TextDef.LotteryText_3), messagetext);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, targetString, surebtInfo, cancelbtInfo);
        }
        else
        {
            // Free draw: no currency check or confirmation, clear the old items, lock the buttons
            // and send the request straight away.
            RemoveChild();
            m_initCheckBtnTime = m_waitCheckTime + Time.time;
            //请求一次抽签
            m_isTenLettery = false;
            SendOnceLettery();
        }
    }

    private void btnTensLetteryHandler(GameObject go)
    {
        if (Time.time < m_initCheckBtnTime)
        {
            return;
        }
        // Unlike the single draw, the lock-out starts before the currency check, so an
        // insufficient-funds click also blocks the buttons for m_waitCheckTime.
        m_initCheckBtnTime = m_waitCheckTime + Time.time;
        if (m_moneyType == 1)//铜钱
        {
            int m_Gold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            if (m_Gold < m_needTensMoney)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ForServant_CoinNotEnough), null, null);
                return;
            }
        }
        else if (m_moneyType == 3) //钻石
        {
            int m_diamond = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            if (m_diamond < m_needTensMoney)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ForServants_DiamondNotEnough), null, null);
                return;
            }
        }
        //提示是否花钱抽签
        ButtonInformation surebtInfo = new ButtonInformation();
        surebtInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // Ten draws are never free; the flag set here makes ShowLetteryResult use the ten-slot
        // list.
        surebtInfo.buttonFunc = delegate() 
        {
            m_isTenLettery = true;
            RemoveChild();
            SendTenLettery();
        };

        ButtonInformation cancelbtInfo = new ButtonInformation();
        cancelbtInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        cancelbtInfo.buttonFunc = null;

        string targetString = string.Empty;
        if (m_moneyType == 1)
        {
            targetString = TextManager.GetText_S(TextDef.MainUITex67);
        }
        else if (m_moneyType == 3)
        {
            targetString = TextManager.GetText_S(TextDef.MainUITex68);
        }
        string messagetext = "{0}{1}";
        messagetext = string.Format(messagetext, m_needTensMoney, targetString);
        targetString = string.Format(TextManager.GetText_S(TextDef.LotteryText_4), messagetext);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, targetString, surebtInfo, cancelbtInfo);
    }

    private void InitMeassage()
    {

        // The registration is kept so OnPreDestroy can dispose it; both reply types go to the
        // overloaded OnNetMessage.
        m_msgReg = new NetMessageReg(
                    NetMessageReg.Bind<GS2U_LotteryResetTime>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_LotteryResult>(OnNetMessage)
                );

        U2GS_RequestLotteryResetTime ReauestResetTime = new U2GS_RequestLotteryResetTime();
        Networker.Instance.SendMessage(ReauestResetTime);

      

    }
    private void Start()
    {
        base.Start();
        InitPanel();
    }

    private void Update()
    {
        // Ticks once per m_waitTime while time remains; m_endTime_0 is zeroed once the free limit
        // is reached, which stops it.
        if (m_endTime_0 > 0 && m_initTime < Time.time)
        {
            CountDown(ref m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0, m_CountDown_0);
            // Schedules the next tick from now, so a late frame delays later ticks without making
            // them double up.
            m_initTime = Time.time + m_waitTime;
        }
    }

    private void InitPanel()
    {
        // Closed again by ForceCloseCamera in OnPreDestroy.
        Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

     

        TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG", retObject =>
        {
            // The callback may run after the panel is gone, so it looks the panel up again; when
            // none is found the texture is unloaded instead of kept.
            var instance = Singleton<UIManager>.Instance.FindUISceneByType<ForServantRewardPanel>();
            Texture2D tex = retObject as Texture2D;
            if (instance != null)
            {
                UITexture uitexture = instance.m_Offset.FindChild("Progressive/FrameBg").GetComponent<UITexture>();
                if (uitexture != null && tex != null)
                {
                    uitexture.mainTexture = tex;
                }
                // Textures kept here are recorded in m_dynaUsedTextures.
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });

        Database.GlobalSetup gs = Database.GlobalSetup.Get("divine_cost");
        if (gs != null)
        {
            bool isLimit = false;
            //如果是钻石答案卡
            if (m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber >= m_divine_freediamondlimit)
            {
                isLimit = true;
                m_endTime_0 = 0;
            }//如果是金币抢答卡
            else if (!m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_GoldFreeNumber >= m_divine_freegoldlimit)
            {
                isLimit = true;
                m_endTime_0 = 0;
            }

            //提示
            m_tips.text = !m_isDiamontLettery ?
                TextManager.GetText_S(TextDef.ForServants_tipsGold) :
                TextManager.GetText_S(TextDef.ForServants_tipsDiaond);

            m_title_labe.text = !m_isDiamontLettery ? TextManager.GetText_S(TextDef.ForServants_panelGold) : TextManager.GetText_S(TextDef.ForServants_panelDiaond);

            // Row 0 of divine_cost is the gold draw and row 1 the diamond draw; within a row,
            // entry 0 is the money type, 1 the single cost and 2 the ten cost.
            int index = !m_isDiamontLettery ? 0 : 1;

            Common.DataTable dt = gs.setpara.GetValue(index).ToTable();
            m_moneyType = dt.GetValue(0).ToInteger();
            m_needMoney = dt.GetValue(1).ToInteger();
            m_needTensMoney = dt.GetValue(2).ToInteger();

            if (isLimit)
            {
                m_needMoney_1.text = m_needMoney.ToString();
            }
            else
            {
                // Until the reset-time reply arrives m_endTime_0 is still zero here, so the label
                // shows the free text; GetCountDownTime rewrites it when the reply comes.
                m_needMoney_1.text = m_endTime_0 <= 0 ? TextManager.GetText_S(TextDef.COMMON_FREE) : dt.GetValue(1).ToString();
            }
            m_needMoney_0.text = m_needTensMoney.ToString();

          
            //需要金钱类型
            if (m_moneyType == 1)//铜钱
            {
                m_gold_10.SetActive(true);
                m_gold_1.SetActive(true);
                m_diamond_10.SetActive(false);
                m_diamond_1.SetActive(false);
            }
            else if (m_moneyType == 3)//钻石
            {
                m_gold_10.SetActive(false);
                m_gold_1.SetActive(false);
                m_diamond_10.SetActive(true);
                m_diamond_1.SetActive(true);
            }

        }

        // Gold draws preview m_path_0 and diamond draws m_path_1.
        string m_path = !m_isDiamontLettery ? m_path_0 : m_path_1; ;
        this.UpdateModel(ref m_model_0, m_modelParent_0,m_path);
    }

    private void LoadTexture(string path, UITexture go)
    {
        // Same lifetime rule as the background texture: used only if the panel still exists and
        // the load succeeded, else unloaded; on success the widget and its parent are shown.
        TextureLoader.AsyncLoadTexture(path, retObject =>
        {
            var instance = Singleton<UIManager>.Instance.FindUISceneByType<ForServantRewardPanel>();
            Texture2D tex = retObject as Texture2D;
            if (instance != null && tex != null)
            {
                if (go != null)
                {
                    go.mainTexture = tex;
                    go.gameObject.SetActive(true);
                    go.transform.parent.gameObject.SetActive(true);
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }

    private void OnNetMessage(GS2U_LotteryResetTime msg)
    {
        // Takes the gold or diamond reset time as seconds remaining, e.g. 3725 splits into 1 hour,
        // 2 minutes and 5 seconds.
        m_endTime_0 = !m_isDiamontLettery ? msg.m_goldFreeRstTime : msg.m_diamondFreeRstTime;
        GetCountDownTime(m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0);
    }


    private void OnNetMessage(GS2U_LotteryResult msg)
    {
        if (msg != null)
        {
            m_GS2U_LotteryResult = msg;
            // The preview model is hidden for good once a result arrives; nothing here shows it
            // again.
            m_modelParent_0.gameObject.SetActive(false);
            // Skip mode shows items immediately; otherwise effects play and ShowLetteryResult runs
            // after m_waitCheckTime.
            if (!m_isSkipAnimation)
            {
                OnPlayEffect();
            }
            else
            {
                ShowLetteryResult();
            }
        }
    }

    //更新物品信息
    private void UpdateItemGroodData(Transform itemTran, LotteryItem lotteryItem, bool isReward = false)
    {
        if (lotteryItem == null)
        {
            return;
        }
        // Object.Destroy is deferred to the end of the frame, so childCount does not shrink during
        // this loop.
        for (int j = 0; j < itemTran.childCount; j++)
        {
            UnityEngine.Object.Destroy(itemTran.GetChild(j).gameObject);
        }
        Item itemInfo = null;
        GoodGrid goodInfo = null;
        // Only ids below 30000 that have an Item row get a grid; any other id leaves the slot
        // empty.
        bool checkIsItem = lotteryItem.m_itemId < 30000;
        if (checkIsItem)
        {
            itemInfo = Item.Get((int)lotteryItem.m_itemId);
        }
        if (checkIsItem && itemInfo != null)
        {
            goodInfo = GoodGrid.Create(itemInfo, (int)lotteryItem.m_itemNumber);
        }
        if (goodInfo == null)
        {
            return;
        }
        goodInfo.gameObject.name = lotteryItem.m_itemId.ToString();
        goodInfo.gameObject.SetActive(true);
        // The icon at depth 12 sits above the quality and background sprites at 11 and below a
        // flash effect at 13.
        goodInfo.transform.Find("Icon").GetComponent<UISprite>().depth = 12;
        goodInfo.transform.Find("QualityBG").GetComponent<UISprite>().depth = 11;
        goodInfo.transform.Find("Bind").gameObject.SetActive(lotteryItem.m_isBind >= 1 ? true : false);
        Transform objBG = goodInfo.transform.Find("BG");
        objBG.GetComponent<UISprite>().depth = 11;
        Transform assetsTran = goodInfo.transform;
        assetsTran.parent = itemTran;
        assetsTran.localPosition = Vector3.zero;
        assetsTran.localRotation = Quaternion.identity;
        assetsTran.localScale = Vector3.one;
        goodInfo.gameObject.layer = itemTran.gameObject.layer;
        // The divine row, keyed by pond and entry id, decides visibility and the flash effect;
        // without a row the grid stays visible and unflashed.
        divine divineInfo = divine.GetEx((int)lotteryItem.m_pondID, (int)lotteryItem.m_onlyID);

        // For non-reward display of an entry with a role id, a copy of the Num label is placed at
        // x 32 with the unlock tip, and the icon is greyed.
        if (lotteryItem.m_roleID > 0 && !isReward)
        {
            GameObject obj = Instantiate(goodInfo.transform.Find("Num").gameObject) as GameObject;
            obj.name = lotteryItem.m_roleName;
            obj.transform.parent = goodInfo.transform;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(32f, 0f, 0f);
            obj.transform.localScale = Vector3.one;
            UILabel roleNameLablel = obj.transform.GetComponent<UILabel>();

            if (roleNameLablel != null)
            {
                roleNameLablel.text = TextManager.GetText_S(TextDef.ForServant_UnLockTips);
            }
            goodInfo.transform.Find("Icon").GetComponent<UISprite>().color = Color.gray;
        }

        if (divineInfo != null)
        {
            if (isReward)
            {
                goodInfo.gameObject.SetActive(isReward);
            }
            else
            {
                // Outside reward display, a grid is only shown when its entry is flagged for
                // broadcast.
                bool checkIsWorldNews = divineInfo.Need_brodcast > 0 ? true : false;
                goodInfo.gameObject.SetActive(checkIsWorldNews);
            }
        

            if (divineInfo.Is_flash > 0)
            {
                // Loaded synchronously on each flagged item, then its textures are raised to depth
                // 13 so the effect draws over the icon.
                UnityEngine.Object m_lightEffectPrefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect", null);
                if (m_lightEffectPrefab != null)
                {
                    GameObject effectObj = Instantiate(m_lightEffectPrefab) as GameObject;
                    effectObj.name = "effect";
                    effectObj.transform.parent = goodInfo.transform;
                    effectObj.transform.localPosition = Vector3.zero;
                    effectObj.transform.localScale = Vector3.one;
                    effectObj.transform.localRotation = Quaternion.identity;
                    UITexture[] itemBgTextures = effectObj.transform.GetComponentsInChildren<UITexture>(true);
                    foreach (UITexture it in itemBgTextures)
                    {
                        it.depth = 13;
                    }
                }
            }
        }
    }




    //获取倒计时
    private void GetCountDownTime(ulong time, ref ulong hours, ref ulong minutes, ref ulong seconds)
    {
        // Splits seconds into parts: 7384 gives 7384/3600 = 2 hours, 7384%3600 = 184, 184/60 = 3
        // minutes and 184%60 = 4 seconds.
        hours = time / 3600;//hours
        minutes = time % 3600 / 60;//分
        seconds = time % 3600 % 60;//秒

        bool limitFreeNumber = false;
        //如果是钻石答案卡
        if (m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber >= m_divine_freediamondlimit)
        {
            limitFreeNumber = true;
            m_endTime_0 = 0;

        }//如果是金币抢答卡
        else if (!m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_GoldFreeNumber >= m_divine_freegoldlimit)
        {
            limitFreeNumber = true;
            m_endTime_0 = 0;
        }

        // A zero time counts as free only while under the limit; with the limit reached, the cost
        // is shown even at zero.
        if (time <= 0 && !limitFreeNumber)
        {
            m_isCanFreeLettery = true;
            m_CountDown_0.text = TextManager.GetText_S(TextDef.COMMON_FREE);
            m_needMoney_1.text = TextManager.GetText_S(TextDef.COMMON_FREE);
        }
        else
        {
            m_isCanFreeLettery = false;
            m_CountDown_0.text = string.Empty;
            m_needMoney_1.text = m_needMoney.ToString();
        }
    }

    //倒计时
    private void CountDown(ref ulong time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown)
    {
        // time must be above zero here; Update only calls this while m_endTime_0 > 0.
        time = time - 1;

        // Borrows down the units: from 1:00:00, seconds and minutes are 0, so hours drops to 0 and
        // the display becomes 00:59:59.
        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                {
                    // At 0:00:00 the digits stop without updating the label, although time was
                    // still lowered above.
                    return;
                }
                hours = hours - 1;
                minutes = 59;
                seconds = 59;

            }
            else
            {
                minutes = minutes - 1;
                seconds = 59;
            }
        }
        else
        {
            seconds = seconds - 1;
        }
        // Pads each part to two digits, e.g. 5 becomes "05".
        string h = (hours >= 10) ? hours.ToString() : "0" + hours;
        string m = (minutes >= 10) ? minutes.ToString() : "0" + minutes;
        string s = (seconds >= 10) ? seconds.ToString() : "0" + seconds;

        string startText = "{0}:{1}:{2}{3}";
        textCountdown.text = string.Format(startText, h, m, s, TextManager.GetText_S(TextDef.COMMON_FREE));

        // Once the total reaches zero, the free state replaces the clock text and the single-draw
        // cost label.
        if (time <= 0)
        {
            m_isCanFreeLettery = true;
            textCountdown.text = TextManager.GetText_S(TextDef.COMMON_FREE);
            m_needMoney_1.text = TextManager.GetText_S(TextDef.COMMON_FREE);
            return;

        }
    }


    private void OnPlayEffect()
    {
       if (m_vfxCont == null)
        {
            m_vfxCont = new BindVFXContainer();
        }
        // Binds the container to the effect anchor before playing, so both effects attach there.
        m_vfxCont.Bind(m_playEffect);
        //底部
        m_vfxCont.Play("ui/g_39", true, null, null, LayerUtils.UITop, 1f, 1f, null, true);

        // Only this second effect's id is kept; ShowLetteryResult removes just this one, and the
        // other stays until OnPreDestroy calls StopAll.
        vfxId = m_vfxCont.Play("ui/g_38", true, null, null, LayerUtils.UITop, 1f, 1f, null, true);

        // The delay matches the button lock-out, so results appear as the buttons unlock.
        StartCoroutine(SendMeassage(m_waitCheckTime));
    }

    private void ShowLetteryResult()
    {
        Singleton<VFXManager>.Instance.Remove(vfxId);
        // Shows only the list for the draw size recorded when the request was sent.
        m_itemOneList.gameObject.SetActive(!m_isTenLettery);
        m_itemTenList.gameObject.SetActive(m_isTenLettery);
        if (m_isTenLettery)
        {
            for (int i = 0; i < m_GS2U_LotteryResult.m_item.Count; i++)
            {
                // Entries beyond the slot count are skipped; slots beyond the entry count keep
                // whatever they hold.
                if (i < m_rewardItemList.Count)
                {
                    UpdateItemGroodData(m_rewardItemList[i].transform, m_GS2U_LotteryResult.m_item[i], true);
                }
            }
        }
        else
        {
            // A single draw reads entry 0, so the reply must carry at least one item.
            UpdateItemGroodData(m_itemOneList.Find("item_0"), m_GS2U_LotteryResult.m_item[0], true);
        }
    }

    /// <summary>
    /// 子节点移除
    /// </summary>
    private void RemoveChild()
    {
        // Clears both lists before a new request so stale items do not show while the next result
        // is pending.
        for (int i = 0; i < m_rewardItemList.Count; i++)
        {
            for (int j = 0; j < m_rewardItemList[i].transform.childCount; j++)
            {
                UnityEngine.Object.Destroy(m_rewardItemList[i].transform.GetChild(j).gameObject);
            }
        }
        Transform itemTran = m_itemOneList.Find("item_0");
        for (int j = 0; j < itemTran.childCount; j++)
        {
            UnityEngine.Object.Destroy(itemTran.GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// Waits the given seconds, then shows the stored result from m_GS2U_LotteryResult.
    /// </summary>
    IEnumerator SendMeassage(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        ShowLetteryResult();
    }
    private void SendOnceLettery()
    {
        U2GS_RequestLottery request = new U2GS_RequestLottery();
        //是否免费
        if (m_isCanFreeLettery && !m_isDiamontLettery)
        {
            request.m_isFree = true;
        }
        else if (m_isDiamontLettery && m_isCanFreeLettery)
        {
            request.m_isFree = true;
        }
        else
        {
            request.m_isFree = false;
        }
        // The currency follows the panel kind, not m_moneyType from the config.
        request.m_isGold = !m_isDiamontLettery;
        request.m_number = 1;
        Networker.Instance.SendMessage(request);

    }
    private void SendTenLettery()
    {
        U2GS_RequestLottery request = new U2GS_RequestLottery();
        request.m_isFree = false;
        request.m_isGold = !m_isDiamontLettery;
        request.m_number = 10;
        Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// Returns 1 when the switch is on, 0 when off, and 1 when the object or its toggle is missing.
    /// </summary>
    private int GetCheckBoxState(GameObject go)
    {
        if (go != null)
        {
            GameObject targetGo = go.transform.FindChild("Switch").gameObject;
            if (targetGo != null)
            {
                UIToggle udc = targetGo.GetComponent<UIToggle>();
                if (udc != null)
                {
                    if (udc.value)
                    {
                        return 1;
                    }
                    else if (!udc.value)
                    {
                        return 0;
                    }
                }
            }
        }
        return 1;
    }

	/// <summary>
	/// Releases what the panel holds: network bindings, effects, the 3D camera opened in InitPanel
	/// and the preview model, then sends the open-lottery-form message.
	/// </summary>
	protected override void OnPreDestroy() {
		
		if (m_msgReg != null) {
			m_msgReg.Dispose ();
			m_msgReg = null;
		}
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
        if (Singleton<UIManager>.Instance != null)
        {
            Singleton<UIManager>.Instance.ForceCloseCamera(Common.CameraType.ThreeD);
        }
        if (m_model_0 != null)
        {
            m_model_0.parent = null;
            GameAssetsLoader.Unload(ref m_model_0);
        }
        U2GS_OpenLotteryForm request = new U2GS_OpenLotteryForm();
        Networker.Instance.SendMessage(request);
	}

    /// <summary>
    /// Replaces the switch's click handler rather than adding to it, so calling this again does not
    /// stack handlers.
    /// </summary>
    private void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
    {
        if (go != null)
        {
            GameObject m_Trigger = go.transform.FindChild("Switch").gameObject;
            if (m_Trigger != null)
            {
                UIEventListener cb = UIEventListener.Get(m_Trigger);
                cb.onClick = null;
                if (func != null)
                {
                    cb.onClick += func;
                }
            }
        }
    }


}
