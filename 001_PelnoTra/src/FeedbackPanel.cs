/*
 * Shows a feedback form where the player picks a category from a popup list, types text and sends
 * it to the server as a U2GS_PlayerCoupleBack message. Open and Close find the existing panel
 * through UIManager, and Awake wires the child widgets before filling the popup from the
 * UserFeedbackType table. Sends are rate-limited through static fields, so the limit carries over
 * when the panel is closed and opened again.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Locale;
using Common;

/// <summary>
/// 意见反馈面板
/// </summary>
class FeedbackPanel : UIScene
{
    const int k_maxSubmitIn30Min = 3;
    /// <summary>
    /// Length of the rate-limit window, compared against differences of Time.time, so it is
    /// measured in seconds of game time.
    /// </summary>
    const float k_maxTimeInternal = 30;
    const int k_maxWord = 255;
    /// <summary>
    /// Time of the first send in the current window, not of the latest one; OnSubmit sets it only
    /// when the count goes from 0 to 1.
    /// </summary>
    static float s_lastSumitTime;
    static int s_submitCountIn30Min = 0;
    PopupList m_popList;

    List<string> m_types = new List<string>();
    /// <summary>
    /// -1 means no category has been chosen yet, and OnSubmit does nothing until OnOption sets a
    /// valid index.
    /// </summary>
    int m_curTypeIndex = -1;
    UILabel m_typeLabel;
    UILabel m_wordNum;
    UIInput m_input;

    public static FeedbackPanel Open()
    {
        // When the Log_Upload switch is on, no panel is opened and callers get null, so they must
        // check the result.
        if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(EnumSystemSwitch.Log_Upload) == true)
            return null;
        // Reuses a panel that was only deactivated instead of loading the prefab a second time.
        FeedbackPanel feedback = Singleton<Common.UIManager>.Instance.FindUISceneByType<FeedbackPanel>();
        if (feedback == null)
        {
            feedback = Singleton<Common.UIManager>.Instance.OpenScene<FeedbackPanel>("UI/Panel/Feedback/FeedbackPanel");
        }
        else
        {
            feedback.gameObject.SetActive(true);
        }
        return feedback;
    }

    public static void Close()
    {
        FeedbackPanel feedback = Singleton<Common.UIManager>.Instance.FindUISceneByType<FeedbackPanel>();
        if (feedback != null)
            feedback.OnClose(null);
    }

    /// <summary>
    /// InitEvent must run before InitTypes, because InitTypes fills m_popList, which InitEvent
    /// looks up.
    /// </summary>
    void Awake()
    {
        InitEvent();

        InitTypes();
    }

    void InitEvent()
    {
        Transform closeTransform = this.transform.FindChild("Anchor/Close");
        if (closeTransform)
        {
            UIEventListener listener = UIEventListener.Get(closeTransform.gameObject);
            listener.onClick += OnClose;
        }

        Transform logTransform = this.transform.FindChild("Anchor/Log");
        if (logTransform)
        {
            UIEventListener listener = UIEventListener.Get(logTransform.gameObject);
            listener.onClick += OnClickLogPanel;

            // The log button is shown only while the Log_Upload switch is off.
            bool bShowLogBtn = !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(EnumSystemSwitch.Log_Upload);

            logTransform.gameObject.SetActive(bShowLogBtn);
        }

        Transform subTransform = this.transform.FindChild("Anchor/Submit");
        if (subTransform)
        {
            UIEventListener listener = UIEventListener.Get(subTransform.gameObject);
            listener.onClick += OnSubmit;
        }

        Transform inputTransform = this.transform.FindChild("Anchor/Content/Input");
        if (inputTransform)
        {
            m_input = inputTransform.GetComponent<UIInput>();
            if (m_input != null)
            {
                EventDelegate.Add(m_input.onChange, new EventDelegate.Callback(OnInputChanged));
            }
        }

        Transform wordTransform = this.transform.FindChild("Anchor/Content/Word");
        if (wordTransform)
        {
            m_wordNum = wordTransform.GetComponent<UILabel>();
            if (m_wordNum)
            {
                // Starts the counter at zero characters; OnInputChanged keeps it current as the
                // text changes.
                m_wordNum.text = "0/" + k_maxWord;
            }
        }

        Transform descTransform = this.transform.FindChild("Anchor/Content/Desc");
        if (descTransform)
        {
            UILabel label = descTransform.GetComponent<UILabel>();
            if (label)
            {
                label.text = TextManager.GetText_S(TextDef.UserFeedback_Content);
            }
        }

        Transform popTransform = this.transform.FindChild("Anchor/Type/Option");
        if (popTransform)
        {
            m_popList = popTransform.GetComponent<PopupList>();
            m_popList.changed += new PopupList.OnChangedOptionDelegate(OnOption);
        }

        Transform typeTransform = this.transform.FindChild("Anchor/Type/Label");
        if (typeTransform)
        {
            m_typeLabel = typeTransform.GetComponent<UILabel>();
        }
    }

    void InitTypes()
    {
        List<int> types = Database.UserFeedbackType.GetKeys(true);

        for (int i = 0; i < types.Count; i++)
        {
            // Options are stored in the key order returned by GetKeys, so a popup index is also an
            // index into m_types.
            m_types.Add(Database.UserFeedbackType.Get(types[i]).Desc);
        }

        m_popList.SetOptions(m_types, PopupList.Expanding.Down);
    }

    void OnOption(int index, GameObject option)
    {
        m_curTypeIndex = index;

        if (m_typeLabel)
        {
            m_typeLabel.text = m_types[index];
        }
    }

    void OnSubmit(GameObject go)
    {
        // Resets the window once more than k_maxTimeInternal has passed since its first send.
        // Example: sends at 0, 10 and 20 fill the window, a try at 25 is refused, and at 31 the
        // count returns to 0 because 31 - 0 > 30.
        if (Time.time - s_lastSumitTime > k_maxTimeInternal)
        {
            s_submitCountIn30Min = 0;
        }

        if (s_submitCountIn30Min >= k_maxSubmitIn30Min)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.Equip_SubmitFrequency));
            return;
        }

        if (m_curTypeIndex >= 0 && m_curTypeIndex < m_types.Count
            && m_input != null)
        {
            // Text of 9 characters or of 256 is refused with the same prompt text used as the
            // form's description; 10 to 255 characters pass.
            if (m_input.value.Length < 10 || m_input.value.Length > k_maxWord)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                    , TextManager.GetText_S(TextDef.UserFeedback_Content));

                return;
            }

            U2GS_PlayerCoupleBack msg = new U2GS_PlayerCoupleBack();
            // The category sent is the popup index plus one, so the first option is sent as 1.
            msg.m_cbType = (uint)(m_curTypeIndex + 1);
            msg.m_cbContent = m_input.value;

            Networker.Instance.SendMessage(msg);

            // The text is cleared and the count raised only after sending, so refused attempts do
            // not use up the limit.
            m_input.value = string.Empty;
            ++s_submitCountIn30Min;
            if (s_submitCountIn30Min == 1)
            {
                s_lastSumitTime = Time.time;
            }

            OnClose(null);
        }
    }

    void OnInputChanged()
    {
        if (m_wordNum)
            m_wordNum.text = m_input.value.Length + "/" + k_maxWord;
    }

    void OnClose(GameObject go)
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this);
    }

    void OnClickLogPanel(GameObject go)
    {
        LogReportPanel.Open();
    }
}
