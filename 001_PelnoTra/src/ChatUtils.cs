/*
 * Defines chat content nodes. Each CNode holds a type and three string parameters and turns them
 * into display text, a layout width and height, or a tagged transfer string. Nodes are pooled with
 * a reference count: Create takes one from the static cache or builds a new one holding one
 * reference, Retain adds holders, and Release puts the node back in the cache when the count drops
 * to zero. A small class pairs a color tag string with from and to bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Database;
using Common;
using Locale;
using System.Linq;
using System;

public class UILableColorRange
{
    public string color = "[ffffff]";
    public int from;
    public int to;
}

public class CNode
{
    private const string s_nameTest = " ";
    static int s_imgWidth = 32;
    static int s_imgHeight = 32;
    static int s_imgPhotoWidth = 24;
    static int s_imgPhotoHeight = 24;
    static int s_labelHeight = 24;
    static int s_defaultFontSize = 24;

    /// <summary>
    /// Channel labels indexed by channel number for ChannelEx nodes. The texts are looked up once,
    /// when CNode's static fields initialize, so later text changes do not reach them. Index 7 is
    /// empty and index 8 is a fixed label.
    /// </summary>
    private static string[] s_channelText = new string[] {
        Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelWorld)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelPrivate)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelTeam)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelClique)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelTown)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelNPC)
        , Locale.TextManager.Instance.GetText(TextDef.ChatPanel_ChannelSystem)
        , string.Empty
        , "Console" };

    // Number of Nodes referenced by CNGUIHTML. We take ownership of 
    // the references and need to release them when we delete a CNGUIHTML
    protected int m_reference;

    public int m_type;
    public string m_param1;
    public string m_param2;
    public string m_param3;

    public ulong m_ownerCode;
    
    public int displayWidth
    {
        get { return GetDisplayTextWidth(null); }
    }
    
    /// <summary>
    /// Adds 2 pixels of padding: 34 for Image, 26 for ImageEx and 26 for every other type.
    /// </summary>
    public int displayHeight
    {
        get 
        {
            switch((TNodeType)m_type)
            {
                case TNodeType.Image:
                    return s_imgHeight + 2;
                case TNodeType.ImageEx:
                    return s_imgPhotoHeight + 2;
            }
            return s_labelHeight + 2;
        }
    }

    /// <summary>
    /// Nodes whose count has reached zero wait here for Create to reuse them.
    /// </summary>
    static List<CNode> s_cache = new List<CNode>();


    /// <summary>
    /// Copies the type and parameters only; this node's owner code and reference count stay as they
    /// are.
    /// </summary>
    public void Set(CNode nd)
    {
        m_type = nd.m_type;
        m_param1 = nd.m_param1;
        m_param2 = nd.m_param2;
        m_param3 = nd.m_param3;
    }

    public string GetDisplayText()
    {
        switch ((TNodeType)m_type)
        {
            case TNodeType.Text:
            case TNodeType.TextEx:
            case TNodeType.Word:
                return m_param1;
            case TNodeType.PlayerEx:
                return string.Format("[{0}]", m_param1);
            case TNodeType.Player:
                return string.Format("[{0}]:", m_param1);
            case TNodeType.Image:
            case TNodeType.ImageEx:
                return m_param1;
            case TNodeType.Position:
                // The map id comes from param2; Convert.ToInt32 throws on text that is not a
                // number.
                return WorldMap.GetMapNameByID(System.Convert.ToInt32(m_param2));
            case TNodeType.Private:
                return "[" + TextManager.Instance.GetText(TextDef.ChatPanel_ChannelPrivate) + "]" + m_param1 + ":";

            case TNodeType.Equipment:
                {
                    int iId = 0;
                    // An unknown or unparsable id falls back to showing the raw param1 in
                    // brackets.
                    Equipment kEquip = int.TryParse(m_param1, out iId) ? Equipment.Get(iId) : null;
                    if (kEquip != null)
                    {
                        return string.Format("[{0}]", kEquip.Name);
                    }
                    return string.Format("[{0}]", m_param1);
                }
            case TNodeType.Item:
                {
                    int iId = 0;
                    Item kItem = int.TryParse(m_param1, out iId) ? Item.Get(iId) : null;
                    if (kItem != null)
                    {
                        return string.Format("[{0}]", kItem.name);
                    }
                    return string.Format("[{0}]", m_param1);
                }
            case TNodeType.Team:
                return "[" + TextManager.GetText_S(TextDef.ChannelName_Team) + "]";
            case TNodeType.Audio:
                return ("[Audio]" + m_param2 + "'");
            case TNodeType.ChannelEx:
                {
                    // Falls back to index 6 when param1 is not a number or lies outside the
                    // 9-entry table. For example, "1" gives the private channel label and "12"
                    // gives index 6.
                    int iChannel = 6;
                    if (!int.TryParse(m_param1, out iChannel) || iChannel < 0 || iChannel >= s_channelText.Length)
                        iChannel = 6;
                    return "["+ s_channelText[iChannel] + "]";
                }
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Measures by assigning text to the given label and reading its width, so the label is left
    /// holding the measured text. Without a label, the width is estimated as byte length times 24.
    /// </summary>
    public int GetDisplayTextWidth(UILabel lab)
    {
        float time = 12f;
        TNodeType dt = (TNodeType)m_type;
        switch (dt)
        {
            case TNodeType.Image:
                return s_imgWidth;
            case TNodeType.ImageEx:
                return s_imgPhotoWidth;
            case TNodeType.Player:
            case TNodeType.PlayerEx:
                { 
                    // Player names are measured three ways: the plain text, a lone blank, and the
                    // name with a trailing blank. The padded form is kept only when its width
                    // differs from the plain width plus the blank width.
                    if (lab != null)
                    {
                        string str = GetDisplayText();

                        lab.text = str;
                        int iStrWidth = lab.width;
                        lab.text = s_nameTest;
                        int iBlankWidth = lab.width;
                        string strGuild;
                        if (m_type == (int)TNodeType.PlayerEx) //工会频道显示名字为[xxx *]
                            strGuild = string.Format("[{0}{1}]", m_param1, s_nameTest);
                        else
                            strGuild = string.Format("[{0}{1}]:", m_param1, s_nameTest);
                        lab.text = strGuild;
                        if (lab.width != (iStrWidth + iBlankWidth))
                        {
                            lab.text = strGuild;
                        }
                        else
                        {
                            lab.text = str;
                        }

                        return lab.width;
                    }

                    string str2 = GetDisplayText();

                    return StringUtils.ByteLength(str2) * s_defaultFontSize;
                }
            case TNodeType.Audio:
                {
                    // TryParse sets time to 0 when parsing fails, so the default of 12 is lost and
                    // the width becomes 30. A value of "6" gives 30 + 35 = 65, and "12" gives 100.
                    Single.TryParse(m_param2, out time);
                    return (int)(30 + (70 * time / 12));
                }
            default:
                if (lab != null)
                {
                    lab.text = GetDisplayText();
                    return lab.width;
                }

                string str3 = GetDisplayText();

                return StringUtils.ByteLength(str3) * s_defaultFontSize;
        }
    }

	public string GetTransferText()
	{
		// Writes the parameters in reverse order, param3 first. For example, type 2 with params
		// "a", "b", "c" gives <t=2>c,b,a</t>.
		return	string.Format("<t={0}>{1},{2},{3}</t>", m_type, m_param3, m_param2, m_param1);
	}

    public void Retain()
    {
        m_reference++;
    }

    /// <summary>
    /// A count already at zero or below is logged before the decrement. Each time the count ends at
    /// zero or below, the node is added to the cache.
    /// </summary>
    public void Release()
    {
        if (m_reference <= 0)
        {
            Debug.LogError("Error pair");
        }
        if (--m_reference <= 0)
        {
            s_cache.Add(this);
        }
    }

    /// <summary>
    /// Counts constructed nodes; the shown code only ever increments it.
    /// </summary>
    static int s_counter = 0;

    public CNode()
    {
        s_counter++;
        m_type = 0;
        m_param1 = string.Empty;
        m_param2 = string.Empty;
        m_param3 = string.Empty;
    }

    /// <summary>
    /// A reused node keeps its old reference count, which Release left at zero or below, and Retain
    /// then adds one. Its type starts at -1, which GetDisplayText turns into an empty string.
    /// </summary>
    public static CNode Create()
    {
        CNode kNode = null;
        if (s_cache.Count > 0)
        {
            kNode = s_cache[s_cache.Count - 1];
            s_cache.RemoveAt(s_cache.Count - 1);
            kNode.m_ownerCode = 0;
            kNode.m_param1 = string.Empty;
            kNode.m_param2 = string.Empty;
            kNode.m_param3 = string.Empty;
        }
        else
        {
            kNode = new CNode();
        }

        kNode.m_type = -1;
        kNode.Retain();

        return kNode;
    }
}
