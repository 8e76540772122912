/*
 * Side panel for the dark land activity. It shows the remaining time, the local player's magic
 * crystal count, the daily entry count, and a pop-up line for collected items. Awake wires the
 * labels and subscribes to attribute changes and to the daily count list message. OnPreDestroy
 * removes both subscriptions, so the two must stay paired. Update runs the countdown from the
 * value given to SetTime, and callers drive the waiting marker and the pop-up through
 * SetWaitingState, SetGetNumInfo and CloseGetNumInfo.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;
using System;
using Network;
using Network.Messages;
using Database;
using Locale;

public class DarkLandSideTipPanel : UIScene
{
    /// <summary>
    /// Fade-out length used by CloseGetNumInfo.
    /// </summary>
    private const float m_tweenAlphaTime = 0.2f;
    /// <summary>
    /// Grow-in length used by SetGetNumInfo.
    /// </summary>
    private const float m_tweenScaleTime = 0.3f;

    //图片高度
    private const int m_timeVisualHeight = 200;
    /// <summary>
    /// Background height when the time row is hidden; m_timeVisualHeight applies when it is shown.
    /// </summary>
    private const int m_timeUnVisualHeight = 135;

    /// <summary>
    /// Starting scale of the pop-up, which SetGetNumInfo grows to full size.
    /// </summary>
    Vector3 m_tweenScaleBegin = new Vector3(0.5f, 0.5f, 0.5f);

    #region MonoenScripts
    //时间值
    private UILabel m_timeValue;
    //收集值
    private UILabel m_numValue;

    //收集数据含义描述
    private UILabel m_getDesc;
    //收集数据渐渐消失动画
    private TweenAlpha m_getDescAlpha;
    private TweenScale m_getDescScale;

    //剩余秒
    private float m_leftSeconds;

    //等待提示节点
    private GameObject m_waitingPoint;
    private UILabel m_waitDesc;

    private UILabel m_getCount;
    /// <summary>
    /// Daily cap read from dark_maximum. It stays 0 when that setup is missing.
    /// </summary>
    private int m_GetCountMaxDay;
    #endregion

    /// <summary>
    /// Registration for the daily count list message, disposed in OnPreDestroy.
    /// </summary>
    private Network.NetMessageReg m_msgReg;

    private void Awake()
    {
        #region MonoenScripts
        var offsetTrans = transform.Find("Anchor/Offset");
        //描述
        offsetTrans.Find("InfoShowPoint/Time/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.DarkLandTimeViewDesc);
        offsetTrans.Find("InfoShowPoint/Num/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.DarkLandNumViewDesc);
        //值
        m_timeValue = offsetTrans.Find("InfoShowPoint/Time/Value/Label").GetComponent<UILabel>();
        m_numValue = offsetTrans.Find("InfoShowPoint/Num/Value/Label").GetComponent<UILabel>();

        //收集数据标签
        var temp = transform.Find("Center_Anchor/Offset/GetDesc");

        //值初始化
        m_waitingPoint = offsetTrans.Find("WaitingPoint").gameObject;
        m_waitDesc = m_waitingPoint.transform.Find("Desc").GetComponent<UILabel>();

        m_getDesc = temp.GetComponent<UILabel>();
        m_getDescAlpha = temp.GetComponent<TweenAlpha>();
        m_getDescScale = temp.GetComponent<TweenScale>();

        //收集物类型(图片)初始化
        SetNumIcon();
        //时间显示与否
        SetTimeAndNumVisual();
        //等待节点初始化
        InitWatingVisual();

        //计数
        NumUpdate(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.MagicCrystal));
        #endregion

        //数量监听
        Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;

        // Daily count updates arrive through OnNetMessage, which only rewrites the count label.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] 
        {
            NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage),
        });
        
        m_getCount = transform.Find("Anchor1/GetCountDay/Label").GetComponent<UILabel>();
        transform.Find("Anchor1").GetComponent<UIAnchor>().uiCamera = Singleton<UIManager>.Instance.camera;
        // The cap must be read here, before the first count text is formatted below.
        Database.GlobalSetup infoDB = Database.GlobalSetup.Get("dark_maximum");
        if (infoDB != null)
        {
            m_GetCountMaxDay = infoDB.setpara.Get<int>(0);
        }
        // The first count comes from DailyManager with DarkLand as both arguments, matching the id
        // and type filter used in OnNetMessage.
        m_getCount.text = string.Format(TextManager.GetText_S(TextDef.MapText_1), Singleton<Daily.DailyManager>.Instance.GetMapEnterCount((int)Daily.DailyType.DarkLand, (int)Daily.DailyType.DarkLand),
            m_GetCountMaxDay);
    }

    protected override void OnPreDestroy()
    {
        // Removes the handler Awake added; without this the signal would keep a reference to the
        // destroyed panel.
        Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    //等待节点初始化
    private void InitWatingVisual()
    {
        m_waitingPoint.SetActive(false);
    }

    /// <summary>
    /// 设置数量图片
    /// </summary>
    private void SetNumIcon()
    {
        int itemId = 0;
        //获取暗黑大陆积分的itemId
        itemId = ItemSet.GetWealthyItemId(WealthType.MagicCrystal);
        // When the wealth item has no Database.Item entry, the icon is left unchanged.
        Database.Item infoDB = Database.Item.Get(itemId);
        if (infoDB != null)
        {
            UISprite icon = transform.Find("Anchor/Offset/InfoShowPoint/Num/pic").GetComponent<UISprite>();
            if (icon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, icon, infoDB.iconPath.ToString());
            }
        }
    }

    public void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only the local player's MagicCrystal changes reach the label, and value is shown as
        // given.
        if (character.IsLocalPlayer() && type == RolebaseAttribute.MagicCrystal)
        {
            NumUpdate(value);
        }
    }

    private void SetTimeAndNumVisual()
    {
        Transform infoShowPoint = transform.Find("Anchor/Offset/InfoShowPoint");
        UISprite infoShowSprite = infoShowPoint.Find("Bg").GetComponent<UISprite>();
        Transform timeNode = infoShowPoint.Find("Time");
        // This method is called from Awake, so the row and box height follow
        // DarkLandLogic.IsTiming as it is at that moment.
        if (DarkLandLogic.IsTiming == true)
        {
            infoShowPoint.gameObject.SetActive(true);
            timeNode.gameObject.SetActive(true);
            infoShowSprite.height = m_timeVisualHeight;
        }
        else
        {
            // When not timing, only the time row is hidden and the count stays visible.
            infoShowPoint.gameObject.SetActive(true);
            timeNode.gameObject.SetActive(false);
            infoShowSprite.height = m_timeUnVisualHeight;
        }
    }

    /// <summary>
    /// floor is only used when isWaiting is true.
    /// </summary>
    public void SetWaitingState(bool isWaiting, int floor)
    {
        m_waitingPoint.SetActive(isWaiting);

        //显示等待层
        if (isWaiting && m_waitDesc != null)
        {
            m_waitDesc.text = String.Format(TextManager.GetText_S(TextDef.DarkLandLayerSecne), floor);
        }
    }

    private void Update()
    {
        //时间更新
        TimeUpdate();
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    public void SetTime(float value)
    {
        m_leftSeconds = value;
    }

    /// <summary>
    /// Counts down by frame time only while timing. The seconds are truncated to int before being
    /// split, so 65.7 seconds left shows as 65 whole seconds.
    /// </summary>
    private void TimeUpdate()
    {
        if (DarkLandLogic.IsTiming == true)
        {
            int hour = 0, miute = 0, second = 0;
            m_leftSeconds -= Time.deltaTime;
            GameTime.TransSecondsToTime((int)m_leftSeconds, out hour, out miute, out second);
            m_timeValue.text = String.Format(TextManager.GetText_S(TextDef.TimeStringWithMillisecond), hour, miute, second);
        }
    }

    public void NumUpdate(int num)
    {
        m_numValue.text = num.ToString();
    }

    /// <summary>
    /// Does nothing when name is empty or num is negative. Otherwise it restarts the grow tween
    /// from 0.5 to full scale over 0.3 s. It also disables the fade tween and forces full opacity,
    /// so a fade started by CloseGetNumInfo cannot hide the new text.
    /// </summary>
    public void SetGetNumInfo(string name, int num)
    {
        if (!string.IsNullOrEmpty(name) &&
            num >= 0)
        {
            m_getDesc.text = string.Format(TextManager.GetText_S(TextDef.DarkLand_NumGetInfo), name, num);

            m_getDescScale.ResetToBeginning();
            m_getDescScale.from = m_tweenScaleBegin;
            m_getDescScale.to = Vector3.one;
            m_getDescScale.duration = m_tweenScaleTime;
            m_getDescScale.PlayForward();

            m_getDescAlpha.enabled = false;
            m_getDesc.alpha = 1;
        }
    }

    /// <summary>
    /// Fades the pop-up from full to zero opacity over 0.2 s, restarting from the beginning on each
    /// call.
    /// </summary>
    public void CloseGetNumInfo()
    {
        m_getDescAlpha.ResetToBeginning();

        m_getDescAlpha.from = 1;
        m_getDescAlpha.to = 0;
        m_getDescAlpha.duration = m_tweenAlphaTime;
        m_getDescAlpha.PlayForward();
    }

    /// <summary>
    /// Uses the first entry whose id and type both equal DarkLand and then stops. The maximum shown
    /// is the cap read in Awake.
    /// </summary>
    private void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
    {
        if (iMsg != null && iMsg.m_playerDailyCountList != null)
        {
            for (int i = 0, imax = iMsg.m_playerDailyCountList.Count; i < imax; ++i)
            {
                PlayerDailyCount dailyCount = iMsg.m_playerDailyCountList[i];
                if (dailyCount.m_dailyID == (uint)Daily.DailyType.DarkLand &&
                    dailyCount.m_dailyType == (uint)Daily.DailyType.DarkLand)
                {
                    m_getCount.text = string.Format(TextManager.GetText_S(TextDef.MapText_1), dailyCount.m_dailyValue, m_GetCountMaxDay);
                    break;
                }
            }
        }
    }
}
