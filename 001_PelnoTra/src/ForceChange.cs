/*
 * Plays a rolling-number animation for a single value change on a label. OnForceChanged adds
 * deltas to a pending sum, and Update starts the ShowForceChange coroutine whenever a delta is
 * pending and no animation is running. The coroutine waits a second so that nearby changes merge,
 * takes and clears the pending sum, and counts the shown total digit by digit toward m_force. It
 * then holds the result and fades it out. A new delta arriving mid-animation makes the coroutine
 * hide everything and exit, so the next Update restarts with the newer sum.
 */
using UnityEngine;
using System.Collections;
using System;

internal class ForceChange : MonoBehaviour
{
    private UILabel m_changed;
    private UILabel m_changedEx;
    private UISprite m_flag;
    /// <summary>
    /// Value after the change, set through Init or SetForce; the counter starts at m_force minus
    /// the delta and ends here.
    /// </summary>
    private long m_force;
    /// <summary>
    /// Sum of deltas not yet shown. A nonzero value both starts an animation and aborts a running
    /// one.
    /// </summary>
    private int m_forceChange;
    /// <summary>
    /// Time.time when the current coroutine began, used by Update's twelve-second timeout.
    /// </summary>
    private float m_effTime;
    /// <summary>
    /// True while a coroutine owns the labels; it gates Update from starting a second one.
    /// </summary>
    private bool m_effecting    = false;
    /// <summary>
    /// Set by the fade tween's onFinished callback and polled by the coroutine's last loop.
    /// </summary>
    private bool m_tweenOver    = false;
    private bool m_break        = false;
    private string m_head       = string.Empty;

    void Awake()
    {
        m_changed		= transform.Find("Change/Val").GetComponent<UILabel>();
        m_changedEx     = transform.Find("Change/ValEx").GetComponent<UILabel>();
        m_flag			= transform.Find("Change/Flag").GetComponent<UISprite>();
        // Labels stay hidden until the first change is animated.
        SetVisible(false);
    }

    public void Init(long force, string head)
    {
        m_force = force;
        m_head = head;
    }

    public void SetForce(long force)
    {
        m_force = force;
    }

    private void SetVisible(bool visible)
    {
        if (m_changed)
            m_changed.gameObject.SetActive(visible);
        if (m_changedEx)
            m_changedEx.gameObject.SetActive(visible);
        if (m_flag)
            m_flag.gameObject.SetActive(visible);
    }

    void Update()
    {        
        if (!m_effecting && m_forceChange != 0)
        {
            m_effecting = true;
            StartCoroutine(ShowForceChange());
        }
        else if (m_effecting)
        {
            // Timeout measured from m_effTime. After twelve seconds the labels are hidden and
            // every coroutine on this component is stopped, whatever stage it reached.
            if (Time.time - m_effTime > 12)
            {
                m_effecting = false;
                SetVisible(false);

                StopAllCoroutines();
            }
        }
    }

    public void OnForceChanged(long val)
    {
        // Zero deltas are ignored so they cannot trigger an empty animation.
        if (val != 0)
        {
            m_forceChange += (int)val;
        }
    }

    IEnumerator ShowForceChange()
    {
        m_effTime = Time.time;
        // During this second, further OnForceChanged calls add to the same pending sum and are
        // shown as one change.
        yield return new WaitForSeconds(1);
        // The pending sum can be zero here only if the deltas cancelled out, for example +5 then
        // -5.
        if (m_forceChange == 0) 
        { 
            m_effecting = false;
            SetVisible(false);

            yield break;
        }
        long curForce = m_force;
        int off = m_forceChange;
        // Clearing the sum after copying it lets every later check treat a nonzero m_forceChange
        // as a newer change.
        m_forceChange = 0;
        m_tweenOver = false;

        if (m_changed)
        {           
            m_changed.gameObject.SetActive(true);
            m_changed.alpha = 1f;
            if (m_changedEx)
            {
                m_changedEx.gameObject.SetActive(true);
                // Increases are green and decreases red; off is nonzero past the check above, so
                // the zero case never shows.
                m_changedEx.color = (off <= 0) ? Color.red : Color.green;
            }
            if (m_flag)
            {
                m_flag.gameObject.SetActive(true);
                m_flag.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (off <= 0) ? -90 : 90));
                m_flag.color = (off <= 0) ? Color.red : Color.green;
            }

            string desc = ": ";
            char symbol = off <= 0 ? '-' : '+';
            char[] numbers = System.Math.Abs(off).ToString().ToCharArray();
            int wait        = 0;
            // Starting figure. For m_force 1000 and off -305, counting begins at 1305.
            int force       = (int)curForce - off;
            int i           = 0;
            int tmp         = 0;
            int count       = 0;
            int factor = (off <= 0) ? -1 : 1;

            // count is the digit sum of |off|; for 305 it is 3+0+5 = 8. off is nonzero here, so
            // count is at least 1.
            while (i < numbers.Length){ count += (numbers[i++] - '0'); }
            // Frames per step: 60/8 = 7, capped to 3, doubled to 6. A digit sum above 60 gives 0,
            // so no frames are yielded between steps.
            wait = 60 / count;
            if (wait > 3){ wait = 3; }
            wait *= 2;

            // A decrease shows the full magnitude and counts each digit down to zero, from the
            // most significant digit, taking one place value off the total per step.
            if (off < 0)
            {
                if (m_changedEx)
                {
                    m_changed.text      = m_head + desc + force + "    ";
                    m_changedEx.text    = "  " + new string(numbers);
                }
                else
                {
                    m_changed.text = m_head + desc + force + "    " + symbol + "  " + new string(numbers);
                }

                yield return new WaitForSeconds(0.5f);
                if (m_forceChange != 0) 
                { 
                    m_effecting = false;                    
                    SetVisible(false);
                    yield break; 
                }

                for (i = 0; i < numbers.Length; i++)
                {
                    factor = (off <= 0) ? -1 : 1;
                    // factor becomes ±10 raised to the digit's position from the right, so each
                    // step moves the total by exactly one unit of that digit.
                    tmp = numbers.Length - i - 1;
                    while (tmp-- > 0){ factor *= 10; }
                    count = numbers[i] - '0';

                    while (count-- > 0)
                    {
                        // For off -305 the display goes 205, 105, 005, then 004 to 000, while the
                        // total steps 1205, 1105, 1005, then down by ones to 1000.
                        numbers[i] = (char)(count + '0');

                        force += factor;
                        if (m_changedEx)
                        {
                            m_changed.text      = m_head + desc + force + "    ";
                            m_changedEx.text    = "  " + new string(numbers);
                        }
                        else
                        {
                            m_changed.text = m_head + desc + force + "    " + symbol + "  " + new string(numbers);
                        }                        

                        for (int j = 0; j < wait; ++j)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        // Checked after every step. On a new delta the labels are hidden and
                        // m_effecting is cleared so Update starts over with the new sum.
                        if (m_forceChange != 0) 
                        { 
                            m_effecting = false;                            
                            SetVisible(false);
                            yield break; 
                        }
                    }
                }
            }
            else
            {
                // An increase starts the display at all zeros and fills each digit upward, from
                // the least significant digit. For +12 it shows 01, 02, 12 while the total rises
                // by 1, 1, then 10.
                i = 0;
                char[] dispNum = new char[numbers.Length];
                while (i < numbers.Length) { dispNum[i++] = '0'; }
                if (m_changedEx)
                {
                    m_changed.text      = m_head + desc + force + "    ";
                    m_changedEx.text    = "  " + new string(dispNum);
                }
                else
                {
                    m_changed.text = m_head + desc + force + "    " + symbol + "  " + new string(dispNum);
                }

                yield return new WaitForSeconds(0.5f);
                if (m_forceChange != 0) 
                { 
                    m_effecting = false;                    
                    SetVisible(false);
                    yield break; 
                }

                for (i = numbers.Length - 1; i >= 0; --i)
                {
                    factor = (off <= 0) ? -1 : 1;
                    tmp = numbers.Length - i - 1;
                    while (tmp-- > 0){ factor *= 10; }
                    count = numbers[i] - '0';
                    
                    for(int c = 1; c <= count; ++c)
                    {
                        dispNum[i] = (char)(c + '0');

                        force += factor;
                        if (m_changedEx)
                        {
                            m_changed.text      = m_head + desc + force + "    ";
                            m_changedEx.text    = "  " + new string(dispNum);
                        }
                        else
                        {
                            m_changed.text = m_head + desc + force + "    " + symbol + "  " + new string(dispNum);
                        }                        
                        
                        for (int j = 0; j < wait; ++j)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        if (m_forceChange != 0)
                        {
                            m_effecting = false;                            
                            SetVisible(false);
                            yield break;
                        }
                    }                    
                }
            }

            // 先显示加载后的数额
            m_changed.text = m_head + desc + force;
            // The delta text and flag are cleared so only the final total remains for the hold and
            // fade.
            if (m_changedEx)
            {
                m_changedEx.text = string.Empty;
            }
            if (m_flag)
            {
                m_flag.gameObject.SetActive(false);
            }

            // 等待
            for (i = 0; i < 2; ++i)
            {
                // The two-second hold is split into one-second waits so that a new delta can
                // interrupt it.
                yield return new WaitForSeconds(1);
                if (m_forceChange != 0)
                {
                    m_effecting = false;
                    SetVisible(false);
                    yield break;
                }
            }            

            // 渐出
            TweenAlpha ta = TweenAlpha.Begin(m_changed.gameObject, 1f, 0);
            ta.onFinished.Add(new EventDelegate(delegate() { m_tweenOver = true; }));
            while (!m_tweenOver)
            {
                // A new delta disables the tween and ends the loop, because the callback would not
                // fire.
                if (m_forceChange != 0)
                {
                    m_tweenOver = true;
                    ta.enabled = false;
                    SetVisible(false);
                }
                yield return new WaitForEndOfFrame();
            }
        }

        // Also reached when m_changed is missing; in that case the pending sum was consumed
        // without being shown.
        m_effecting = false;      
        SetVisible(false);
    }
}
