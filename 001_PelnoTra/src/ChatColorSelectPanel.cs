/*
 * Lets the player pick a chat text colour from the VIP_color table and remembers the pick per
 * role. Awake loads the table rows into ChatColorInfo entries, restores the saved pick from
 * PlayerPrefs keyed by role id, and clones a template row for each entry into a three-column grid.
 * Clicking a clone stores its entry in the static curChatColorInfo and shows it. Nothing is saved
 * until OnPreDestroy passes the colour to ChatPanel and writes it to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatColorSelectPanel : UIScene
{
    private class ChatColorInfo
    {
        /// <summary>
        /// VIP level from the table; 0 or below marks a colour that PlayerPrefs stores as an empty
        /// string.
        /// </summary>
        public int vipLv;
        public string colorName = string.Empty;
        public string colorValue = string.Empty;
    }

    public static ChatColorSelectPanel Open()
    {
        ChatColorSelectPanel chatColorSelectPanel = Common.UIManager.Instance.FindUISceneByType<ChatColorSelectPanel>();
        if (chatColorSelectPanel == null)
        {
            chatColorSelectPanel = Common.UIManager.Instance.OpenScene<ChatColorSelectPanel>("UI/Panel/MainPanel/ChatColorSelectPanel", true);
        }
        else
        {
            chatColorSelectPanel.gameObject.SetActive(true);
        }
        return chatColorSelectPanel;
    }

    public static void Close()
    {
        ChatColorSelectPanel chatColorSelectPanel = Common.UIManager.Instance.FindUISceneByType<ChatColorSelectPanel>();
        if (chatColorSelectPanel != null)
        {
            Common.UIManager.Instance.CloseScene(chatColorSelectPanel);
        }
    }

    /// <summary>
    /// Static, so the last pick outlives the panel until the next Awake reloads it from
    /// PlayerPrefs.
    /// </summary>
    private static ChatColorSelectPanel.ChatColorInfo curChatColorInfo = null;
    private ChatColorSelectPanel.ChatColorInfo[] allColorInfo = null;

    private Transform offsetTrs;
    private UILabel m_curChatColorLab;
    private UISprite m_curChatColorSpr;

    private void Awake()
    {
        this.offsetTrs = base.transform.FindChild("Anchor/Offset");
        this.m_curChatColorLab = offsetTrs.FindChild("CurColor/Color").GetComponent<UILabel>();
        this.m_curChatColorSpr = offsetTrs.FindChild("CurColor/Color/BG").GetComponent<UISprite>();
        this.InitAllColor();
        // Assigned with = rather than +=, so this replaces any click handler already on the close
        // button.
        UIEventListener.Get(offsetTrs.FindChild("Close_Button").gameObject).onClick = delegate(GameObject _go)
        {
            Common.UIManager.Instance.CloseScene(this, true);
        };
    }

    protected override void OnPreDestroy()
    {
        // If nothing was matched or picked, the saved value is left as it was.
        if (curChatColorInfo != null)
        {
            // ChatPanel gets the colour code even for non-VIP entries, while PlayerPrefs gets an
            // empty string for them. InitCurChatColor maps that empty string back to a non-VIP
            // entry.
            ChatPanel.curColor = curChatColorInfo.colorValue;
            PlayerPrefs.SetString(PelnoTra.LPersistentData.lpRoleId.ToString(), curChatColorInfo.vipLv <= 0 ? string.Empty : curChatColorInfo.colorValue);
        }
    }

    private void SetSelectColorInfo(ChatColorSelectPanel.ChatColorInfo info)
    {
        curChatColorInfo = info;
        ShowColorInfo(info);
    }

    private void ShowColorInfo(ChatColorSelectPanel.ChatColorInfo info)
    {
        if (info == null)
        {
            this.m_curChatColorLab.text = string.Empty;
            this.m_curChatColorSpr.color = Color.white;
            return;
        }
        this.m_curChatColorLab.text = info.colorName;
        // NGUI reads six hex digits from offset 0 as RRGGBB.
        this.m_curChatColorSpr.color = NGUIText.ParseColor24(info.colorValue, 0);
    }

    private void InitAllColor()
    {
        List<int> keys = Database.VIP_color.GetKeys(true, null);
        if (keys != null && keys.Count > 0)
        {
            // Sized to the key count; a key with no row leaves a null slot, which the later loops
            // skip.
            this.allColorInfo = new ChatColorSelectPanel.ChatColorInfo[keys.Count];
            for (int i = 0; i < keys.Count; i++)
            {
                Database.VIP_color vipColorSqlData = Database.VIP_color.Get(keys[i]);
                if (vipColorSqlData != null)
                {
                    ChatColorSelectPanel.ChatColorInfo chatColorInfo = new ChatColorSelectPanel.ChatColorInfo();
                    chatColorInfo.vipLv = vipColorSqlData.vip_level;
                    chatColorInfo.colorName = vipColorSqlData.colour_name;
                    chatColorInfo.colorValue = vipColorSqlData.colour_code;
                    allColorInfo[i] = chatColorInfo;
                }
            }
        }
        // The colour list must be built before InitCurChatColor searches it.
        this.InitCurChatColor();
        this.ShowAllColor();
    }

    private void InitCurChatColor()
    {
        string str = PlayerPrefs.GetString(PelnoTra.LPersistentData.lpRoleId.ToString(), string.Empty);
        curChatColorInfo = GetChatColorInfoByValue(str);
        ShowColorInfo(curChatColorInfo);
    }

    private void ShowAllColor()
    {
        GameObject offsetGo = offsetTrs.FindChild("AllColor/Offset").gameObject;

        GameObject cloneGo = offsetGo.transform.FindChild("Clone").gameObject;
        UILabel cloneLab = cloneGo.GetComponent<UILabel>();
        UISprite cloneSpr = cloneGo.transform.FindChild("BG").GetComponent<UISprite>();
        // Zero scale hides the template; NGUITools.AddChild resets each clone's scale to one.
        cloneGo.transform.localScale = Vector3.zero;

        int index = 0;
        if (this.allColorInfo != null)
        {
            for (int i = 0; i < this.allColorInfo.Length; i++)
            {
                if (this.allColorInfo[i] != null)
                {
                    // The template's label and sprite are written first, so each clone copies the
                    // current entry's name and colour.
                    cloneLab.text = this.allColorInfo[i].colorName;
                    cloneSpr.color = NGUIText.ParseColor24(this.allColorInfo[i].colorValue, 0);
                    GameObject go = NGUITools.AddChild(offsetGo, cloneGo);
                    if (go != null)
                    {
                        // 颜色按每行3个排列
                        go.transform.localPosition = new Vector3(index % 3 * 300, (-index/3) * 80,0);
                        UIEventListener uiec = UIEventListener.Get(go);
                        uiec.parameter = this.allColorInfo[i];
                        uiec.onClick += OnClick_ColorInfo;
                        index++;
                    }
                }
            }
        }
    }

    private void OnClick_ColorInfo(GameObject go)
    {
        // The parameter is the entry stored above; as gives null for anything else, which is
        // ignored.
        ChatColorSelectPanel.ChatColorInfo xx = UIEventListener.Get(go).parameter as ChatColorSelectPanel.ChatColorInfo;
        if (xx != null)
        {
            this.SetSelectColorInfo(xx);
        }
    }

    private ChatColorSelectPanel.ChatColorInfo GetChatColorInfoByValue(string value)
    {
        ChatColorSelectPanel.ChatColorInfo result = null;
        if (this.allColorInfo != null)
        {
            for (int i = 0; i < this.allColorInfo.Length; i++)
            {
                // An empty saved value matches the first entry with vipLv 0 or below, or any entry
                // whose colour code is empty. Otherwise the colour code must match exactly, and
                // with no match the result is null.
                if (this.allColorInfo[i] != null && ((string.IsNullOrEmpty(value) && this.allColorInfo[i].vipLv <= 0) || string.Equals(this.allColorInfo[i].colorValue, value)))
                {
                    result = this.allColorInfo[i];
                    break;
                }
            }
        }
        return result;
    }
}
