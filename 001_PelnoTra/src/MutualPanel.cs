/*
 * Shows a pop-up menu of actions for one selected player. Open finds or creates the single panel
 * scene and stores the target's name, id, code, an option bitmask and an optional list of extra
 * captions. It builds one button for each configured TOption flag present in the mask, then one
 * button per extra caption, sizes the background to fit and places the panel next to a reference
 * object or at the screen centre. A click passes the choice to onOption, and Default runs the
 * built-in action if no handler is set or the handler returns false. The panel then closes.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

class MutualPanel : UIScene
{
    /// <summary>
    /// A handler returns true to mark the choice as handled, which skips Default. For extra
    /// options, ex is the index into the extra caption list; flag options always pass 0.
    /// </summary>
    public delegate bool OnOption(TOption opt, ulong id, ulong code, string name, int ex);
    /// <summary>
    /// Each real option is its own bit, so callers can combine them into one mask; for example, 1 |
    /// 2 = 3 shows AddFriend and Chat. Ex has no entry in s_opts, so a mask never produces an Ex
    /// button. All sets every non-sign bit, so it matches every configured flag. Mail, SendGift and
    /// InviteTeam reuse the values of existing options.
    /// </summary>
    public enum TOption
    {
        Ex = -1,
        None = 0,
        AddFriend = 1,
        Chat = 2,
        CheckInfo = 4,
        SendMail = 8,
        AddTeam = 16,
        ApplyInTeam = 32,
        Fly = 64,
        DelFriend = 128,
        BlackList = 256,
        SendFlower = 512,
        ApplyInGuild = 1024,
        All = int.MaxValue,
        Mail = SendMail,
        SendGift = SendFlower,
        InviteTeam = AddTeam,
    }
    /// <summary>
    /// Built lazily and shared by every instance. The flag buttons are created in the order this
    /// dictionary enumerates, and each entry carries the text id for its caption.
    /// </summary>
    private static Dictionary<TOption, OptConfig> s_opts;
    public OnOption onOption;
    private string m_selectName = string.Empty;
    private ulong m_selectID;
    private ulong m_code;
    private bool m_isLocalPlayer;
    private TOption m_opt;
    /// <summary>
    /// Only the low bits matter here, because each s_opts key is tested against this mask with a
    /// bitwise AND.
    /// </summary>
    private uint m_mask;
    private Transform m_close;
    private Transform m_name;
    private Transform m_option;
    private UISprite m_bg;

    private GameObject m_refObj;
    /// <summary>
    /// Base draw depth, taken from the background sprite in Init. Buttons draw at +10 and their
    /// labels at +20, so both stay above the background.
    /// </summary>
    private int m_depth = 5;
    private List<string> m_exOpt;
    private int m_exOptIndex = -1;

    #region 静态接口
    /// <summary>
    /// Reuses an open instance if one exists; otherwise it loads the prefab and moves it to z = -5.
    /// OnOpen must run afterwards, because only OnOpen fills the target fields and builds the
    /// buttons.
    /// </summary>
    public static MutualPanel Open(string name, ulong id, ulong code, uint mask, GameObject refObj = null, List<string> exOpt = null)
    {
        InitOptionConfig();
        MutualPanel panel = UIManager.Instance.FindUISceneByType<MutualPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<MutualPanel>("UI/Panel/ChatSystem/MutualPanel", false, true, true);
            panel.transform.localPosition = new Vector3(0, 0, -5);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.OnOpen(name, id, code, mask, refObj, exOpt);
        return panel;
    }
    /// <summary>
    /// Does nothing when no panel of this type is found.
    /// </summary>
    public static void Close()
    {
        MutualPanel panel = UIManager.Instance.FindUISceneByType<MutualPanel>();
        if (panel != null)
        {
            panel.OnClose();
        }
    }
    /// <summary>
    /// The second constructor argument is the localized text id that InitOptions turns into the
    /// button caption.
    /// </summary>
    private static void InitOptionConfig()
    {
        if (s_opts == null)
        {
            s_opts = new Dictionary<TOption, OptConfig>();
            s_opts.Add(TOption.AddFriend, new OptConfig(TOption.AddFriend, 5267));
            s_opts.Add(TOption.Chat, new OptConfig(TOption.Chat, 510456));
            s_opts.Add(TOption.CheckInfo, new OptConfig(TOption.CheckInfo, 398324));
            s_opts.Add(TOption.SendMail, new OptConfig(TOption.SendMail, 237873));
            s_opts.Add(TOption.AddTeam, new OptConfig(TOption.AddTeam, 484913));
            s_opts.Add(TOption.ApplyInTeam, new OptConfig(TOption.ApplyInTeam, 175205));
            s_opts.Add(TOption.Fly, new OptConfig(TOption.Fly, 288134));
            s_opts.Add(TOption.DelFriend, new OptConfig(TOption.DelFriend, 497691));
            s_opts.Add(TOption.BlackList, new OptConfig(TOption.BlackList, 169482));
            s_opts.Add(TOption.SendFlower, new OptConfig(TOption.SendFlower, 323865));
            s_opts.Add(TOption.ApplyInGuild, new OptConfig(TOption.ApplyInGuild, 325928));
        }
    }
    /// <summary>
    /// The stored values are set before the checks, but Init runs only when an active scene, its
    /// local player and that player's props all exist. m_isLocalPlayer compares the local role id
    /// with the selected id, and it decides later whether clicks are refused.
    /// </summary>
    private void OnOpen(string name, ulong id, ulong code, uint mask, GameObject refObj, List<string> exOpt = null)
    {
        m_refObj = refObj;
        m_selectName = name;
        m_selectID = id;
        m_code = code;
        m_mask = mask;
        m_exOpt = exOpt;
        var scene = WorldState.activeScene;
        if (scene == null)
            return;
        var prop = scene.GetLocalPlayer();
        if (prop == null)
            return;
        if (prop.props == null)
            return;
        m_isLocalPlayer = prop.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == m_selectID;
        Init();
    }
    private void Init()
    {
        m_close = transform.FindChild("Anchor/Close");
        UIButton closeBtn = m_close.GetComponent<UIButton>();
        EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(OnClose));
        UILabel nameLabel = transform.FindChild("Anchor/Name").GetComponent<UILabel>();
        if (nameLabel != null)
        {
            nameLabel.text = m_selectName;
            m_name = nameLabel.transform;
        }
        GameObject bgObj = transform.FindChild("Anchor/BackSprite").gameObject;
        m_bg = bgObj == null ? null : bgObj.GetComponent<UISprite>();
        // Falls back to depth 110 when the background has no UISprite.
        m_depth = m_bg == null ? 110 : m_bg.depth;
        BoxCollider bgBxc = UnityUtils.RequireComponent<BoxCollider>(bgObj);
        float config = UIRoot.GetPixelSizeAdjustment(this.gameObject);
        // The collider is twice the screen size in UI units, so a click anywhere outside the
        // buttons lands on the background and closes the panel. For example, a 1920-wide screen
        // with an adjustment of 1 gives a width of 3840.
        bgBxc.size = new Vector3(Screen.width * config * 2.0f, Screen.height * config * 2.0f);
        UIEventListener bgListener = UIEventListener.Get(bgObj);
        bgListener.onClick = OnClickBg;
        InitOptions();
        Reposition();


    }
    private void InitOptions()
    {
        if (s_opts == null)
        {
            InitOptionConfig();
        }
        m_option = transform.FindChild("Anchor/Option");
        UIGrid grid = m_option.GetComponent<UIGrid>();
        //清空
        while (m_option.childCount > 0)
        {
            // DestroyImmediate lowers childCount at once. Plain Destroy is deferred, so the while
            // loop would never end.
            GameObject.DestroyImmediate(m_option.GetChild(0).gameObject);
        }
        int i = 0;
        foreach (var item in s_opts)
        {
            uint flag = (uint)item.Key;
            // For example, with m_mask = 0x24, only CheckInfo (4) and ApplyInTeam (32) pass this
            // test.
            if ((flag & m_mask) > 0)
            {
                GameObject opt = NGUITools.AddChild(m_option.gameObject);
                opt.name = item.Key.ToString();
                // This is a first placement; grid.repositionNow at the end lets the UIGrid lay the
                // buttons out again.
                opt.transform.localPosition = new Vector3(0, i * grid.cellHeight, 0);
                opt.AddComponent<UIButtonColor>();
                UISprite optsp = opt.AddComponent<UISprite>();
                UIResourPath.SetAllSprite(ResourceType.Public, optsp, "List_button1_2");
                optsp.width = (int)grid.cellWidth;
                // Each button is 5 units shorter than its cell, which leaves a gap between rows.
                optsp.height = (int)grid.cellHeight - 5;
                optsp.type = UISprite.Type.Sliced;
                optsp.depth = m_depth + 10;
                BoxCollider optbxc = opt.AddComponent<BoxCollider>();
                optbxc.size = new Vector3(optsp.width, optsp.height);
                UIEventListener uevl = opt.AddComponent<UIEventListener>();
                // The flag is stored as a boxed uint, and OnSelectOption unboxes it as uint, so
                // both types must match.
                uevl.parameter = flag;
                uevl.onClick = OnSelectOption;
                GameObject optLabelObj = NGUITools.AddChild(opt);
                optLabelObj.name = "Label";
                UILabel optLabel = optLabelObj.AddComponent<UILabel>();
                UIResourPath.SetFontSkin(optLabel, TBoldFontType.Button);
                optLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                optLabel.width = 200;
                optLabel.height = 56;
                optLabel.depth = m_depth + 20;
                optLabel.text = Locale.TextManager.GetText_S(item.Value.txtID);
                i++;
            }
        }
        if (m_exOpt != null)
        {
            for (int j = 0; j < m_exOpt.Count; ++j)
            {
                GameObject opt = NGUITools.AddChild(m_option.gameObject);
                opt.name = "ex_" + j.ToString();
                // Extra buttons continue below the i flag buttons already placed.
                opt.transform.localPosition = new Vector3(0, (i + j) * grid.cellHeight, 0);
                opt.AddComponent<UIButtonColor>();
                UISprite optsp = opt.AddComponent<UISprite>();
                UIResourPath.SetAllSprite(ResourceType.Public, optsp, "List_button1_2");
                optsp.width = (int)grid.cellWidth;
                optsp.height = (int)grid.cellHeight - 5;
                optsp.type = UISprite.Type.Sliced;
                optsp.depth = m_depth + 10;
                BoxCollider optbxc = opt.AddComponent<BoxCollider>();
                optbxc.size = new Vector3(optsp.width, optsp.height);
                UIEventListener uevl = opt.AddComponent<UIEventListener>();
                // Stored as a boxed int, to match the (int) unbox in OnSelectOptionEx.
                uevl.parameter = j;
                uevl.onClick = OnSelectOptionEx;
                GameObject optLabelObj = NGUITools.AddChild(opt);
                optLabelObj.name = "Label";
                UILabel optLabel = optLabelObj.AddComponent<UILabel>();
                UIResourPath.SetFontSkin(optLabel, TBoldFontType.Button);
                optLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                optLabel.depth = m_depth + 20;
                optLabel.text = m_exOpt[j];
            }
        }
        // Leaves 1.2 extra rows for the name and margins. For example, 3 buttons with cellHeight
        // 60 give 60 * 4.2 = 252.
        float mHeight = grid.cellHeight * (m_option.childCount + 1.2f);
        Resize(mHeight, grid.cellHeight);
        grid.repositionNow = true;

    }
    /// <summary>
    /// Positions are relative to the panel centre. The name sits 0.4 cell below the top edge, the
    /// close button sits 20 units below it, and the option list shifts down 0.3 cell.
    /// </summary>
    private void Resize(float height, float cellHeight)
    {
        if (m_bg)
        {
            m_bg.height = (int)height;
        }
        if (m_name)
        {
            m_name.transform.localPosition = new Vector3(0, height / 2.0f - cellHeight * 0.4f, 0);

        }
        if (m_close)
        {
            m_close.localPosition = new Vector3(m_close.localPosition.x, height / 2.0f - 20, 0);
        }
        if (m_option)
        {
            m_option.localPosition = new Vector3(0f, -cellHeight * 0.3f, 0);
        }
    }
    /// <summary>
    /// With a reference object, the background size is divided by the pixel adjustment to get
    /// screen pixels. The panel goes to the left of a reference in the right half of the screen and
    /// to the right otherwise, drops by half its height, and is then clamped inside the screen. For
    /// example, on a 1280-wide screen with width 300 and reference x 1000: 1000 - (300 + 90) * 0.5
    /// = 805, and the right edge at 955 needs no clamp.
    /// </summary>
    private void Reposition()
    {
        if (m_refObj != null && m_bg)
        {
            float config = UIRoot.GetPixelSizeAdjustment(this.gameObject);
            Vector3 refObjScrPos = UICamera.currentCamera.WorldToScreenPoint(m_refObj.transform.position);
            float width = m_bg.width / config;
            float height = m_bg.height / config;
            if (refObjScrPos.x > Screen.width / 2)
            {
                refObjScrPos.x -= (width + 90 / config) * 0.5f;
            }
            else
            {
                refObjScrPos.x += width * 0.5f;
            }
            refObjScrPos.y -= height * 0.5f;
            if (refObjScrPos.x - width / 2.0f < 0)
            {
                refObjScrPos.x = width / 2.0f;
            }
            if (refObjScrPos.x + width / 2.0f > Screen.width)
            {
                refObjScrPos.x = Screen.width - width / 2.0f;
            }
            if (refObjScrPos.y - height / 2.0f < 0)
            {
                refObjScrPos.y = height / 2.0f;
            }
            if (refObjScrPos.y + height / 2.0f > Screen.height)
            {
                refObjScrPos.y = Screen.height - height / 2.0f;
            }
            this.transform.position = UICamera.currentCamera.ScreenToWorldPoint(refObjScrPos);
        }
        else
        {
            // Without a reference object or background sprite, the panel is centred on the screen.
            Vector3 scrPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            this.transform.position = UICamera.currentCamera.ScreenToWorldPoint(scrPos);
        }

    }

    #endregion
    private void OnClose()
    {
        UIManager.Instance.CloseScene(this, true);
    }
    private void OnClickBg(GameObject go)
    {
        OnClose();
    }
    /// <summary>
    /// When the target is the local player, only a prompt is shown and the panel stays open.
    /// Otherwise the stored flag is cast back to TOption and passed to the handler, Default runs as
    /// needed, and the panel closes.
    /// </summary>
    private void OnSelectOption(GameObject go)
    {
        if (m_isLocalPlayer)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.chat_can_not_opt_lp_self));

        }
        else
        {
            UIEventListener uiev = go.GetComponent<UIEventListener>();
            uint value = (uint)uiev.parameter;
            m_opt = (TOption)(int)value;
            if (onOption == null || !onOption.Invoke(m_opt, m_selectID, m_code, m_selectName, 0))
            {
                Default();
            }
            OnClose();
        }

    }
    /// <summary>
    /// Works like OnSelectOption, but always reports TOption.Ex and passes the caption index as ex.
    /// Default has no Ex case, so an unhandled extra option does nothing.
    /// </summary>
    private void OnSelectOptionEx(GameObject go)
    {
        if (m_isLocalPlayer)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.chat_can_not_opt_lp_self));
        }
        else
        {
            UIEventListener uiev = go.GetComponent<UIEventListener>();
            int value = (int)uiev.parameter;
            m_opt = TOption.Ex;
            if (onOption == null || !onOption.Invoke(m_opt, m_selectID, m_code, m_selectName, value))
            {
                Default();
            }
            OnClose();
        }
    }
    /// <summary>
    /// Runs the built-in action for m_opt through the relevant manager. Options without a case,
    /// such as ApplyInGuild and Ex, do nothing.
    /// </summary>
    private void Default()
    {
        switch (m_opt)
        {
            case TOption.AddFriend:
                if (!string.IsNullOrEmpty(m_selectName))
                {
                    FriendsManager.Instance.Send_AddFriend(m_selectName);
                }
                break;
            case TOption.AddTeam:
                TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_Invite, m_selectID);
                break;
            case TOption.ApplyInTeam:
                TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, m_selectID);
                break;
            case TOption.CheckInfo:
                LookInfoRPAttribute.Instance.LookRPInfoByCode(m_selectID, m_selectName);
                break;
            case TOption.Chat:
                if (!string.IsNullOrEmpty(this.name))
                {
                    ChatPanel.ChatWith(m_selectID, m_code, m_selectName, ChatPanel.TWindowType.Large);
                }
                break;
            case TOption.SendMail:
                // Opens the mail editor for the target and also closes the chat panel.
                SinglePanelMgr.Instance.OpenWriteMailPanel(m_selectName);
                ChatPanel.Close();
                break;
            case TOption.Fly:
                FriendsManager.Instance.FlyToFriendComfirm(m_selectID, m_selectName);
                break;
            case TOption.DelFriend:
                FriendsManager.Instance.DelFriendComfirm(m_selectID, m_selectName);
                break;
            case TOption.BlackList:
                FriendsManager.Instance.AddToBlackListComfirm(m_selectID, m_selectName);
                break;
            case TOption.SendFlower:
                FriendsManager.Instance.SendFlowerToFriend(m_selectID, m_selectName);
                break;
        }
    }

    /// <summary>
    /// Pairs an option with the text id of its button caption.
    /// </summary>
    private class OptConfig
    {
        public TOption opt;
        public int txtID;
        public OptConfig(TOption op, int txtid)
        {
            this.opt = op;
            this.txtID = txtid;
        }
    }

}
