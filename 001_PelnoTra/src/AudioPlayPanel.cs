/*
 * Shows a short-lived popup with a countdown next to a given object, and lowers the master sound
 * volume while it is open. Open reuses an existing instance or loads the prefab, then Setup stores
 * the duration and places the popup. Update counts the timer down each frame and closes the panel
 * once it drops below zero. Awake saves the current master volume scale before setting it to 0.2,
 * and OnClose puts the saved value back, so the two steps must stay paired.
 */
using UnityEngine;
using Common;

class AudioPlayPanel : UIScene
{
    UISprite m_icon;
    UILabel m_desc;

    float m_timer;
    float m_volumeScale = 1.0f;

    public static AudioPlayPanel Open(float len,GameObject go)
    {
        AudioPlayPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<AudioPlayPanel>();
        // Awake runs only once per instance, so reactivating an existing panel keeps the volume
        // scale saved when it was first created.
        if (instance == null)
            instance = Singleton<UIManager>.Instance.OpenScene<AudioPlayPanel>("UI/Panel/ChatSystem/AudioPlayPanel", false, true, true);
        else
            instance.gameObject.SetActive(true);
        instance.Setup(len,go);
        return instance;
    }

    public static void Close()
    {
        AudioPlayPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<AudioPlayPanel>();
        if (instance != null)
        {
            instance.OnClose(null);
        }
    }

    void Awake()
    {
        Transform desc = transform.FindChild("Anchor/Desc");
        m_desc = (desc == null) ? null : desc.GetComponent<UILabel>();

        Transform icon = transform.FindChild("Anchor/Icon");
        m_icon = (icon == null) ? null : icon.GetComponent<UISprite>();

        m_volumeScale = UniSoundSystem.sharedInstance.GetMasterVolumeScale();
        UniSoundSystem.sharedInstance.SetMasterVolumeScale(0.2f);
    }

    void Setup(float val,GameObject go )
    {
        m_timer = val;
        if (m_desc)
        {
            // The timer is shown with two decimals and a trailing apostrophe, so 3.5 seconds reads
            // 3.50'.
            m_desc.text = m_timer.ToString("f2") + "'";
            m_desc.color = Color.green;
        }
        Reposition(go);
    }

    void Reposition(GameObject go)
    {
        UISprite bg = transform.FindChild("Anchor/BG").GetComponent<UISprite>();
        if (go != null && bg)
        {
            // The background size is divided by the UIRoot pixel adjustment to get screen pixels,
            // and the popup is moved one background width right and 0.6 of its height up from the
            // anchor's screen point.
            float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(base.gameObject);
            Vector3 targetPos      = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
            float bgWidth          = bg.width / pixelSizeAdjustment;
            float bgHeight         = bg.height / pixelSizeAdjustment;

            targetPos.x += bgWidth;
            targetPos.y += bgHeight * 0.6f;

            // The popup is centred on targetPos, so each edge check uses half its size; for
            // example a 200-pixel-wide background at x 2000 on a 1920-wide screen is pulled back
            // to 1820.
            if (targetPos.x - bgWidth / 2 < 0)
            {
                targetPos.x = bgWidth / 2;
            }
         
            if (targetPos.x + bgWidth / 2 > Screen.width)
            {
                targetPos.x = Screen.width - bgWidth / 2;
            }

            if (targetPos.y - bgHeight / 2 < 0)
            {
                targetPos.y = bgHeight / 2;
            }
         
            if (targetPos.y + bgHeight / 2 > Screen.height)
            {
                targetPos.y = Screen.height - bgHeight / 2;
            }

            transform.position = UICamera.currentCamera.ScreenToWorldPoint(targetPos);

        }
        else
        {
            // With no anchor object the popup goes to the screen centre.
            Vector3 targetPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            transform.position = UICamera.currentCamera.ScreenToWorldPoint(targetPos);
        }
    }

    void Update()
    {
        m_timer -= Time.deltaTime;
        if (m_timer < 0)
        {
            OnClose(null);
        }

        if (m_desc)
        {
            m_desc.text = m_timer.ToString("f2") + "'";
        }
    }

    void OnClose(GameObject go)
    {
        UniSoundSystem.sharedInstance.SetMasterVolumeScale(m_volumeScale);
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
}
