/*
 * Shows the result of an escort run for ten seconds, then asks the server to leave the map and
 * closes. Open finds or creates the instance and passes the server's result message to SetData.
 * SetData fills the totals, adds one row per plunder entry, and picks a win or fail title and text
 * from the escort type and end reason. Update counts down to m_endTime on unscaled time, and both
 * the timeout and the sure button end in ClosePanel. Start loads the win title texture
 * asynchronously.
 */
using UnityEngine;
using Common;
using Network;

public class EscortOverPanel : UIScene
{
    const string m_texturePath = "Textures/UI/Result_panel";

    public EscortOverPanel()
    {
    }

    /// <summary>
    /// An instance that is already open is re-activated, and SetData runs again with the new
    /// message.
    /// </summary>
    public static EscortOverPanel Open(Network.Messages.GS2U_EscortResult msg)
    {
        EscortOverPanel uiPanel = UIManager.Instance.FindUISceneByType<EscortOverPanel>();
        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<EscortOverPanel>("UI/Panel/EscortPanel/EscortOverPanel", false, true);
        }
        else
            uiPanel.gameObject.SetActive(true);
        
        uiPanel.SetData(msg);

        return uiPanel;

    }

    /// <summary>
    /// Vertical spacing in UI units between plunder rows, used by LoadEscortItemBar.
    /// </summary>
    int m_EscorItemHight = 40;
    GameObject m_normalMode;
    GameObject m_sureButton;
    GameObject m_WinPoint;
    GameObject m_FailPoint;

    GameObject m_EscortOverItem;
    GameObject m_EggsItem;
    GameObject m_AllEscortOverItem;
    GameObject m_EscortOverItemparent;

    UILabel m_normalCountDown;
    UILabel m_StaticLabel_0;

    string m_strReward = string.Empty;

    Network.Messages.GS2U_EscortResult m_GS2U_EscortResult;
    int m_curCount;
    int m_endTime;

    void Awake()
    {
        // The countdown starts in Awake and restarts in SetData, so reusing an existing instance
        // through Open resets the ten seconds.
        SetTime();

        m_normalMode = transform.Find("Anchor/Offset/NormalMode").gameObject;
        m_sureButton = transform.Find("Anchor/Offset/NormalMode/SureButton").gameObject;

        m_normalCountDown = this.transform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();
        m_StaticLabel_0 = transform.Find("Anchor/Offset/NormalMode/Bg/StaticLabel_0").GetComponent<UILabel>();
        // Stores the label text from the prefab before SetData can replace it with an end-reason
        // message.
        m_strReward = m_StaticLabel_0.text;

        m_WinPoint = transform.Find("Anchor/Offset/NormalMode/Point/WinPoint").gameObject;
        m_FailPoint = transform.Find("Anchor/Offset/NormalMode/Point/FailPoint").gameObject;

        m_EscortOverItemparent = transform.Find("Anchor/Offset/NormalMode/EscortOverItemparent").gameObject;
        m_EscortOverItem = transform.Find("Anchor/Offset/NormalMode/EscortOverItemparent/EscortOverItem").gameObject;
        // The row under the parent is only a template: LoadEscortItemBar clones it and shows the
        // clones.
        m_EscortOverItem.SetActive(false);
        m_EggsItem = transform.Find("Anchor/Offset/NormalMode/EggsItem").gameObject;
        m_AllEscortOverItem = transform.Find("Anchor/Offset/NormalMode/AllEscortOverItem").gameObject;

        UIEventListener.Get(m_sureButton).onClick += OnCloseHandler;
    }

    public void Start()
    {
        base.Start();

        // The callback looks up the panel again through UIManager instead of using this. If no
        // panel is found when the texture arrives, or the texture is null, the texture is unloaded
        // rather than kept.
        TextureLoader.AsyncLoadTexture(m_texturePath, delegate(Object retObject)
        {
            Texture2D mTexture = retObject as Texture2D;
            EscortOverPanel panel = UIManager.Instance.FindUISceneByType<EscortOverPanel>();
            if (panel != null && mTexture != null)
            {
                UITexture uiTexture = panel.transform.FindChild("Anchor/Offset/NormalMode/Point/WinPoint/WinTitlePoint/Title_Texture").GetComponent<UITexture>();
                if (uiTexture != null)
                {
                    uiTexture.gameObject.SetActive(true);
                    uiTexture.mainTexture = mTexture;
                }
                // The texture is recorded in the panel's m_dynaUsedTextures list, as EscortPanel
                // does with its map texture.
                panel.m_dynaUsedTextures.Add(mTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref mTexture);
            }
            return;
        });
    }

    public void SetData(Network.Messages.GS2U_EscortResult msg)
    {
        m_GS2U_EscortResult = msg;
        SetTime();

        // Both title groups are hidden first, so only the one that matches this result becomes
        // visible.
        m_WinPoint.SetActive(false);
        m_FailPoint.SetActive(false);

        if (m_GS2U_EscortResult != null && m_GS2U_EscortResult.m_rewards != null)
        {
            UILabel AllEscortOverNumValue;
            AllEscortOverNumValue = m_AllEscortOverItem.transform.Find("Value/Label").GetComponent<UILabel>();
            // Only the first reward entry is shown. A value of zero or less is drawn red, and
            // anything above zero is green.
            AllEscortOverNumValue.color = m_GS2U_EscortResult.m_rewards[0].m_money <= 0 ? Color.red : Color.green;
            AllEscortOverNumValue.text = m_GS2U_EscortResult.m_rewards[0].m_money.ToString();

            AllEscortOverNumValue = m_EggsItem.transform.Find("Value/Label").GetComponent<UILabel>();
            AllEscortOverNumValue.color = m_GS2U_EscortResult.m_rewards[0].m_perValue <= 0 ? Color.red : Color.green;
            AllEscortOverNumValue.text = m_GS2U_EscortResult.m_rewards[0].m_perValue.ToString();
        }

        UpdateRewardPanel(msg);

        // Escort types 1 and 2 share one win title. Type 3 uses another title and also replaces
        // the body text for end reasons 3 and 2. Any other end reason keeps the current body text.
        if (m_GS2U_EscortResult != null && m_GS2U_EscortResult.m_isSuccess)
        {
            m_WinPoint.SetActive(true);
            UILabel winTitle = m_WinPoint.transform.Find("WinTitlePoint/WinTitle").GetComponent<UILabel>();
            if (m_GS2U_EscortResult.m_escortType == 1 || m_GS2U_EscortResult.m_escortType == 2)
            {
                winTitle.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_0);
            }
            else if (m_GS2U_EscortResult.m_escortType == 3)
            {
                if(m_GS2U_EscortResult.m_endReason == 3)
                {
                    winTitle.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_1);
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_2);
                }
                else if(m_GS2U_EscortResult.m_endReason == 2)
                {
                    winTitle.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_1);
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_3);
                }
            }
        }
        else if (m_GS2U_EscortResult != null && !m_GS2U_EscortResult.m_isSuccess)
        {
            m_FailPoint.SetActive(true);
            UILabel failTitleLabel = m_FailPoint.transform.Find("FailTitle").GetComponent<UILabel>();
            // On failure, types 1 and 2 replace the body text for end reasons 3 and 2, while type
            // 3 does so for reasons 3 and 1. Type 3 with reason 3 uses the same text as the type 3
            // win case.
            if (m_GS2U_EscortResult.m_escortType == 1 || m_GS2U_EscortResult.m_escortType == 2)
            {
                failTitleLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_7);
                if (m_GS2U_EscortResult.m_endReason == 3)
                {
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_8);
                }
                else if (m_GS2U_EscortResult.m_endReason == 2)
                {
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_9);
                }
            }
            else if (m_GS2U_EscortResult.m_escortType == 3)
            {
                failTitleLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_4);
                if (m_GS2U_EscortResult.m_endReason == 3)
                {
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_2);
                }
                else if (m_GS2U_EscortResult.m_endReason == 1)
                {
                    m_StaticLabel_0.text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_10);
                }
            }
        }
    }

    void UpdateRewardPanel(Network.Messages.GS2U_EscortResult msg)
    {
        if (msg != null && msg.m_plunder != null)
        {
            // Plunder entries keep their list order, so entry i becomes the i-th row down.
            for (int i = 0; i < msg.m_plunder.Count; i++)
            {
                // Role names arrive as server strings and are localized before they are displayed.
                string name = Database.ServerStrings.Localize(msg.m_plunder[i].m_roleName);
                LoadEscortItemBar(i, msg.m_plunder[i].m_plunderMoney, name);
            }
        }
    }

    void LoadEscortItemBar(int index, long Num = 0, string name = "")
    {
        GameObject item = UnityEngine.Object.Instantiate(m_EscortOverItem) as GameObject;
        item.SetActive(true);
        item.transform.parent = m_EscortOverItemparent.transform;
        item.transform.localScale = Vector3.one;
        // Each clone sits index times m_EscorItemHight below the template. With the default of 40,
        // entry 2 lands 80 units lower.
        item.transform.localPosition = new Vector3(m_EscortOverItem.transform.localPosition.x, m_EscortOverItem.transform.localPosition.y - index * m_EscorItemHight, 0);

        UILabel uiValueNum = item.transform.Find("Value/Label").GetComponent<UILabel>();
        uiValueNum.color = Num <= 0 ? Color.red : Color.green;
        uiValueNum.text = Num.ToString();
        // With no name given, the clone keeps the description label it copied from the template.
        if (name != string.Empty)
        {
            UILabel uiDescribeName = item.transform.Find("Describel/Label").GetComponent<UILabel>();
            uiDescribeName.text = name;
        }
    }

    void SetTime()
    {
        int endTime = 10;//十秒后关闭页面

        SetEndTime(endTime);
    }

    void SetEndTime(int addEndTime)
    {
        // Unscaled time keeps the countdown running when Time.timeScale changes. The start time is
        // cut to whole seconds, so a start at 12.7 gives m_endTime 22 and the panel closes after
        // about 9.3 seconds.
        m_endTime = (int)Time.unscaledTime;
        m_endTime += addEndTime;
    }

    void Update()
    {
        CountDown();
    }

    void CountDown()
    {
        // The remaining count is worked out again every frame from m_endTime, so calling SetTime
        // again restarts the count without any other state.
        m_curCount = m_endTime - (int)Time.unscaledTime;
        if (m_curCount <= 0)
        {
            // The count is clamped to 0 before closing, so the label never shows a negative
            // number.
            m_curCount = 0;
            ClosePanel();
        }

        if (m_normalCountDown != null)
        {
            m_normalCountDown.text = m_curCount.ToString();
        }
    }

    public void OnCloseHandler(GameObject go)
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        // Closing always asks the server to leave the current copy map, whether the close came
        // from the timeout or from the sure button.
        Network.Messages.U2GS_LeaveCopyMap msg = new Network.Messages.U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);
        UIManager.Instance.CloseScene(this);

        m_GS2U_EscortResult = null;
    }
}
