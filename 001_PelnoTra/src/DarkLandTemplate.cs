/*
 * Daily challenge card for the dark land activity. It shows the player's camp, rank and score and,
 * while a boss is set, the boss name with a countdown. Each enable sends a self-darkness request
 * and redraws from the message cached in darkLandLogic; each reply redraws again and decides
 * whether the info bar is shown. CountDown runs every second from Awake until OnPreDestroy cancels
 * it, reading the deadline that UpdateUIAcitive writes into the cached message. The buttons
 * request camp selection, or hand the challenge to DailyManager unless a camp must be chosen
 * first.
 */
using UnityEngine;
using Common;
using System;
using PelnoTra;
using Database;
using Locale;
using UICommon;
using Goods;
using System.Collections.Generic;
using Network;
using Network.Messages;
using GameLogic;

public class DarkLandTemplate : Daily.ChallengePanelTemplate
{
    private UnityEngine.Transform m_infoBar = null;
    private UnityEngine.Transform m_buttonBid = null;
    private UILabel m_name = null;
    private UILabel m_rank = null;
    private UILabel m_value = null;
    private UILabel m_monsterInfo = null;
    private NetMessageReg m_msgReg = null;

    private string m_monsterName = string.Empty;
    /// <summary>
    /// Static, so it is shared by every template instance. It holds the message whose m_syFreshTime
    /// is already a deadline, so later redraws do not add the current time again.
    /// </summary>
    private static GS2U_SelfDarkness m_freshConvertedMsg = null;

    void Awake()
    {
        base.Awake();
        m_name = transform.Find("Info/Name").GetComponent<UILabel>();
        m_rank = transform.Find("Info/Rank").GetComponent<UILabel>();
        m_value = transform.Find("Info/Value").GetComponent<UILabel>();
        m_monsterInfo = transform.Find("MonsterInfo").GetComponent<UILabel>();
        m_infoBar = transform.Find("Info");
        // The info bar and the boss line start hidden until data arrives.
        m_infoBar.gameObject.SetActive(false);

        m_monsterInfo.gameObject.SetActive(false);

        m_buttonBid = transform.Find("Button");

        UIEventListener.Get(m_buttonBid.gameObject).onClick += OnOpen;

        UIEventListener.Get(transform.Find("ButtonChallenge").gameObject).onClick = OnClickButton;

        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] 
        {
            NetMessageReg.Bind<GS2U_SelfDarkness>(OnNetMessage),
        });

        // CountDown starts at once and repeats each second; OnPreDestroy cancels it by the same
        // name.
        InvokeRepeating("CountDown", 0, 1.0f);
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        CancelInvoke("CountDown");
    }

    void Start()
    {
        base.Start();
        TextureLoader.AsyncLoadTexture("Textures/DailyPanelImage/heian", delegate(UnityEngine.Object retObject)
        {
            if (retObject is Texture2D)
            {
                Texture2D _texture = retObject as Texture2D;
                if (_texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(_texture);

                        Transform textureTrans = transform.FindChild("Info/texture");
                        if (textureTrans != null)
                        {
                            UITexture icon = textureTrans.GetComponent<UITexture>();
                            if (icon != null)
                            {
                                icon.mainTexture = _texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref _texture);
                    }
                }
            }
        });
        
    }

    void OnEnable()
    {
        base.OnEnable();

        U2GS_SelfDarkness req = new U2GS_SelfDarkness();
        Networker.Instance.SendMessage(req);

        // Redraws at once from the cached message, before the reply to this request comes in.
        UpdateUIAcitive();
    }

    public void UpdateUIAcitive()
    {
        string camp = string.Empty;
        uint rank = 0;
        uint value = 0;
        GS2U_SelfDarkness darkNessMsg = Singleton<PanelLogicManager>.Instance.darkLandLogic.SelfDarkNess;
        if (darkNessMsg != null && darkNessMsg.m_self != null)
        {
            // Camps 1 and 2 map to their names; any other value leaves the camp text empty.
            if (darkNessMsg.m_self.m_camp == 1)
            {
                camp = TextManager.GetText_S(TextDef.DarkLand_Camp_1);
            }
            if (darkNessMsg.m_self.m_camp == 2)
            {
                camp = TextManager.GetText_S(TextDef.DarkLand_Camp_2);
            }
            rank = darkNessMsg.m_self.m_rank;
            value = darkNessMsg.m_self.m_integral;

            Database.Monster monsterInfo = Database.Monster.Get((int)darkNessMsg.m_bossID);
            if(monsterInfo != null)
            {
                m_monsterName = monsterInfo.ShowName;
            }
            // The remaining seconds are turned into an absolute deadline in unscaled time,
            // rewriting the shared message in place; a message already converted is left as is.
            if(darkNessMsg.m_syFreshTime > 0 && !object.ReferenceEquals(darkNessMsg, m_freshConvertedMsg))
            {
                // For example, 120 seconds left at unscaled time 30.6 gives 150, because the time
                // is truncated to 30.
                darkNessMsg.m_syFreshTime += (uint)Time.unscaledTime;
                m_freshConvertedMsg = darkNessMsg;
            }
        }

        m_name.text = string.Format(TextManager.GetText_S(TextDef.DarkLand_NameInfo), camp);
        m_rank.text = string.Format(TextManager.GetText_S(TextDef.DarkLand_RankInfo), rank);
        m_value.text = string.Format(TextManager.GetText_S(TextDef.DarkLand_ValueInfo), value);

        // The boss line shows whenever a boss id is set, even without self data.
        m_monsterInfo.gameObject.SetActive(darkNessMsg != null && darkNessMsg.m_bossID != 0);
    }

    /// <summary>
    /// Presses rejected by OperateCD.OpCdHandle send nothing; otherwise the server is asked to open
    /// camp selection.
    /// </summary>
    void OnOpen(GameObject go)
    {
        if (!OperateCD.OpCdHandle(0, false, 0.5f))
            return;

        U2GS_OpenSelectCamp req = new U2GS_OpenSelectCamp();
        Networker.Instance.SendMessage(req);
    }

    void OnClickButton(GameObject go)
    {
        int camp = 0;
        GS2U_SelfDarkness darkNessMsg = Singleton<PanelLogicManager>.Instance.darkLandLogic.SelfDarkNess;
        if (darkNessMsg != null && darkNessMsg.m_self != null)
        {
            camp = darkNessMsg.m_self.m_camp;
        }

        GS2U_SelfDarkness data = Singleton<PanelLogicManager>.Instance.darkLandLogic.SelfDarkNess;
        // When the cached message says a camp must be chosen, a prompt is shown instead of
        // starting the challenge.
        bool needMsg = data != null && data.m_isNeedSelectCamp;
        if (needMsg == true)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.DarkLand_NeedCamp), null, null, 0, MsgPriority.Low, true);
        }
        else
        {
            Singleton<Daily.DailyManager>.Instance.OnPanelButtonClick((Daily.DailyType)m_type);
        }
    }

    /// <summary>
    /// The redraw reads the cached message. The info bar, in contrast, shows only when the received
    /// message has self data with a camp above 0.
    /// </summary>
    private void OnNetMessage(GS2U_SelfDarkness iMsg)
    {
        GS2U_SelfDarkness darkNessMsg = Singleton<PanelLogicManager>.Instance.darkLandLogic.SelfDarkNess;
        darkNessMsg = iMsg;
        UpdateUIAcitive();
        m_infoBar.gameObject.SetActive(darkNessMsg != null && darkNessMsg.m_self != null && darkNessMsg.m_self.m_camp > 0);
    }

    private void CountDown()
    {
        GS2U_SelfDarkness data = Singleton<PanelLogicManager>.Instance.darkLandLogic.SelfDarkNess;
        if (data != null && data.m_bossID > 0 )
        {
            // Remaining seconds are the deadline minus the current unscaled time, clamped at 0
            // once it passes. A deadline of 150 at time 100 shows 50 seconds.
            int time = ((int)data.m_syFreshTime - (int)Time.unscaledTime);
            if (time <= 0)
                time = 0;
            m_monsterInfo.text = string.Format(TextManager.GetText_S(TextDef.DarkLand_BossName), m_monsterName, GameTime.GetTimeDescrip((ulong)time));
        }
    }
}
