/*
 * Tracks a countdown in seconds and mirrors it onto GuardSkyCityPanel. SetRemainSeconds starts it,
 * Tick subtracts frame time and updates the panel when the shown whole-second number changes, and
 * CanelRemainSeconds zeroes both counters and closes the panel. EnterGameCreateMsg and
 * QuitGameDestoryMsg must be called in pairs, because they add and remove the map-change and
 * attribute-change handlers that cancel the countdown.
 */
using UnityEngine;
using PelnoTra;

public class GuardSkyCityPanelLogic
{
    /// <summary>
    /// Shown numbers above this are hidden rather than displayed; IsShow compares against it.
    /// </summary>
    const int m_maxShowNum = 5;

    private float m_remainSeconds = 0;
    /// <summary>
    /// The whole-second number last sent to the panel; Tick refreshes the panel only when ShowNum
    /// gives a different value.
    /// </summary>
    private int m_showRemainSeconds = 0;
    /// <summary>
    /// Set when the current number starts fading so DisappearSlowly fades it only once; Tick clears
    /// it whenever it shows a new number.
    /// </summary>
    private bool m_isAlreadyHidden = false;
    private float m_stayTime = 0.3f;
    private int m_disapperLimitLine = 3;

    public bool isInSeconds
    {
        get { return m_remainSeconds > 0; }
    }

    public void EnterGameCreateMsg()
    {
        Game.Sig.scene.slot_ChangeMap += ChangeMap;
        Game.Sig.property.slot_AttributeChange_int += OnPlanesChange;
    }

    public void QuitGameDestoryMsg()
    {
        Game.Sig.scene.slot_ChangeMap -= ChangeMap;
        Game.Sig.property.slot_AttributeChange_int -= OnPlanesChange;
    }

    private void ChangeMap(Database.Mapsetting mapInfo)
    {
        CanelRemainSeconds();
    }

    private void OnPlanesChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only a positive PlaneID value for the local player cancels the countdown.
        if (character != null && character.IsLocalPlayer() && type == RolebaseAttribute.PlaneID && value > 0)
        {
            CanelRemainSeconds();
        }
    }

    //子弹时间取消
    public void CanelRemainSeconds()
    {
        m_remainSeconds = 0;
        m_showRemainSeconds = 0;
        GuardSkyCityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetGuardSkyCityPanel();
        if (panel != null)
            Singleton<Common.UIManager>.Instance.CloseScene(panel, true);
    }

    //新的子弹时间
    public void SetRemainSeconds(int time)
    {
        m_remainSeconds = time;
        if (m_remainSeconds > 0)
        {
            // E.g. time 12 gives a shown number of 13, which is above m_maxShowNum, so the panel
            // fades its number out instead.
            m_showRemainSeconds = ShowNum(m_remainSeconds);
            var panel = Singleton<SinglePanelMgr>.Instance.guardSkyCityPanel;
            if (panel != null)
            {
                if (IsShow(m_showRemainSeconds))
                {
                    panel.SetNum(m_showRemainSeconds);
                }
                else
                {
                    panel.HiddenNum();
                }
            }
        }
    }

    //时间轴
    public void Tick(float delatTime)
    {
        if (m_remainSeconds > 0)
        {
            m_remainSeconds -= delatTime;
            // E.g. 4.7 s remaining gives 5 and 0.4 gives 1; 0 or less gives 0, which closes the
            // panel below.
            var time = ShowNum(m_remainSeconds);
            if (IsShow(time))
            {
                DisappearSlowly(m_remainSeconds, time);
                if (time != m_showRemainSeconds)
                {
                    m_showRemainSeconds = time;
                    var panel = Singleton<SinglePanelMgr>.Instance.TryGetGuardSkyCityPanel();
                    if (panel != null)
                    {
                        // Shown 0 means the countdown has run out; m_remainSeconds is now 0 or
                        // less, so later ticks do nothing.
                        if (m_showRemainSeconds <= 0)
                        {
                            Singleton<Common.UIManager>.Instance.CloseScene(panel, true);
                        }
                        else
                        {
                            m_isAlreadyHidden = false;
                            panel.SetNum(m_showRemainSeconds);
                        }
                    }
                }
            }
        }
    }

    private bool IsShow(int num)
    {
        return m_maxShowNum >= num;
    }

    //遮罩的数字
    private int ShowNum(float source)
    {
        int num = 0;
        if (source <= 30)
        {
            // Rounds up past the current second: 2.0 and 2.5 both give 3. Negative inputs give 0
            // or less here and are forced to 0 below; anything above 30 is capped at 30.
            num = Mathf.FloorToInt(source) + 1;
            if (source < 1 && source > 0)
                num = 1;
            else if (source <= 0) num = 0;
        }
        else
        {
            num = 30;
        }
        return num;
    }

    /// <summary>
    /// Fades out at most once per displayed number while more than 3 s remain: a number stays 0.3 s
    /// and then fades over HiddenNum's 0.7 s, e.g. showTime 5 from realTime 4.7 on.
    /// </summary>
    private void DisappearSlowly(float realTime, float showTime)
    {
        if (realTime > m_disapperLimitLine && showTime - realTime >= m_stayTime && !m_isAlreadyHidden)
        {
            GuardSkyCityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetGuardSkyCityPanel();
            if (panel != null)
            {
                m_isAlreadyHidden = true;
                panel.HiddenNum();
            }
        }
    }
}
