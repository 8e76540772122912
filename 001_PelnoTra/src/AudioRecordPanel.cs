/*
 * Shows a voice-recording indicator whose icon, caption and caption colour, and whose timer
 * widgets are shown or hidden, all follow a state that callers set through the state property.
 * Open either creates the single panel or reactivates the existing one, then sets the maximum
 * record length. Awake finds the child widgets by path and enters Recording. In Recording, Update
 * steps a bar animation every 0.2 seconds and fills the timer sprite and text from the elapsed
 * time, capped at the maximum. In Failed, Update counts time and closes the panel through
 * UIManager after one second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

// 语音记录界面
internal class AudioRecordPanel : UIScene
{
    /// <summary>
    /// Seconds the Failed display stays up before Update closes the panel.
    /// </summary>
    const float KFailedDispTime = 1.0f;
    /// <summary>
    /// Seconds between steps of the recording bar animation.
    /// </summary>
    const float KAnimExTime = 0.2f;

    // 界面
    UISprite m_iconFrame;
    UISprite m_icon;
    UILabel m_desc;
    UILabel m_val;

    // 状态
    public enum TState
    {
        /// <summary>
        /// Starting value before Awake runs; SetState has no case for None or End, so either one
        /// leaves an empty sprite name and caption.
        /// </summary>
        None = -1,
        Recording,
        Option,
        Failed,
        End,
        /// <summary>
        /// The names ChatPanel sets while the finger is down: Normal while recording, Cancel once it
        /// has moved far enough to cancel (the Option display).
        /// </summary>
        Normal = Recording,
        Cancel = Option,
    }

    TState m_state = TState.None;
    /// <summary>
    /// The setter skips SetState when the value is unchanged, so assigning the same state again
    /// does not restart the animation or reset the widgets.
    /// </summary>
    public TState state
    {
        get 
        { 
            return m_state; 
        }
        set
        {
            if (m_state != value)
                SetState(value);
        }
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    private void SetState(TState val)
    {
        // States without a case fall through with empty strings and white text.
        m_state = val;

        string sprInfo = string.Empty;
        string descInfo = string.Empty;
        Color descColor = Color.white;
        switch(m_state)
        {
            case TState.Recording:
                // Entering Recording restarts the animation cycle, but the elapsed time shown
                // comes from m_recordStartTime, which Awake and Open set.
                m_animIndex = 0;
                m_recordTimer = 0.0f;
                sprInfo = "voice_re";
                descInfo = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_recording);
                descColor = Color.white;
                break;
            case TState.Option:
                sprInfo = "voice_ca";
                descInfo = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_option);
                descColor = Color.red;
                break;
            case TState.Failed:
                sprInfo = "voice_war";
                descInfo = Locale.TextManager.GetText_S(Locale.TextDef.chat_audio_state_failed);
                descColor = Color.white;
                break;
        }

        // 描述
        if(m_desc)
        {
            m_desc.text = descInfo;
            m_desc.color = descColor;
        }

        // 图标
        if(m_icon)
        {
            // Recording puts the icon back at the position captured in Awake, and every other
            // state moves it to the local origin.
            m_icon.transform.localPosition = ((int)m_state == (int)TState.Recording ) ? m_iconOriPos : Vector3.zero;
            UISpriteData spData = m_icon.atlas.GetSprite(sprInfo);
            m_icon.spriteName = sprInfo;
            // If the atlas has no sprite by that name, such as the empty name from None or End,
            // the icon keeps its old size.
            if (spData != null)
            {
                m_icon.width = spData.width;
                m_icon.height = spData.height;
            }
        }

        // 录制亮条
        if (m_iconFrame)
            m_iconFrame.gameObject.SetActive(m_state == TState.Recording);

        // 计时文本
        if (m_val)
            m_val.gameObject.SetActive(m_state == TState.Recording);

        // 动画
        for (int i = 0; i < m_anims.Count; i++)
        {
            m_anims[i].gameObject.SetActive(false);
        }
    }
#region
    Vector3 m_iconOriPos = Vector3.zero;
    float m_timer = 0.0f;

    float m_recordStartTime = 0.0f;
    float m_recordTimer = 0.0f;     // 动画计时器
    /// <summary>
    /// Caps the elapsed time that is shown and divides it for the progress fill; Open overwrites it
    /// with the caller's maxTime.
    /// </summary>
    float KMaxTime = 15.0f;

    List<Transform> m_anims = new List<Transform>();
    int m_animIndex = 0;            // 动画索引
    #endregion

    /// <summary>
    /// Reuses an existing panel if there is one. Reusing does not rerun Awake, so the start time
    /// and state are reset here.
    /// </summary>
    public static AudioRecordPanel Open(float maxTime)
    {
        AudioRecordPanel p = UIManager.Instance.FindUISceneByType<AudioRecordPanel>();
        if(p == null)
        {
            p = UIManager.Instance.OpenScene<AudioRecordPanel>("UI/Panel/ChatSystem/AudioRecordPanel", true);
        }else
        {
            p.gameObject.SetActive( true );
            p.m_recordStartTime = Time.time;
            p.SetState(TState.Recording);
        }

        // Set after both branches, so a new panel and a reused one both get the caller's limit.
        p.KMaxTime = maxTime;
        return p;
    }

    public static void Close()
    {
        AudioRecordPanel p = UIManager.Instance.FindUISceneByType<AudioRecordPanel>();
        if (p != null)
        {
            // Closing goes through OnClose, the same path as the timed close after Failed.
            p.OnClose(null);
        }
    }

    void Awake()
    {
        // The elapsed time counts from when the panel is created; Open resets it when the panel is reused.
        m_recordStartTime = Time.time;
        Transform tf = null;
        tf = transform.FindChild("Anchor/Desc");
        if (tf) m_desc = tf.GetComponent<UILabel>();
        tf = transform.FindChild("Anchor/Time");
        if (tf) m_val = tf.GetComponent<UILabel>();
        tf = transform.FindChild("Anchor/Timer");
        if (tf) m_iconFrame = tf.GetComponent<UISprite>();     
        if (m_iconFrame) m_iconFrame.fillAmount = 0.0f;     // 进度条
        tf = transform.FindChild("Anchor/Icon");
        if (tf)     // icon
        {
            m_icon  = tf.GetComponent<UISprite>();
            m_iconOriPos = tf.localPosition;
        }
        tf = transform.FindChild("Anchor/Record");         // 动画
        if(tf)
        {
            // Each child of Record becomes one animation bar, in child order, and starts hidden.
            for(int i = 0; i < tf.childCount; i++)
            {
                m_anims.Add(tf.GetChild(i));
                m_anims[i].gameObject.SetActive(false);
            }
        }
        SetState(TState.Recording);
    }

    void Update()
    {
        if (m_state == TState.Failed)    // 失败，显示的时间已经到，自动关闭
        {
            // Counts only while the state is Failed.
            m_timer += Time.deltaTime;
            if (m_timer > KFailedDispTime)
                OnClose(null);
        }
        else if (m_state == TState.Recording)
        {
            m_recordTimer += Time.deltaTime;
            if (m_recordTimer > KAnimExTime)        // 动画
            {
                m_recordTimer = 0.0f;
                m_animIndex++;
                // The index runs from 0 to the bar count. For example, with 4 bars it steps 0 to 4
                // and back to 0, showing none, then one, two, three, all four, then none again.
                if (m_animIndex > m_anims.Count)
                    m_animIndex = 0;
                for (int i = 0; i < m_anims.Count; i++)
                    m_anims[i].gameObject.SetActive(i < m_animIndex);
            }
            // Elapsed time is taken from Time.time and not from summed frame deltas, then clamped.
            // For example, with KMaxTime 15 and 6 seconds elapsed, the fill is 0.4 and the text
            // reads "6.00'".
            float timer = Time.time - m_recordStartTime;
            timer = (timer > KMaxTime) ? KMaxTime : timer;
            // 计时进度条
            if (m_iconFrame)
                m_iconFrame.fillAmount = (float)timer / KMaxTime;   
            // 计时文字
            if (m_val)
                m_val.text = timer.ToString("f2") + "'";
        }
    }

    private void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
