/*
 * Runs the timing behind the duel countdown panel and is driven by Tick every frame. SetCountDown
 * starts or stops a countdown of at most five seconds. TickCountNum turns elapsed milliseconds
 * into the whole-second number shown on the panel and ends the countdown when time runs out.
 * Setting DuelResultShow shows a result, stops any countdown, and keeps the result up for five
 * seconds through TickResultShow. The panel closes once neither a countdown nor a result is
 * active, and m_result of -1 means no result is shown.
 */
using UnityEngine;
using Game;
using Locale;
using Common;

public class CountDownPanelLogic
{
    //最大5秒倒计时
    private const int m_maxCountdownTime = 5;
    //保持倒计时结果或失败5秒
    private const int m_showResultTime = 5000;

    //是否在倒计时
    private bool m_isCountdown = false;
    //是否倒计时完成
    private bool m_isDuelCountdownTimeFinish = false;
    //一开始的时间
    private double m_countdownTimeMark = 0f;
    //倒计时数
    private int m_countdownTime = 3;
    //倒计时的显示时间
    private int m_countDownNumShow = 0;
    //显示结果的5秒，记录开始的时间
    private double m_showResultTimeMark = 0f;

    private DuelCountDownState m_countDownState = DuelCountDownState.Undefine;
    private int m_result = -1;

    #region 数字倒数显示
    //倒计时时间
    public int CountDownNumShow 
    {
        get
        {
            return m_countDownNumShow;
        }
    }

    //决斗结果提示
    public int DuelResultShow
    {
        get{
            return m_result;
        }

        set
        {
            // Only values from 0 up to, but not including, DuelResultType.Undefine are accepted;
            // any other value is ignored and changes nothing.
            if (value > -1 && value < (int)DuelResultType.Undefine)
            {
                m_result = value;

                CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.countDownPanel;
                if (countDownPanel != null)
                {
                    countDownPanel.ShowResult(m_result);
                }

                // The result replaces the countdown, so a running countdown is stopped and its
                // number hidden.
                if (IsCountdown)
                {
                  SetCountDown(false, DuelCountDownState.Undefine);  
                }
                // TickResultShow measures the five-second result display from this mark.
                m_showResultTimeMark = GameTime.GetNowTimeMillisecond();
            }
        }
    } 

    //倒计时阶段
    public DuelCountDownState CountDownState 
    {
        get
        {
            return m_countDownState;
        }
    }

    //是否在倒计时
    public bool IsCountdown 
    {
        get
        {
            return m_isCountdown;
        }
    }

    //是否倒计时完成
    public bool IsDuelCountdownTimeFinish
    {
        get
        {
            return m_isDuelCountdownTimeFinish;
        }
    }

    #endregion


    public void SetCountDown(bool value, DuelCountDownState state = DuelCountDownState.Undefine, int countdownTime = m_maxCountdownTime)
    {
        m_isCountdown = value;
        m_countDownState = state;
        // Only the upper end is clamped, so 8 becomes 5, while smaller or negative values pass
        // through unchanged.
        if (countdownTime > m_maxCountdownTime)
        {
            countdownTime = m_maxCountdownTime;
        }
        m_countdownTime = countdownTime;

        if (IsCountdown)
        {
            m_isDuelCountdownTimeFinish = false;
            m_countdownTimeMark = GameTime.GetNowTimeMillisecond();
            // The number is set before the panel refresh because ChangeCountDownShow reads it back
            // through CountDownNumShow.
            m_countDownNumShow = m_countdownTime;

            CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.countDownPanel;
            if (countDownPanel != null)
            {
                countDownPanel.ChangeCountDownShow();
            }

            // Starting a countdown drops any result still on screen, which also makes
            // TickResultShow return early.
            if (m_result != -1)
            {
                m_result = -1;
            }
        }
        else
        {
            CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
            if (countDownPanel != null)
            {
                countDownPanel.HiddenCountDownShow();
            }
        }
    }

    public void Tick(float deltaTime)
    {
        TickCountNum();
        TickResultShow();
    }

    private void TickCountNum()
    {
        if (!m_isCountdown)
        {
            return;
        }

        double nowTime = GameTime.GetNowTimeMillisecond();

        //判断是否到5秒钟
        if (nowTime - m_countdownTimeMark > m_countdownTime * 1000)
        {
            m_isDuelCountdownTimeFinish = true;
            m_isCountdown = false;
            m_countdownTimeMark = nowTime;
            CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
            if (countDownPanel != null)
            {
                //当为comabt阶段的时候，开始战斗的声音
                if (m_countDownState == DuelCountDownState.IsCombat)
                {
                    EventSound.play(EventSound.TEvent.CombatStart, false);
                }

                countDownPanel.HiddenCountDownShow();
                if (m_result == -1)
                {
                    // The panel stays open while a result is showing, and TickResultShow closes it
                    // later.
                    Singleton<UIManager>.Instance.CloseScene(countDownPanel, true);
                }
            }
        }
        else
        {
            //如果有变化，重刷时间
            int changeNum = m_countdownTime - (int)((nowTime - m_countdownTimeMark) / 1000);
            if (changeNum != m_countDownNumShow)
            {
                m_countDownNumShow = changeNum;

                CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
                if (countDownPanel != null)
                {
                    countDownPanel.ChangeCountDownShow();
                }
            }
        }
    }

    private void TickResultShow()
    {
        if (m_result == -1)
        {
            return;
        }

        double nowTime = GameTime.GetNowTimeMillisecond();
        if (nowTime - m_showResultTimeMark >= m_showResultTime)
        {
            m_result = -1;
            
            CountDownPanel countDownPanel = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
            if (countDownPanel != null)
            {
                countDownPanel.HiddenResult();
                // If a countdown was started during the result display, the panel stays open.
                if (!m_isCountdown)
                {
                    Singleton<UIManager>.Instance.CloseScene(countDownPanel, true);
                }
            }
        }

    }

    /// <summary>
    /// Login 
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearData();
    }

    public void BackToLoginClearData()
    {
        ClearData();
    }

    /// <summary>
    /// Resets the countdown flags and the time mark, and sets the shown number back to the last
    /// countdown length; m_result and the countdown state keep their values.
    /// </summary>
    private void ClearData()
    {
        m_isCountdown = false;
        m_isDuelCountdownTimeFinish = false;
        m_countdownTimeMark = 0;
        m_countDownNumShow = m_countdownTime;
    }
}
