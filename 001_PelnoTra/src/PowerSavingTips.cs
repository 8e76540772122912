/*
 * Shows a power-saving overlay as a UI scene. Open reuses an existing instance or loads the
 * prefab. Close, or a click on the frame, closes it through UIManager. The static
 * m_isOpenPowerSaving flag records whether the feature is on, and turning it off also closes any
 * open overlay. While the overlay is open, Update slowly fades the frame in.
 */
using Common;
using UnityEngine;

class PowerSavingTips : UIScene
{
    /// <summary>
    /// Static, so the setting is shared by every instance and outlives the scene; Open itself does
    /// not read it.
    /// </summary>
    public static bool m_isOpenPowerSaving = true;

    // 眠りモードに化するシーン
    public static PowerSavingTips Open()
    {
        PowerSavingTips instance = UIManager.Instance.FindUISceneByType<PowerSavingTips>();
        if (instance == null)
        {
            instance = UIManager.Instance.OpenScene<PowerSavingTips>("UI/Panel/MainPanel/PowerSavingTips");
        }
        else
        {
            // An existing but hidden instance is reactivated rather than opened a second time.
            instance.gameObject.SetActive(true);
        }
        return instance;
    }

    public static void SetPowerSavingState(bool state)
    {
        m_isOpenPowerSaving = state;
        if (!m_isOpenPowerSaving)
        {
            PowerSavingTips.Close();
        }
    }

    // 眠りモードから戻るシーン
    public static void Close()
    {
        PowerSavingTips instance = UIManager.Instance.FindUISceneByType<PowerSavingTips>();
        if (instance != null)
        {
            instance.OnClose();
        }
    }

    void Awake()
    {
        // set the content
        {
            Transform desTrans = transform.FindChild("Anchor/Bg/Label");
            UILabel desLabel = desTrans == null ? null : desTrans.GetComponent<UILabel>();
            if (desLabel)
            {
                desLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.Text430385);
            }
        }

        // 点击事件
        {
            Transform mObjTrans = transform.FindChild("Anchor/Frame");
            if (mObjTrans)
            {
                m_frame = mObjTrans.GetComponent<UISprite>();
                if (m_frame)
                {
                    // The frame starts fully transparent. Update raises its alpha by 0.001 each
                    // frame, so it reaches full opacity after about 1000 frames, around 33 seconds
                    // at 30 frames per second.
                    m_frame.alpha = 0;
                }

                UIEventListener uiEvent = UIEventListener.Get(mObjTrans.gameObject);
                uiEvent.onClick += OnClose;
            }
        }
    }

    UISprite m_frame = null;
    void Update()
    {
        if(m_frame != null)
        {
            int time = Application.targetFrameRate;
            if (m_frame.alpha < 1)
            {
                m_frame.alpha = m_frame.alpha + 0.001f;
            }
        }
    }

    void OnClose()
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    void OnClose(GameObject go)
    {
        OnClose();
    }
}
