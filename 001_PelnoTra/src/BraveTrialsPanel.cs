/*
 * Runs the warrior-trial panel: it opens or reuses a single scene, asks the server for the trial
 * state, and shows the current checkpoint, record, coins, boss and first-kill reward. Awake caches
 * the controls, registers handlers for the init and sweep replies, sends the init request and
 * opens the 3D camera. The init reply is stored and drawn; a sweep reply copies its record,
 * checkpoint and coins into that stored reply, so a sweep expects the init reply to have arrived
 * first. The buttons open the reward preview, the rankings or a sweep confirmation, or start the
 * trial. Closing clears the state and the boss model, and OnPreDestroy undoes the message
 * registration and the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Game;
using Database;
using Locale;

public class BraveTrialsPanel : UIScene
{
    public static int WarriorTrialId = 394;
    public static int WarriorTrialMapId = 5500;

    private UILabel m_Checkpoint;
    private GameObject m_FirstKillReward;
    private MonsterSkinUI m_monsterSkinUI;
    private Transform m_model;
    private UILabel m_highestCheckpoint;
    private UILabel m_IronCoinsNum;
    private UILabel m_curCheckPoint;
    private string m_curCheckPointFormat;
    private UILabel m_Attack;
    private GameObject m_TxtHaveReceived;
    private GameObject m_btnSweepCheckpoint;
    private GameObject m_btnCheckPoint;
    private GameObject m_btnTheCharts;
    private GameObject m_btnRandReward;
    private int m_BossId = 0;
    private GS2U_SweepWarriorTrialSuccess m_SweepMsg = null;
    private GS2U_InitWarriorTrialAck m_WarriorMsg = null;
    private Warriortrial m_warriortrial = null;
    private GameObject m_ButtonClose;
    private UILabel m_BOSSname;
    private NetMessageReg m_msgReg;
    private int m_WarriortrialCount = 0;

    #region Open

    public static BraveTrialsPanel Open()
    {
        // Reuses an existing instance by making it active again, so only one panel of this type is
        // opened through this method.
        BraveTrialsPanel ui = Singleton<UIManager>.Instance.FindUISceneByType<BraveTrialsPanel>();
        if (ui == null)
        {
            ui = Singleton<UIManager>.Instance.OpenScene<BraveTrialsPanel>("UI/Panel/BraveTrialsPanel/BraveTrialsPanel", false, true, true);
        }
        else
        {
            ui.gameObject.SetActive(true);
        }
        return ui;
    }

    #endregion

    #region OnControlsInit

    private void Awake()
    {
        Transform rt = transform.Find("Anchor/Offset/InfoPanel");

        m_model = rt.Find("MAPInfoBasePanel/Info/Preview/Role");

        m_Checkpoint = rt.Find("MAPInfoBasePanel/Info/Checkpoint").GetComponent<UILabel>();

        m_FirstKillReward = rt.Find("MAPInfoBasePanel/Info/Reward").gameObject;

        m_TxtHaveReceived = rt.Find("MAPInfoBasePanel/Info/TxtHaveReceived").gameObject;

        m_TxtHaveReceived.SetActive(false);

        m_Attack = rt.Find("MAPInfoBasePanel/Text/bt").GetComponent<UILabel>();

        rt = transform.Find("Anchor/Offset/ListPanel");

        m_highestCheckpoint = rt.Find("Atrribute/List/0/Value").GetComponent<UILabel>();

        m_IronCoinsNum = rt.Find("Atrribute/List/1/Value").GetComponent<UILabel>();

        m_curCheckPoint = rt.Find("Atrribute/List/2/Value").GetComponent<UILabel>();

        // The label's text as set in the prefab is kept as a format string; UpdateWarriortrialData
        // puts the current checkpoint number into its {0} slot.
        m_curCheckPointFormat = m_curCheckPoint.text;

        m_btnTheCharts = rt.Find("btnTheCharts").gameObject;

        m_btnRandReward = rt.Find("btnRandReward").gameObject;

        UIEventListener.Get(m_btnTheCharts).onClick = btnTheChartsHandler;

        UIEventListener.Get(m_btnRandReward).onClick = btnRandRewardHandler;

        rt = transform.Find("Anchor/Offset/ListPanel1");

        m_btnSweepCheckpoint = rt.Find("Atrribute/btnSweepCheckPoint").gameObject;

        m_btnCheckPoint = rt.Find("Atrribute/btnCheckPoint").gameObject;

        rt = transform.Find("Anchor/Offset/InfoPanel/MAPInfoBasePanel");

        m_BOSSname = rt.Find("BOSSname").GetComponent<UILabel>();

        UIEventListener.Get(m_btnSweepCheckpoint).onClick = btnSweepCheckPointHandler;
        UIEventListener.Get(m_btnCheckPoint).onClick = btnCheckPointHandler;
        UIEventListener.Get(rt.Find("Info/Preview/Drag").gameObject).onDrag = OnDrag;

        m_ButtonClose = transform.Find("Anchor/Offset/ButtonClose").gameObject;
        UIEventListener.Get(m_ButtonClose).onClick = ClosePanel;

        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_SweepWarriorTrialSuccess>(OnNetMessage),
            NetMessageReg.Bind<GS2U_InitWarriorTrialAck>(OnNetMessage)
            );

        WarriorTrialInit();

        // Paired with CloseCamera in OnPreDestroy, so the 3D camera stays open only while the
        // panel exists.
        Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

        // Total number of trial entries; the current checkpoint is clamped to it and sweeps past
        // it are refused.
        m_WarriortrialCount = Warriortrial.GetKeys(false, null).Count;
    }

    public void Start()
    {
        TextureLoader.AsyncLoadTexture(
           "Textures/UI/playerback",
           retObject =>
           {
               // Looks the panel up again because the load finishes later; if the panel has
               // closed, the texture is unloaded instead of being assigned.
               var ui = Singleton<UIManager>.Instance.FindUISceneByType<BraveTrialsPanel>();
               var tex = retObject as Texture2D;
               if (ui != null && tex != null)
               {
                   UITexture rTexture = ui.transform.FindChild("Anchor/Offset/Static/Texture1").GetComponent<UITexture>();

                   if (null != rTexture)
                   {
                       rTexture.mainTexture = tex;

                       TextureLoader.ResizeUIByObj(rTexture, retObject);
                   }

                   // Records the texture in m_dynaUsedTextures, kept in addition to showing it on
                   // the UITexture.
                   m_dynaUsedTextures.Add(tex);
               }
               else
               {
                   TextureLoader.UnloadTexture(ref tex);
               }
           }
       );
    }

    #endregion
    #region Networker

    /// <summary>
    /// 试炼初始化，请求数据
    /// </summary>
    private void WarriorTrialInit()
    {
        U2GS_WarriorTrialInit msg = new U2GS_WarriorTrialInit();
        Networker.Instance.SendMessage(msg);
    }

    private void OnNetMessage(GS2U_SweepWarriorTrialSuccess msg)
    {
        m_SweepMsg = msg;

        SweepUpdateData();
    }

    private void OnNetMessage(GS2U_InitWarriorTrialAck msg)
    {
        m_WarriorMsg = msg;

        InitData();
    }

    #endregion
    #region ShowData

    /// <summary>
    /// 更新试炼的数据
    /// </summary>
    private void UpdateWarriortrialData()
    {
        // Clamps the checkpoint to the last trial, e.g. with 50 trials a reported checkpoint of 53
        // is stored and shown as 50; the message field itself is overwritten.
        if (m_WarriorMsg.m_cur >= m_WarriortrialCount)
        {
            m_WarriorMsg.m_cur = (ushort)m_WarriortrialCount;
        }

        m_warriortrial = Warriortrial.Get(m_WarriorMsg.m_cur);

        m_curCheckPoint.text = string.Format(m_curCheckPointFormat, m_WarriorMsg.m_cur);
        m_highestCheckpoint.text = m_WarriorMsg.m_record + "/" + m_WarriorMsg.m_max;
        m_IronCoinsNum.text = m_WarriorMsg.m_coin + string.Empty;
        m_Attack.text = m_warriortrial.attack + string.Empty;
        m_BOSSname.text = m_warriortrial.name;

        // The first-kill reward is marked as received once the best record has reached the current
        // checkpoint, e.g. record 12 and checkpoint 10 shows the mark.
        if (m_WarriorMsg.m_record >= m_WarriorMsg.m_cur)
        {
            m_TxtHaveReceived.SetActive(true);
        }
        else
        {
            m_TxtHaveReceived.SetActive(false);
        }

        int count = m_FirstKillReward.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Object.Destroy only takes effect at the end of the frame, so childCount and the
            // indices stay valid for the whole loop.
            UnityEngine.Object.Destroy(m_FirstKillReward.transform.GetChild(i).gameObject);
        }

        var grid = default(GoodGrid);
        Item itemInfo = null;
        Equipment equipInfo = null;

        // Only the first award entry is shown; ids below 30000 are looked up as items, and all
        // others as equipment.
        bool isItem = m_warriortrial.firstkillaward[0].m_id < 30000;

        if (isItem)
        {
            itemInfo = Item.Get(m_warriortrial.firstkillaward[0].m_id);
        }
        else
        {
            equipInfo = Equipment.Get(m_warriortrial.firstkillaward[0].m_id);
        }

        if (isItem)
        {
            grid = GoodGrid.Create(itemInfo, m_warriortrial.firstkillaward[0].m_num);
        }
        else
        {
            grid = GoodGrid.Create(equipInfo, m_warriortrial.firstkillaward[0].m_num);
        }

        grid.name = m_warriortrial.firstkillaward[0].m_id.ToString();

        // Icon depth 10 over background depth 9 keeps the icon drawn above its frame.
        grid.transform.Find("Icon").GetComponent<UISprite>().depth = 10;

        grid.transform.Find("BG").GetComponent<UISprite>().depth = 9;

        Transform trans = grid.transform;

        trans.parent = m_FirstKillReward.transform;

        trans.localPosition = UnityEngine.Vector3.zero;

        trans.localRotation = UnityEngine.Quaternion.identity;

        trans.localScale = UnityEngine.Vector3.one;

        // Copies the parent's layer so the grid is drawn by the same camera as the reward slot.
        grid.gameObject.layer = m_FirstKillReward.layer;

        // Rebuilds the boss model for the trial that was just looked up.
        PreviewModel();
    }

    /// <summary>
    /// 初始显示
    /// </summary>
    private void InitData()
    {
        UpdateWarriortrialData();
    }

    #endregion

    private void SweepUpdateData()
    {
        // Merges the sweep result into the stored init reply and then redraws; this expects
        // m_WarriorMsg to already hold the init reply.
        m_WarriorMsg.m_record = m_SweepMsg.m_record;

        m_WarriorMsg.m_cur = m_SweepMsg.m_cur;

        m_WarriorMsg.m_coin = m_SweepMsg.m_coin;

        UpdateWarriortrialData();
    }

    /// <summary>
    /// 奖品预览
    /// </summary>
    private void btnRandRewardHandler(GameObject go)
    {
        WarriorTrialRewardPanel.Open();
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    private void btnTheChartsHandler(GameObject go)
    {
        RankPanel.Open(RankPanel.TRankType.WarriorTrial);
        ClosePanel();
    }

    private void btnSweepCheckPointHandler(GameObject go)
    {
        // Refuses to sweep before the init reply arrives or when the checkpoint is past the last
        // trial.
        if (m_WarriorMsg == null || m_WarriorMsg.m_cur > m_WarriortrialCount)
        {
            return;
        }

        Warriortrial warriortrial = Warriortrial.Get(m_WarriorMsg.m_cur);
        Mapsetting mapsetting = (warriortrial != null) ? Mapsetting.Get(warriortrial.mapid) : null;

        if (mapsetting != null)
        {
            // The sweep request is only sent from the confirmation callback, with the trial's map
            // id narrowed to a byte.
            GlobalUI.sharedInstance.Get<CopyClearPanel>(GlobalUI.GroupId.Default, 0).OpenCopyClearPanel(mapsetting, () =>
            {
                U2GS_SweepWarriorTrial msg = new U2GS_SweepWarriorTrial();
                msg.m_mapID = (byte)warriortrial.mapid;
                Networker.Instance.SendMessage(msg);
            });
            // Passes the current checkpoint to the confirmation panel that was just opened.
            GlobalUI.sharedInstance.Get<CopyClearPanel>(GlobalUI.GroupId.Default, 0).m_curPoint = m_WarriorMsg.m_cur;
        }
    }

    /// <summary>
    /// 试炼开始
    /// </summary>
    private void btnCheckPointHandler(GameObject go)
    {
        U2GS_BeginWarriorTrial msg = new U2GS_BeginWarriorTrial();
        Networker.Instance.SendMessage(msg);

        // The panel closes right after the start request, without waiting for a reply.
        ClosePanel();
    }

    #region Button Handler

    private void OnDrag(GameObject go, Vector2 delta)
    {
        if (m_monsterSkinUI != null && m_monsterSkinUI.root != null)
        {
            // Turns the model around its vertical axis by half the horizontal drag, in the
            // opposite direction, e.g. a drag of 40 to the right turns it by -20 degrees.
            m_monsterSkinUI.root.transform.Rotate(0, -delta.x / 2, 0);

        }
    }
    #endregion

    #region Model

    /// <summary>
    /// 显示模型
    /// </summary>
    private void PreviewModel()
    {
        // Destroys the previous model first, so redrawing after a sweep does not leave an old boss
        // model behind.
        if (m_monsterSkinUI != null)
        {
            m_monsterSkinUI.Destroy();
        }
        m_monsterSkinUI = new MonsterSkinUI(m_warriortrial.bossid);

        if (m_monsterSkinUI != null)
        {
            m_monsterSkinUI.PostUIInfo(m_model, 350f, "idle", WrapMode.Loop, true);
        }
    }

    #endregion

    public void SetData()
    {
    }


    private void ClosePanel(GameObject go = null)
    {
        // Unhooks the sweep and start handlers before clearing the trial state, so those two
        // buttons cannot act on cleared data.
        UIEventListener.Get(m_btnSweepCheckpoint).onClick -= btnSweepCheckPointHandler;
        UIEventListener.Get(m_btnCheckPoint).onClick -= btnCheckPointHandler;
        m_SweepMsg = null;
        m_WarriorMsg = null;
        m_warriortrial = null;

        if (m_monsterSkinUI != null)
        {
            m_monsterSkinUI.Destroy();
        }

        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            // Removes the message handlers that Awake registered, so no replies reach a destroyed
            // panel.
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
    }


    void Update()
    {
        if (null != m_monsterSkinUI)
        {
            // The boss model is advanced every frame through its own Update.
            m_monsterSkinUI.Update();
        }
    }
}
