/*
 * Panel for downloading resources in the background. Open only shows it when ResourcePatch reports
 * that a next resource set is available, and it reuses an existing instance before loading the
 * prefab. Awake wires the close, install and start buttons, and the start button toggles the
 * "EnableBGDownload" preference between 0 and 1. Every half second, Update polls ResourcePatch for
 * progress and step counts, then refreshes the bar, the percent, the description and which buttons
 * are visible.
 */
using System;
using UnityEngine;
using Common;
using Locale;

public class BackstageUpdatePanel : UIScene
{
    /// <summary>
    /// Last shown progress fraction. SetButtonState also reads it to decide when the install and
    /// start buttons appear.
    /// </summary>
    float progressValue = 0;
    Transform m_offsetTrs;
    UILabel m_progressValue;
    UISprite m_progressBar;
    UILabel m_desc;
    GameObject m_startBtn;
    GameObject m_installBtn;

    /// <summary>
    /// Returns the panel, or null when no next resource update is available.
    /// </summary>
    static public BackstageUpdatePanel Open()
    {
        if (ResourcePatch.canUpdateToNextRes())
        {
            BackstageUpdatePanel panel = UIManager.Instance.FindUISceneByType<BackstageUpdatePanel>();
            if (null == panel)
            {
                panel = UIManager.Instance.OpenScene<BackstageUpdatePanel>("UI/Panel/UpdatePanel/BackstageUpdatePanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }
        return null;
    }

    static public void Close()
    {
        BackstageUpdatePanel panel = UIManager.Instance.FindUISceneByType<BackstageUpdatePanel>();
        if (null != panel)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        m_offsetTrs = transform.FindChild("Anchor/Offset");
        m_progressValue = m_offsetTrs.FindChild("Item/Progress/Value").GetComponent<UILabel>();
        m_progressBar = m_offsetTrs.FindChild("Item/Progress/Bar").GetComponent<UISprite>();
        m_desc = m_offsetTrs.FindChild("Desc").GetComponent<UILabel>();
        m_startBtn = m_offsetTrs.FindChild("StartBtn").gameObject;
        m_installBtn = m_offsetTrs.FindChild("InstallBtn").gameObject;

        m_progressBar.fillAmount = 0;

        UIEventListener.Get(m_offsetTrs.FindChild("CloseBtn").gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this, true);
        };

        UIEventListener.Get(m_installBtn).onClick = delegate(GameObject _go)
        {
            ResourcePatch.checkWhetherCanUpdateToNextRes(_go);
        };

        UIEventListener.Get(m_startBtn).onClick = delegate(GameObject _go)
        {
            // The flag flips on each click and is saved, the caption is changed to match, and then
            // the background download is started.
            int enableBGDownload = PlayerPrefs.GetInt("EnableBGDownload", 0);
            if (0 == enableBGDownload)
            {
                enableBGDownload = 1;
                m_startBtn.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.SS_Locale_00002);
            }
            else
            {
                enableBGDownload = 0;
                m_startBtn.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.SS_Locale_00001);
            }
            PlayerPrefs.SetInt("EnableBGDownload", enableBGDownload);

            ResourcePatch.downloadBaseResByBackground();
        };

        // The caption shows SS_Locale_00001 unless the saved flag is 1, which matches the click
        // handler's toggle.
        m_startBtn.GetComponent<UILabel>().text = (PlayerPrefs.GetInt("EnableBGDownload", 0) != 1) ? TextManager.GetText_S(TextDef.SS_Locale_00001) : TextManager.GetText_S(TextDef.SS_Locale_00002);
    }

    /// <summary>
    /// Time of the last poll. It starts at 0, so the first frame after 0.5 seconds of game time
    /// triggers a refresh.
    /// </summary>
    float updateTime = 0;
    void Update()
    {
        float currentTime = Time.time;
        if (currentTime - updateTime > 0.5f)
        {
            updateTime = currentTime;

            SetProgressValue();
            SetButtonState();
        }
    }

    void SetProgressValue()
    {
        int updateState = 0;
        int max = 0;
        int current = 0;
        ResourcePatch.getUpdateState(out updateState, out current, out max);

        // The fraction is current divided by max. For example, 3 of 8 gives 0.375.
        float value = (float)current / (float)max;
        if (value != progressValue)
        {
            progressValue = value;

            // The percent is rounded by adding 0.5 and truncating, then clamped to 0–100. For
            // example, 0.375 becomes 37.5 + 0.5 = 38, shown as "38%".
            m_progressValue.text = (int)(MathLib.ClampAB((value * 100) + 0.5f, 0, 100)) + "%";
            m_progressBar.fillAmount = value;
        }
    }

    void SetButtonState()
    {
        int allState = 0;
        int curState = 0;
        int allSize = 0;
        ResourcePatch.getBackgroundDownloadState(out allState, out curState, out allSize);

        // An out-of-range step count is logged but not corrected, and the display still uses the
        // raw values.
        if (allState < curState)
        {
            ULogFile.sharedInstance.LogErrorEx("RunningLog", "Update state is wrong : curState({0}) > allState({1}) : ", curState, allState);
        }

        if (0 == allSize)
        {
            m_desc.text = string.Format(TextManager.GetText_S(TextDef.UIResourceUpdate_Message_18) + ":{0}/{1}", curState, allState);
        }
        else
        {
            // The size is in bytes and shown as whole megabytes by integer division. For example,
            // 157286400 is shown as 150MB.
            m_desc.text = string.Format(TextManager.GetText_S(TextDef.UIResourceUpdate_Message_18) + ":{0}/{1} ({2}MB)", curState, allState, allSize / 1024 / 1024);
        }

        // Install is shown once more than one step is done, or after the first step once progress
        // reaches 1. Start is hidden only when every step is done and progress is full.
        m_installBtn.SetActive((curState > 1) || ((curState == 1) && (progressValue >= 1.0f)));
        m_startBtn.SetActive(!((curState == allState) && (progressValue >= 1.0f)));
    }
};
