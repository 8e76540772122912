/*
 * Shows the chat channel toggles for refusing messages per channel and sends each change to the
 * game settings. Open finds or opens the panel and passes it the settings array; SetSetting keeps
 * that array, and InitSetting binds five child toggles, each carrying its channel number as the
 * click listener parameter. OnSetting flips the entry, updates the check sprite and sends the new
 * value as the matching server setting bit. The array is held by reference, so toggles also change
 * the caller's array.
 */
using UnityEngine;
using Common;

public class ChatSettingPanel : UIScene
{
    /// <summary>
    /// Check sprites indexed by ChatChannel value, so every bound channel value must be below 7.
    /// Entries for missing children stay null.
    /// </summary>
    UISprite[] m_sel = new UISprite[7];

    bool m_isChanged = false;
    bool[] m_setting;

    public static ChatSettingPanel Open(bool[] setting)
    {
        ChatSettingPanel scene = UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<ChatSettingPanel>("UI/Panel/ChatSystem/ChatSetting");
            // The panel is placed at z -5 only when it is created; a reused panel keeps its
            // position.
            scene.transform.localPosition = new Vector3(0, 0, -5);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }

        scene.SetSetting(setting);
        
        return scene;
    }

    /// <summary>
    /// True only when the panel exists and its own object is active; an inactive parent is not
    /// checked.
    /// </summary>
    public static bool IsOpen()
    {
        ChatSettingPanel scene = UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
        if (scene != null && scene.gameObject.activeSelf)
            return true;

        return false;
    }

    /// <summary>
    /// Does nothing when the panel was never opened.
    /// </summary>
    public static void Close()
    {
        ChatSettingPanel kChatSetting = UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
        if (kChatSetting != null)
        {
            kChatSetting.OnClose(null);
        }
    }

    /// <summary>
    /// Both the Close child and the Sprite child close the panel. These handlers are added once per
    /// instance, since Awake runs once.
    /// </summary>
    void Awake()
    {
        Transform tTrans = transform.FindChild("Close");
        if(tTrans != null)
        {
            UIEventListener closeButton = UIEventListener.Get(tTrans.gameObject);
            closeButton.onClick += OnClose;
        }

        tTrans = transform.FindChild("Sprite");
        if (tTrans != null)
        {
            UIEventListener closeButton = UIEventListener.Get(tTrans.gameObject);
            closeButton.onClick += OnClose;
        }
    }

    /// <summary>
    /// Runs on every Open, so reopening with a new array rebinds the sprites to its values.
    /// </summary>
    void SetSetting(bool[] setting)
    {
        m_isChanged = false;
        m_setting = setting;
        InitSetting();
    }

    /// <summary>
    /// Each block binds one channel. The listener parameter carries the channel number as a boxed
    /// int. Removing OnSetting before adding it keeps a reopened panel from firing it twice per
    /// click, and the Sel sprite shows the current value. The setting array must be long enough to
    /// index by each of these channel values.
    /// </summary>
    void InitSetting()
    {
        Transform tSystem = transform.FindChild("System");
        UISprite sprSystem = null;
        if (tSystem != null)
        {
            UIEventListener refuseSystem = UIEventListener.Get(tSystem.gameObject);
            refuseSystem.parameter = (int)ChatChannel.SYSTEM;
            refuseSystem.onClick -= OnSetting;
            refuseSystem.onClick += OnSetting;
            sprSystem = tSystem.FindChild("Select/Sel").GetComponent<UISprite>();
            if (sprSystem)
            {
                sprSystem.enabled = m_setting[(int)refuseSystem.parameter];
            }
        }
        m_sel[(int)ChatChannel.SYSTEM] = sprSystem;

        Transform tGuild = transform.FindChild("Guild");
        UISprite sprGuild = null;
        if (tGuild != null)
        {
            UIEventListener refuseGuild = UIEventListener.Get(tGuild.gameObject);
            // The Guild toggle maps to ChatChannel.CLIQUE, which OnSetting sends as the guild chat
            // bit.
            refuseGuild.parameter = (int)ChatChannel.CLIQUE;
            refuseGuild.onClick -= OnSetting;
            refuseGuild.onClick += OnSetting;
            sprGuild = tGuild.FindChild("Select/Sel").GetComponent<UISprite>();
            if (sprGuild)
            {
                sprGuild.enabled = m_setting[(int)refuseGuild.parameter];
            }
        }
        m_sel[(int)ChatChannel.CLIQUE] = sprGuild;

        Transform tPrivate = transform.FindChild("Private");
        UISprite sprPrivate = null;
        if (tPrivate != null)
        {
            UIEventListener refusePrivate = UIEventListener.Get(tPrivate.gameObject);
            refusePrivate.parameter = (int)ChatChannel.PRIVATE;
            refusePrivate.onClick -= OnSetting;
            refusePrivate.onClick += OnSetting;
            sprPrivate = tPrivate.FindChild("Select/Sel").GetComponent<UISprite>();
            if (sprPrivate)
            {
                sprPrivate.enabled = m_setting[(int)refusePrivate.parameter];
            }
        }
        m_sel[(int)ChatChannel.PRIVATE] = sprPrivate;

        Transform tTeam = transform.FindChild("Team");
        UISprite sprTeam = null;
        if (tTeam != null)
        {
            UIEventListener refuseTeam = UIEventListener.Get(tTeam.gameObject);
            refuseTeam.parameter = (int)ChatChannel.TEAM;
            refuseTeam.onClick -= OnSetting;
            refuseTeam.onClick += OnSetting;
            sprTeam = tTeam.FindChild("Select/Sel").GetComponent<UISprite>();
            if (sprTeam)
            {
                sprTeam.enabled = m_setting[(int)refuseTeam.parameter];
            }
        }
        m_sel[(int)ChatChannel.TEAM] = sprTeam;
        
        Transform tWorld = transform.FindChild("World");
        UISprite sprWorld = null;
        if (tWorld != null)
        {
            UIEventListener refuseWorld = UIEventListener.Get(tWorld.gameObject);
            refuseWorld.parameter = (int)ChatChannel.WORLD;
            refuseWorld.onClick -= OnSetting;
            refuseWorld.onClick += OnSetting;
            sprWorld = tWorld.FindChild("Select/Sel").GetComponent<UISprite>();
            if (sprWorld)
            {
                sprWorld.enabled = m_setting[(int)refuseWorld.parameter];
            }
        }
        m_sel[(int)ChatChannel.WORLD] = sprWorld;
    }
    
    /// <summary>
    /// The cast of the listener parameter relies on InitSetting having stored an int. For example,
    /// clicking the World toggle flips m_setting[WORLD] from false to true, shows its sprite and
    /// sends PlayerBitVar_WorldChatMsg with true. A channel outside the five cases changes the
    /// array but sends nothing.
    /// </summary>
    void OnSetting(GameObject go)
    {
        UIEventListener el = go.transform.GetComponent<UIEventListener>();
        if (el)
        {
            int cs = (int)el.parameter;
            m_setting[cs] = !m_setting[cs];
            if (m_sel[cs])
            {
                m_sel[cs].enabled = m_setting[cs];
            }

            switch ((ChatChannel)cs)
            {
                case ChatChannel.WORLD:
                    GameSettingData.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg, m_setting[(int)ChatChannel.WORLD], true);
                    break;
                case ChatChannel.PRIVATE:
                    GameSettingData.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg, m_setting[(int)ChatChannel.PRIVATE], true);
                    break;
                case ChatChannel.TEAM:
                    GameSettingData.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg, m_setting[(int)ChatChannel.TEAM], true);
                    break;
                case ChatChannel.CLIQUE:
                    GameSettingData.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg, m_setting[(int)ChatChannel.CLIQUE], true);
                    break;
                case ChatChannel.SYSTEM:
                    GameSettingData.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg, m_setting[(int)ChatChannel.SYSTEM], true);
                    break;
            }
        }
    }

    /// <summary>
    /// Shared by the static Close, which passes null, and both close buttons; the clicked object is
    /// not used.
    /// </summary>
    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }   
}
