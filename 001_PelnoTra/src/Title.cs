/*
 * One entry in a list of titles. Setup stores the title config and whether the title is owned,
 * shows the title text or "????", colours it by ownership and adds an effect for type1 2. Setting
 * enable reruns Setup with the stored config. Select enlarges the font and shows the highlight
 * sprite only on the entry passed in.
 */
using UnityEngine;
using Database;

internal class Title : MonoBehaviour
{
    private TitleSystem m_config = null;
    private UILabel m_val = null;
    private UISprite m_bg = null;
    private UISprite m_sel = null;
    private bool m_enable = false;

    void Awake()
    {
        Transform valTrans = transform.FindChild("Val");
        m_val = valTrans == null ? null : valTrans.GetComponent<UILabel>();

        Transform selTrans = transform.FindChild("Sel");
        m_sel = selTrans == null ? null : selTrans.GetComponent<UISprite>();
        // The highlight sprite starts disabled, and only Select(this) enables it.
        if (m_sel) m_sel.enabled = false;

        m_bg = transform.GetComponent<UISprite>();
    }

    public bool enable
    {
        get { return m_enable; }
        set { Setup(m_config, value); }
    }

    /// <summary>
    /// All child objects are hidden first. If the config, the value label or the background sprite
    /// is missing, the entry stays blank. A hidden title (hide not 0) that is not owned shows
    /// "????". An unowned type1 2 title also gets a localized suffix in brackets. The entry always
    /// ends deselected.
    /// </summary>
    public void Setup(TitleSystem data, bool geted)
    {
        for (int i = 0; i < transform.childCount; ++i) transform.GetChild(i).gameObject.SetActive(false);

        m_config = data;
        m_enable = geted;

        if (m_config != null && m_val != null && m_bg != null)
        {
            m_val.text = m_enable || m_config.hide == 0 ? m_config.title : "????";
            m_val.gameObject.SetActive(true);

            if (!enable && m_config.type1 == 2)
            {
                m_val.text = m_val.text + "(" + Locale.TextManager.GetText_S(Locale.TextDef.SS_Locale_00024) + ")";
            }

            if (m_config.type2 == 1)
            {
                m_val.color = m_enable ? Color.white : Color.gray;
            }
            else
            {
                m_val.color = m_enable ? Color.white : Color.gray;
            }

            if (m_config.type1 == 2)
            {
                TitleSystemPanel.SetupEffect(m_config, gameObject, m_val.text, m_bg.depth, m_val.width, m_val.height, Color.white);
            }
            if (m_sel) m_sel.gameObject.SetActive(true);
            Select(null);
        }
    }

    /// <summary>
    /// The entry equal to sel gets font size 24 and its highlight. Every other entry, or every
    /// entry when sel is null, gets size 20 and no highlight.
    /// </summary>
    public void Select(Title sel)
    {
        if (m_val != null)
        {
            m_val.fontSize = sel == this ? 24 : 20;
        }
        if (m_sel)
        {
            m_sel.enabled = sel == this;
        }
    }
}
