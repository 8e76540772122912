using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// A list of buttons to pick one from (the game lines on a line change). Each button is a copy of
/// the template under Anchor/Offset, laid out by the grid; a button keeps its data in a
/// UICustomDataHolder, where the click handler reads it.
/// </summary>
public class ManualSelectionPanel : UIScene
{
    public class Btn
    {
        private GameObject m_go;
        private UILabel m_label;
        private Transform m_selected;
        private ManualSelectionPanel m_panel;

        public Btn(ManualSelectionPanel panel, GameObject go)
        {
            m_panel = panel;
            m_go = go;
            m_label = go.transform.FindChild("Label").GetComponent<UILabel>();
            m_selected = go.transform.FindChild("Selected");
        }

        /// <summary>
        /// isSelected marks the current choice; spriteName, when given, replaces the button's sprite.
        /// </summary>
        public void SetButton(string text, UIEventListener.VoidDelegate onClick, object data, bool isSelected, string spriteName)
        {
            m_label.text = text;
            UICustomDataHolder.Get(m_go).data = data;
            if (m_selected != null)
            {
                m_selected.gameObject.SetActive(isSelected);
            }
            if (!string.IsNullOrEmpty(spriteName))
            {
                UISprite sprite = m_go.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprite.spriteName = spriteName;
                }
            }
            UIEventListener.Get(m_go).onClick = delegate(GameObject go)
            {
                if (onClick != null)
                {
                    onClick(go);
                }
                if (m_panel.m_closeOnSelect)
                {
                    Singleton<UIManager>.Instance.CloseScene(m_panel, true);
                }
            };
        }
    }

    private Transform m_offset = null;
    private UILabel m_title = null;
    private GameObject m_template = null;
    private UIGrid m_grid = null;
    private bool m_closeOnSelect = false;
    private UIEventListener.VoidDelegate m_onClose = null;

    void Awake()
    {
        m_offset = transform.FindChild("Anchor/Offset");
        m_title = m_offset.FindChild("Title").GetComponent<UILabel>();
        m_template = m_offset.FindChild("Template").gameObject;
        m_template.SetActive(false);
        m_grid = m_offset.FindChild("ScrollView/Grid").GetComponent<UIGrid>();
        UIEventListener.Get(m_offset.FindChild("Close_Button").gameObject).onClick = OnClick_Close;
    }

    /// <summary>
    /// Opens the panel with count buttons, handed back in widgets; null when the panel has no
    /// resource.
    /// </summary>
    public static ManualSelectionPanel CreateNewPanel(int count, ref List<Btn> widgets, bool closeOnSelect)
    {
        ManualSelectionPanel panel = Singleton<SinglePanelMgr>.Instance.manualSelectionPanel;
        if (panel == null)
        {
            return null;
        }
        panel.m_closeOnSelect = closeOnSelect;
        widgets = panel.CreateButtons(count);
        return panel;
    }

    List<Btn> CreateButtons(int count)
    {
        List<Btn> widgets = new List<Btn>(count);
        for (int i = 0; i < count; ++i)
        {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, m_template);
            go.name = i.ToString();
            go.SetActive(true);
            widgets.Add(new Btn(this, go));
        }
        m_grid.Reposition();
        return widgets;
    }

    public void SetTitle(string title)
    {
        m_title.text = title;
    }

    public void SetPanelCloseCallBackFunc(UIEventListener.VoidDelegate onClose)
    {
        m_onClose = onClose;
    }

    void OnClick_Close(GameObject go)
    {
        if (m_onClose != null)
        {
            m_onClose(go);
        }
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
}
