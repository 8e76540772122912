/*
 * Turns chat markup into a list of CNode segments and lays those segments out as NGUI labels and
 * sprites that wrap at a given width. ParseContent cuts a string into
 * <t=type>param3,param2,param1</t> segments, with bare text becoming type 0, and then ProcessWord
 * splits text segments at spaces into Word and Text pieces. ParseFaceInTextNode can further cut
 * face codes out of Text nodes into Image nodes. Draw walks the list, takes pooled objects from
 * CNodeCache, styles each label by copying a skin label chosen from the node type, and puts back
 * the color tags that ParseColor stripped, returning the y offset below the last line. Skin
 * labels, skin colors and face tables are static and built lazily on first use, so every caller
 * shares them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Database;
using Goods;
using Common;
using System;
using System.IO;

public class HTMLUtilities
{
	/// <summary>
	/// Indexes the skin arrays: values below End each have a prefab in LabelSkinPrefab at the same
	/// position, while Position and Laba have no prefab and reuse the Guild and World skins. EndID
	/// sizes the name table.
	/// </summary>
	public enum TLabelType
	{
		Content = 0,
		Player = 1,
		World = 2,
		Private = 3,
		Team = 4,
		Guild = 5,
		System = 6,
		Console = 7,
		Audio = 8,
		QuickTeam = 9,
		PlayerEx = 10,
		ContentEx = 11,
		End = 12,
		Position = 13,
        Laba = 14,
		EndID,
	}

    /// <summary>
    /// Kind of chat face, chosen from the first character of its sprite name through s_prefixFlag:
    /// '#' is Frame, '&amp;' is LoopFrames and '^' is Frames.
    /// </summary>
    public enum TFaceType
    {
        None = -1,
        Frame,
        LoopFrames,
        Frames,

        End,
    }

    public const int KLoopFramesRepeatPerSecond = 5;
    /// <summary>
    /// Frame rate given to both animated face kinds ('&amp;' and '^') when InitSupportedFace builds
    /// the face table.
    /// </summary>
    public const int KLoopFramesOncePerSecond = 5;

    private static Dictionary<string, int> s_expressionVip = null;
    /// <summary>
    /// Built once from every VipExpression row on first read, mapping the row's expression text to
    /// its VIP_LEVEL; later reads return the same dictionary.
    /// </summary>
    public static Dictionary<string, int> expressionVip
    {
        get
        {
            if (s_expressionVip == null)
            {
                s_expressionVip = new Dictionary<string, int>();
                List<int> ids = Database.VipExpression.GetKeys(false);
                for(int i=0;i<ids.Count;i++)
                {
                    Database.VipExpression tmp = Database.VipExpression.Get(ids[i]);
                    // When two rows share an expression, the first row's level is kept and the
                    // repeat is only logged.
                    if (!s_expressionVip.ContainsKey(tmp.expression))
                    {
                        s_expressionVip.Add(tmp.expression, tmp.VIP_LEVEL);
                    }
                    else 
                    {
                        Debug.LogError("Repeat expression config:" + tmp.expression);
                    }
                }
            }
            return s_expressionVip;
        }
    }

    /// <summary>
    /// Skin labels and their "#RRGGBB" colors, indexed by TLabelType. Both are sized End+3 so the
    /// borrowed Position (13) and Laba (14) slots fit.
    /// </summary>
    private static UILabel[] s_labelSkin = null;
    private static string[] s_skinColor = null;
    private static string[] s_channelText = null;
	private static System.Text.StringBuilder s_strBuilder = null;
    private static List<KeyWordPair> s_keywords = null;
    private static GameObject s_lableGameObject = null;
    /// <summary>
    /// Holds the enum name of each TLabelType, filled in the static constructor.
    /// </summary>
    private static string[] s_TLabelTypeName = new string[(int)TLabelType.EndID];
    /// <summary>
    /// Five slots, of which the static constructor fills three. ParseFaceInTextNode skips the null
    /// slots.
    /// </summary>
    private static TFacePrefix[] s_facesPrefix = null;
    private static int KMaxPrefixNr = 5;
    /// <summary>
    /// Resets every cache to empty, then builds the fixed tables: the face prefixes, each of which
    /// matches a three-character code, the skin prefab paths and the prefix-character-to-face-type
    /// map.
    /// </summary>
    static HTMLUtilities()
    {
        s_labelSkin = null;
        s_skinColor = null;
        s_channelText = null;
        s_strBuilder = null;
        s_keywords = null;
        s_lableGameObject = null;
        s_TLabelTypeName = new string[(int)TLabelType.EndID];
        s_facesPrefix = null;
        LabelSkinPrefab = null;
        
        KMaxPrefixNr = 5;
        s_prefixSprs = null;
        s_expresionSprs = new List<string>();
        s_supportedFace = null;
        s_prefixFlag = null;
        s_expressionVip = null;
        // Fills the names for Content through Laba, indexing the array by the enum's integer
        // value.
        for ( TLabelType i = TLabelType.Content; i < TLabelType.EndID; ++i )
            s_TLabelTypeName[(int)i] = i.ToString();
        s_facesPrefix = new TFacePrefix[KMaxPrefixNr];

        s_facesPrefix[0] = new TFacePrefix("#",3);
        s_facesPrefix[1] = new TFacePrefix("&",3);
        s_facesPrefix[2] = new TFacePrefix("^",3);
        
        // Order must match TLabelType 0 to 11, because InitUILabelSkin loads entry i as the skin
        // for label type i.
        LabelSkinPrefab = new string[] 
        { 
                "UI/Skin/font/24_n_3",
                "UI/Skin/font/24_g_1",
                "UI/Skin/font/24_n_4",
                "UI/Skin/font/24_n_8",
                "UI/Skin/font/24_n_6",
                "UI/Skin/font/24_n_7",
                "UI/Skin/font/24_n_9",
                "UI/Skin/font/24_n_5",
                "UI/Skin/font/24_n_7",
                "UI/Skin/font/24_n_7",
                "UI/Skin/font/24_g_1",
                "UI/Skin/font/24_n_3",
        };

        // Must be filled here and not lazily, since InitSupportedFace reads it without any
        // initialisation of its own.
        s_prefixFlag = new Dictionary<char, TFaceType>();

        s_prefixFlag['#'] = TFaceType.Frame;
        s_prefixFlag['&'] = TFaceType.LoopFrames;
        s_prefixFlag['^'] = TFaceType.Frames;
    }

    /// <summary>
    /// Loads each skin prefab synchronously, once. A prefab that fails to load or has no UILabel
    /// leaves its slot null, so GetSkin returns null and UseSkin leaves the target label as it was.
    /// </summary>
    private static void InitUILabelSkin()
    {
        if (s_labelSkin == null)
        {
            s_labelSkin = new UILabel[(int)TLabelType.End+3];
			s_skinColor = new string[(int)TLabelType.End+3];
            for (int i = 0; i < (int)TLabelType.End; ++i)
            {
                GameObject go = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(LabelSkinPrefab[i], null);
                s_labelSkin[i] = (go == null) ? null : go.GetComponent<UILabel>();
                if( s_labelSkin[i] != null )
                {
                    // The size is saved before the font swap and written back afterwards, so the
                    // skin keeps the prefab's own size.
                    int fSize = s_labelSkin[i].fontSize;
                    UIResourPath.SetNormalFont(s_labelSkin[i], FontStyle.Normal);
                    s_labelSkin[i].fontSize = fSize;

                    // Channels are scaled to 0–255 and truncated, for example (1, 0.5, 0) gives
                    // 255, 127, 0 and the string "#FF7F00".
                    ushort red, green, blue;
					red = (ushort)(s_labelSkin[i].color.r * 255);
					green = (ushort)(s_labelSkin[i].color.g * 255);
					blue = (ushort)(s_labelSkin[i].color.b * 255);
					s_skinColor[i] = string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
					// Position and Laba slots are filled only when the Guild and World prefabs
					// load, so they share those skins and colors.
					if( i == (int)TLabelType.Guild )
					{
						s_skinColor[(int)TLabelType.Position] = s_skinColor[i];
						s_labelSkin[(int)TLabelType.Position] = s_labelSkin[i];
					}
					else if( i == (int)TLabelType.World )
					{
						s_skinColor[(int)TLabelType.Laba] = s_skinColor[i];
						s_labelSkin[(int)TLabelType.Laba] = s_labelSkin[i];
					}
                }
            }
        }
    }

    /// <summary>
    /// Apart from Player, this reads s_skinColor, which only InitUILabelSkin fills, so a skin must
    /// have been requested (for example through a Draw call) before this is used.
    /// </summary>
    public static string GetColorByRRGGBB(TLabelType skin)
    {
        if (skin == TLabelType.Player)
            return "#FFD700"; // 金色
        return s_skinColor[(int)skin];
    }

    private static Dictionary<string, List<string>> s_prefixSprs = null;
    /// <summary>
    /// Maps a face code to its animation frame sprite names, in atlas order. Reading it builds the
    /// face tables if needed.
    /// </summary>
    public static Dictionary<string, List<string>> prefixSprs
    {
        get
        {
            if (s_prefixSprs == null)
            {
                InitSupportedFace();
            }
            return s_prefixSprs;
        }
    }
    /// <summary>
    /// Every sprite name in the expression atlas. ParseFaceInTextNode uses it to spot a face code
    /// followed by two more characters that together name a sprite.
    /// </summary>
    private static List<string> s_expresionSprs = new List<string>();
    private static Dictionary<string, HTMLUtilities.TFace> s_supportedFace = null;
    /// <summary>
    /// Maps a face code (the sprite name up to its first '_') to its TFace. Reading it builds the
    /// tables if needed.
    /// </summary>
    public static Dictionary<string, HTMLUtilities.TFace> supportedFace
    {
        get
        {
            if (s_supportedFace == null)
            {
                InitSupportedFace();
            }
            return s_supportedFace;
        }
    }
    private static Dictionary<char, TFaceType> s_prefixFlag = null;
    public static Dictionary<char, TFaceType> prefixFlag { get { return s_prefixFlag; } }

    /// <summary>
    /// Walks the expression atlas once and builds three tables from the sprite names. For example,
    /// sprites "&amp;x_1" and "&amp;x_2" give one LoopFrames face keyed "&amp;x" and a frame list
    /// of both names.
    /// </summary>
    private static void InitSupportedFace()
    {
        // Both dictionaries are created before the atlas is checked, so when the atlas is missing
        // they stay empty and are not rebuilt on later calls.
        if (s_supportedFace != null)
            return;

        s_prefixSprs = new Dictionary<string, List<string>>();
        s_supportedFace = new Dictionary<string, HTMLUtilities.TFace>();

        UIAtlas expressionAtlas = UIResourPath.expression;
        if (expressionAtlas != null)
        {
            List<UISpriteData> sprites = expressionAtlas.spriteList;
            for (int i = 0; i < sprites.Count; i++) 
            {
                string spr = sprites[i].name;
                // The key is the part of the name before the first '_'. The first character of the
                // full name decides the face kind.
                string pre = HTMLUtilities.Prefix(ref spr);
                char prefix = spr[0];

                HTMLUtilities.TFaceType type = HTMLUtilities.TFaceType.End;
                s_prefixFlag.TryGetValue(prefix, out type);

                switch (prefix)
                {
                    // Only the first sprite with a given code registers the face. Static faces get
                    // fps 0, which DrawImgae treats as "plain sprite, no animation".
                    case '#':
                        if (!s_supportedFace.ContainsKey(pre))
                        {
                            s_supportedFace.Add(pre, new TFace(type, pre, 0, 0));
                        }
                        break;
                    // LoopFrames faces play at KLoopFramesOncePerSecond with loop value 1.
                    case '&':
                        if (!s_supportedFace.ContainsKey(pre))
                        {
                               s_supportedFace.Add(pre, new TFace(type, pre, KLoopFramesOncePerSecond, 1));
                        }
                        break;
                    // Frames faces store loop 0, but TFace.loop hands out a random negative value
                    // for this kind.
                    case '^':
                        if (!s_supportedFace.ContainsKey(pre))
                        {
                            s_supportedFace.Add(pre, new TFace(type, pre, KLoopFramesOncePerSecond, 0));
                        }
                        break;
                    default:
                        break;
                }
                // Only animated kinds collect frame lists. Names are appended in atlas order,
                // which becomes playback order.
                if (prefix == '&' || prefix == '^')
                {
                    List<string> frames = null;
                    if (!s_prefixSprs.TryGetValue(pre, out frames))
                    {
                        frames = new List<string>();
                        s_prefixSprs.Add(pre, frames);
                    }
                    frames.Add(spr);
                }
                s_expresionSprs.Add(spr);
            }
        }
    }

	private static string[] LabelSkinPrefab = null;

    /// <summary>
    /// Lazily loads all skins, then returns the skin for the type. Position and Laba resolve
    /// through Guild and World, and any other value outside 0 to 11 gives null.
    /// </summary>
    private static UILabel GetSkin(TLabelType skin)
    {
        if (s_labelSkin == null)
        {
            InitUILabelSkin();
        }

        if (skin >= 0 && skin < TLabelType.End)
        {
            return s_labelSkin[(int)skin];
        }
        else if (skin == TLabelType.Position)
        {
            return GetSkin(TLabelType.Guild);
        }
        else if (skin == TLabelType.Laba)
        {
            return GetSkin(TLabelType.World);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps a node type to a label skin and applies it. For ChannelEx, ex is read as a ChatChannel
    /// number to pick the channel's skin. Node types not listed here, and channels not listed, fall
    /// back to Content.
    /// </summary>
    private static bool UseSkin(UILabel destLab, TNodeType type, int ex = 0)
    {
        TLabelType skin = TLabelType.Content;
        switch (type)
        {
            case TNodeType.Text: skin = TLabelType.Content; break;
            case TNodeType.Player: skin = TLabelType.Player; break;
            case TNodeType.Item: skin = TLabelType.Content; break;
            case TNodeType.Image: skin = TLabelType.Content; break;
			case TNodeType.Position: skin = TLabelType.Position; break;
		    case TNodeType.Equipment: skin = TLabelType.Content; break;
			case TNodeType.Private: skin = TLabelType.Content; break;  // 聊天中普通文本
			case TNodeType.Audio: skin = TLabelType.Private; break;  // 输入框被转换后要显示的文本外观
			case TNodeType.Team: skin = TLabelType.QuickTeam; break;
			case TNodeType.PlayerEx: skin = TLabelType.PlayerEx; break;
			case TNodeType.TextEx: skin = TLabelType.ContentEx; break;
			case TNodeType.ImageEx: skin = TLabelType.Content; break;
            case TNodeType.ChannelEx: 
                switch((ChatChannel)ex)
                {
                    case ChatChannel.WORLD:
                        skin = TLabelType.World;
                        break;
                    case ChatChannel.PRIVATE:
                        skin = TLabelType.Private;
                        break;
                    case ChatChannel.SYSTEM:
                        skin = TLabelType.System;
                        break;
                    case ChatChannel.CLIQUE:
                        skin = TLabelType.Guild;
                        break;
                    case ChatChannel.CONSOLE:
                        skin = TLabelType.Console;
                        break;
                    case ChatChannel.LABA:
                        skin = TLabelType.Laba;
                        break;
                    default:
                        break;
                    }
                break;
        }

        return UseSkin(destLab, skin);
    }

    /// <summary>
    /// Copies font, color, size, spacing, encoding, gradient, effect and crispness from the skin
    /// label onto destLab. Returns false and changes nothing when either label is missing.
    /// </summary>
    private static bool UseSkin(UILabel destLab, TLabelType skin)
    {
        UILabel srcLab = GetSkin(skin);
        if (destLab != null && srcLab != null)
        {
            // A skin with a dynamic font passes that font on. Otherwise its bitmap font is used.
            if (srcLab.trueTypeFont != null)
            {
                destLab.trueTypeFont = srcLab.trueTypeFont;
            }
            else
            {
                destLab.bitmapFont = srcLab.bitmapFont;
            }
            destLab.color = srcLab.color;
            destLab.fontSize = srcLab.fontSize;
            destLab.fontStyle = srcLab.fontStyle;
            destLab.overflowMethod = srcLab.overflowMethod;
            destLab.spacingX = srcLab.spacingX;
            destLab.spacingY = srcLab.spacingY;
            destLab.supportEncoding = srcLab.supportEncoding;
            destLab.applyGradient = srcLab.applyGradient;
            destLab.gradientTop = srcLab.gradientTop;
            destLab.gradientBottom = srcLab.gradientBottom;
            destLab.effectStyle = srcLab.effectStyle;
            destLab.effectColor = srcLab.effectColor;
            destLab.effectDistance = srcLab.effectDistance;
            destLab.keepCrispWhenShrunk = srcLab.keepCrispWhenShrunk;
            // ContentEx text is pulled 70% toward gray, so white (1,1,1) becomes (0.65,0.65,0.65).
            if (skin == TLabelType.ContentEx)
            {
                destLab.color = Color.Lerp(destLab.color, Color.gray, 0.7f);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// A face code marker: the prefix string and the total number of characters a code starting
    /// with it occupies, counted from the prefix.
    /// </summary>
    public class TFacePrefix
    {
        public string m_prefix;
        public int m_blockLen;

        public TFacePrefix(string prefix, int len)
        {
            m_prefix = prefix;
            m_blockLen = len;
        }
    }

    /// <summary>
    /// A recognised face: its kind, its code, the animation frame rate (0 for static) and the loop
    /// value passed on to UISpriteAnimation.
    /// </summary>
    public class TFace
    {
        public TFaceType m_type;
        public string m_prefix;
        public int m_fps;
        protected int m_loop;
        /// <summary>
        /// For Frames faces, each read returns "-0" to "-19" from one shared Random, so every drawn
        /// copy can get a different value. DrawImgae parses it back to an int.
        /// </summary>
        public string loop
        {
            get
            {
                if (m_type == TFaceType.Frames)
                    return "-" + s_rand.Next(0,20).ToString();
                else
                    return m_loop.ToString();
            }
        }
        static System.Random s_rand = new System.Random();
        public TFace(TFaceType type, string prefix, int fps, int loop)
        {
            m_type = type;
            m_prefix = prefix;
            m_fps = fps;
            m_loop = loop;
        }
    }

    /// <summary>
    /// Plain key/value pair of strings.
    /// </summary>
    public class KeyWordPair
    {
        public string key;
        public string val;
        public KeyWordPair(string k, string v) { key = k; val = v; }
    }

    /// <summary>
    /// Strips NGUI "[RRGGBB]" and "[-]" tags from ori in place and returns one range per color tag,
    /// with from and to measured in the stripped text. For example, "[FF0000]ab[-]cd" becomes
    /// "abcd" with the range "[FF0000]" running from 0 to 2.
    /// </summary>
    public static List<UILableColorRange> ParseColor(ref string ori)
    {
        List<UILableColorRange> colorRanges = new List<UILableColorRange>();
        UILableColorRange tmpL = null;
     
        int ttmp = 0;
        int idxtmp = 0;
        if (!string.IsNullOrEmpty(ori))
        {
            int i = 0;
            while (i < ori.Length)
            {
                // The checked span is eight characters: a bracket, six hex digits and a bracket.
                if (i + 7 < ori.Length && ori[i] == '[' && ori[i + 7] == ']')   // 是颜色块 [000000]
                {
                    Color cTest = NGUIText.ParseColor24(ori, i + 1);
                    // Only text that survives NGUI's parse-then-encode round trip, compared in
                    // upper case, counts as a color. Other bracketed text stays in the string.
                    if (NGUIText.EncodeColor24(cTest) == ori.Substring(i + 1, 6).ToUpper())
                    {
                        UILableColorRange newL = new UILableColorRange();
                        newL.color = ori.Substring(i, 8);
                        newL.from = i;
                        colorRanges.Add(newL);
                        tmpL = newL;
                        // The tag is removed and i stays put, so the character that slid into
                        // position i is examined next.
                        ori = ori.Remove(i, 8);
                        continue;
                    }
                }
                // A close tag is removed too. Its range end is recorded in stripped-text
                // coordinates.
                if (i + 2 < ori.Length && ori[i] == '[' && ori[i + 1] == '-' && ori[i + 2] == ']')
                {
                    ori = ori.Remove(i, 3);  // 在显示的时候去掉，记录的时候加上3个字母
                    // A range counts as open while its end is not past its start. The most
                    // recently opened range is closed first.
                    if (tmpL != null && tmpL.to <= tmpL.from)
                    {
                        tmpL.to = i;
                    }
                    else
                    {
                        // Otherwise this closes the latest range that is still open, pushing its
                        // end 11 characters further for each range opened after it (8 for a color
                        // tag plus 3 for a close tag).
                        ttmp = colorRanges.Count;
                        idxtmp = ttmp - 1;
                        while (idxtmp >= 0)
                        {
                            if (colorRanges[idxtmp].to <= colorRanges[idxtmp].from)
                            {
                                colorRanges[idxtmp].to = i + (ttmp - idxtmp - 1) * 8 + (ttmp - idxtmp - 1) * 3;
                                break;
                            }
                            --idxtmp;
                        }
                    }
                }
                else
                {
                    ++i;
                }
            }
            // If the last opened range is never closed, it runs to the end of the stripped text.
            if (tmpL != null && tmpL.to <= tmpL.from)
            {
                tmpL.to = ori.Length;
            }
        }

        return colorRanges;
    }

    /// <summary>
    /// Each loop pass cuts one segment off the front of str and parses it into a node, so segment
    /// order is kept. For example, "ab&lt;t=3&gt;x,y,z&lt;/t&gt;" gives a type 0 node with param1
    /// "ab", then a type 3 node with param3 "x", param2 "y" and param1 "z".
    /// </summary>
    public static List<CNode> ParseContent(string content)
    {
        List<CNode> msg = new List<CNode>();
        try
        {
            string str = content;
            string strSubStr = string.Empty;

            int idx_s = 0;
            int idx_e = 0;
            while (str.Length > 0)
            {
                // Text before the next tag becomes its own segment, wrapped as type 0 with two
                // empty params so that ParseNode reads it the same way as a tagged one.
                idx_s = str.IndexOf("<t=", 0);
                if (idx_s > 0)
                {
                    strSubStr = str.Substring(0, idx_s);
                    strSubStr = "<t=0>,," + strSubStr + "</t>";

                    str = str.Remove(0, idx_s);
                }
                else if (idx_s < 0)
                {
                    strSubStr = "<t=0>,," + str + "</t>";
                    str = string.Empty;
                }
                else
                {
                    // A tagged segment runs through its closing tag. A tag that is never closed
                    // takes the rest of the string, and a closing tag is appended for ParseNode.
                    idx_e = str.IndexOf("</t>", idx_s);
                    if (idx_e > 0)
                    {
                        strSubStr = str.Substring(idx_s, idx_e - idx_s + "</t>".Length);
                        str = str.Remove(idx_s, idx_e - idx_s + "</t>".Length);
                    }
                    else
                    {
                        strSubStr = str + "</t>";
                        str = string.Empty;
                    }
                }

                CNode node = CNode.Create();
                // ParseNode expects the segment to end with the closing tag, since it cuts param1
                // short by that tag's length.
                ParseNode(ref strSubStr, "<t=", "</t>", ref node);

                msg.Add(node);
            }
        }
        catch (Exception)
        {
            // Any parse failure, such as a non-numeric type, appends one type 0 node carrying the
            // whole raw content.
            CNode node = CNode.Create();
            node.m_type = 0;
            node.m_param1 = content;
            msg.Add(node);
        }

        // Runs on the fallback node as well, so the result is always split into words.
        ProcessWord(msg);

        return msg;
    }

    /// <summary>
    /// Reads "&lt;t=type&gt;param3,param2,param1&lt;/t&gt;". param1 is everything after the second
    /// comma, so it may itself contain commas. Trace for "&lt;t=0&gt;,,hi&lt;/t&gt;": '&gt;' at 4
    /// gives type "0", commas at 5 and 6 give empty param3 and param2, and param1 is the 2
    /// characters from 7, "hi".
    /// </summary>
    private static void ParseNode(ref string tmp, string flag_s, string flag_e, ref CNode node)
    {
        if (node != null && tmp.Length > 0)
        {
            int subLen = 0;
            int idx = tmp.IndexOf(">", flag_s.Length);  // 所要找的一段内容，第一个<t=  的>索引
            if (idx > flag_s.Length && idx < tmp.Length)
            {
                subLen = idx - flag_s.Length;
                if (subLen >= 0)
                {
                    string strType = tmp.Substring(flag_s.Length, subLen);
                    // A type that is not a number throws here. ParseContent catches that.
                    node.m_type = System.Convert.ToInt32(strType);
                }
                else
                {
                    node.m_type = 0;
                }
            }

            // Empty text between '>' and the first comma gives an empty param3.
            int idx1 = tmp.IndexOf(",", idx + 1);
            if (idx1 < tmp.Length)
            {
                subLen = idx1 - idx - 1;
                string strParam = subLen > 0 ? tmp.Substring(idx + 1, subLen) : string.Empty;
                node.m_param3 = strParam;
            }

            // From here idx marks the second comma, where param1 begins.
            idx = tmp.IndexOf(",", idx1 + 1);
            if (idx < tmp.Length)
            {
                subLen = idx - idx1 - 1;
                string strParam = subLen > 0 ? tmp.Substring(idx1 + 1, subLen) : string.Empty;
                node.m_param2 = strParam;
            }

            // Length left after dropping the closing tag. Zero or less gives an empty param1.
            subLen = tmp.Length - flag_e.Length - (idx + 1);
            node.m_param1 = subLen > 0 ? tmp.Substring(idx + 1, subLen) : string.Empty;
        }
    }

    // 获取兼容系统表情的传送信息
    public static List<CNode> ParseFaceInTextNode(List<CNode> msg)
    {
        // Splits each Text node at known face codes, putting an Image node in place of each code.
        // For example, text "ab" + C + "cd", where C is a three-character face code, becomes Text
        // "ab", Image C, Text "cd". Only nodes of type Text are scanned, so Word nodes keep any
        // code inside them.
        if (s_supportedFace == null)
        {
            InitSupportedFace();
        }

        int i = 0;
        while (i < msg.Count)
        {
            if (msg[i].m_type == (int)TNodeType.Text)
            {
                TFace face = null;
                int len = msg[i].m_param1.Length;
                int pos = 0;
                int tmpPos = -1;
                while (pos >= 0 && pos < len)
                {
                    // 找到所要找的角标中最靠前位置角标的在字符串中的索引位置
                    int blockLen = -1;
                    int facePos = -1;
                    tmpPos = len;
                    // Finds the earliest position from pos at which any prefix starts a code that
                    // fits inside the text. If none is found, tmpPos stays at len and the scan
                    // ends.
                    for (int k = 0; k < KMaxPrefixNr; ++k)
                    {
                        if (s_facesPrefix[k] != null)
                        {
                            facePos = msg[i].m_param1.IndexOf(s_facesPrefix[k].m_prefix, pos);
                            // A prefix too close to the end to hold a whole code is ignored.
                            if (facePos >= 0 &&
                                facePos + s_facesPrefix[k].m_blockLen <= len &&
                                facePos < tmpPos)
                            {
                                tmpPos = facePos;
                                blockLen = s_facesPrefix[k].m_blockLen;
                            }
                        }
                    }
                    pos = tmpPos;

                    // When the candidate code is not a known face, pos moves one character on and
                    // the search goes on.
                    if (pos >= 0 && 
                        blockLen > 0 && 
                        s_supportedFace.TryGetValue(msg[i].m_param1.Substring(pos, blockLen), out face) && 
                        face != null)
                    {
                        // Code at the start: the Image node goes before the text node, and the
                        // code is cut from the front of that text node.
                        if (pos == 0)
                        {
                            CNode expressionNode = CNode.Create();
                            expressionNode.m_type = (int)TNodeType.Image;
                            expressionNode.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                            expressionNode.m_param2 = face.m_fps.ToString();
                            expressionNode.m_param3 = face.loop;
                            msg.Insert(i, expressionNode);

                            int idx = i + 1;
                            int remLen = blockLen;
                            // If the code plus its next two characters is itself a sprite name in
                            // the atlas, those two characters are removed with the code.
                            if (
                                pos + blockLen + 2 <= msg[idx].m_param1.Length &&
                                s_expresionSprs.Exists((string o) => { return o.Equals(msg[idx].m_param1.Substring(pos, blockLen + 2)); })
                                )
                            {
                                remLen += 2;
                            }
                            msg[idx].m_param1 = msg[idx].m_param1.Remove(pos, remLen);
                            if (msg[idx].m_param1.Length == 0)
                            {
                                msg.RemoveAt(idx);
                            }
                        }
                        else
                        {
                            // Code at the very end: the image goes after the text. i is moved onto
                            // it so the next step skips it, because the text left in front was
                            // already scanned.
                            if (pos + blockLen == len)  // 要替换的部分在所要替换字符串的末尾位置
                            {
                                CNode expressionNode = CNode.Create();
                                expressionNode.m_type = (int)TNodeType.Image;
                                expressionNode.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                                expressionNode.m_param2 = face.m_fps.ToString();
                                expressionNode.m_param3 = face.loop;
                                msg.Insert(i + 1, expressionNode);

                                msg[i].m_param1 = msg[i].m_param1.Remove(pos, blockLen);
                                i++;
                            }
                            else
                            {
                                // Code in the middle: the text before it becomes a new Text node,
                                // the image follows it, and the original node keeps only what
                                // comes after the code.
                                CNode nodeInner = CNode.Create();
                                nodeInner.m_type = (int)TNodeType.Text;
                                nodeInner.m_param1 = msg[i].m_param1.Substring(0, pos);
                                msg.Insert(i, nodeInner);
                                i++;

                                CNode expressionNode = CNode.Create();
                                expressionNode.m_type = (int)TNodeType.Image;
                                expressionNode.m_param1 = msg[i].m_param1.Substring(pos, blockLen);
                                expressionNode.m_param2 = face.m_fps.ToString();
                                expressionNode.m_param3 = face.loop;
                                msg.Insert(i, expressionNode);

                                int idx = i + 1;
                                int remLen = blockLen;
                                if (
                                    pos + blockLen + 2 <= msg[idx].m_param1.Length &&
                                    s_expresionSprs.Exists((string o) => { return o.Equals(msg[idx].m_param1.Substring(pos, blockLen + 2)); })
                                    )
                                {
                                    remLen += 2;
                                }
                                msg[idx].m_param1 = msg[idx].m_param1.Remove(0, pos + remLen);
                                if (msg[idx].m_param1.Length == 0)
                                {
                                    msg.RemoveAt(idx);
                                }
                            }
                        }

                        // Handles one face per pass. The following i++ lands on the remaining text
                        // node, which is scanned again for further faces.
                        break;
                    }

                    if (pos < 0)
                        break;

                    // Moves past a candidate that was not a face, so the same match is not found
                    // again.
                    pos += 1;
                }
                i++;
            }
            else
            {
                i++;
            }
        }

        return msg;
    }

    /// <summary>
    /// Replaces each Text or TextEx node with one node per space-separated piece, keeping the
    /// order. Each piece gets a trailing space and becomes Word or Text, so TextEx nodes end up as
    /// plain Text or Word.
    /// </summary>
    private static void ProcessWord(List<CNode> msg)
    {
        if (msg != null)
        {
            for (int i = 0; i < msg.Count; ++i)
            {
                CNode node = msg[i];
                if (node.m_type == (int)TNodeType.Text || node.m_type == (int)TNodeType.TextEx)
                {
                    // Consecutive spaces give empty pieces. Each empty piece becomes a lone " ",
                    // which IsWord accepts as a Word.
                    string[] strWords = node.m_param1.Split(' ');
                    if (strWords.Length > 0)
                    {
                        // The original node is reused for the first piece, so node identity and
                        // position stay the same.
                        node.m_param1 = strWords[0] + ' ';
                        node.m_type = IsWord(ref node.m_param1) ? (int)TNodeType.Word : (int)TNodeType.Text;

                        for (int j = 1; j < strWords.Length; ++j)
                        {
                            CNode newNode = CNode.Create();
                            newNode.m_param1 = strWords[j] + ' ';
                            newNode.m_type = IsWord(ref newNode.m_param1) ? (int)TNodeType.Word : (int)TNodeType.Text;
                            // Each new piece goes right after the previous one, and i follows it,
                            // so the new nodes are not split again.
                            msg.Insert(i + 1, newNode);

                            ++i;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A Word is short Latin-style text: at most 20 characters including the trailing space, with
    /// no HTML entities, line breaks or Chinese. Draw places Word nodes whole, while Text nodes are
    /// wrapped character by character.
    /// </summary>
    private static bool IsWord(ref string str)
	{
        if (str.Length <= 20 && 
			!str.Contains("&nbsp;") && 
			!str.Contains("&gt;") && 
			!str.Contains("&lt;") && 
			!str.Contains("<br>") && 
			!str.Contains("\r") && 
			!StringUtils.HasChinese(ref str))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the part of a sprite name before its first '_', or the whole name when there is no
    /// '_'. For example, "&amp;x_2" gives "&amp;x".
    /// </summary>
    public static string Prefix(ref string spr)
    {
        int id = spr.IndexOf('_');
        if (id < 0)
            return spr;
        return spr.Substring(0, id);
    }
	/// <summary>
	/// Configures a pooled image object on the line, centred at curWidth plus half the node's
	/// display width, and raises maxHeight to the sprite height if it is taller.
	/// </summary>
	private static GameObject DrawImgae(GameObject line, GameObject trunk, CNode curNode, UIAtlas atlas, UIEventListener.VoidDelegate event_call, string sprName, float curWidth, float offy, ref float maxHeight)
    {
        trunk.name = "image";
        trunk.layer = line.layer;
        trunk.transform.parent = line.transform;
        trunk.transform.localPosition = new Vector3(curWidth + curNode.displayWidth / 2, offy, -1);
        trunk.transform.localScale = Vector3.one;
        trunk.transform.localRotation = Quaternion.identity;

        UISprite sprite = NGUITools.AddMissingComponent<UISprite>(trunk);
        sprite.enabled = true;
        sprite.atlas = atlas;
        sprite.pivot = UIWidget.Pivot.Center;
        sprite.width = curNode.displayWidth;
        sprite.height = curNode.displayHeight;
        sprite.type = UIBasicSprite.Type.Sliced;
		
		int framesPerSecond;
		// param2 is the frame rate and param3 the loop value. Text that does not parse gives 0,
		// which shows a static sprite.
		int.TryParse(curNode.m_param2, out framesPerSecond);

		int loop;
        int.TryParse(curNode.m_param3, out loop);
        // Animated faces get their frames from prefixSprs under the face code. If that code has no
        // frame list, no frames are set.
        if (framesPerSecond > 0)
        {
            UISpriteAnimation spriteAnimation = NGUITools.AddMissingComponent<UISpriteAnimation>(trunk);
            spriteAnimation.enabled = true;
            spriteAnimation.framesPerSecond = framesPerSecond;
            spriteAnimation.loop = loop;

            List<string> sprNames = null;
            if (prefixSprs.TryGetValue(sprName, out sprNames))
            {
                spriteAnimation.SetSprites(sprNames);
            }
        }
        else
        {
            sprite.spriteName = sprName;
        }

        // Only Private nodes with a callback become clickable. The node itself is the click
        // parameter.
        if (curNode.m_type == (int)TNodeType.Private && null != event_call)
        {
            BoxCollider boxCollider = NGUITools.AddMissingComponent<BoxCollider>(trunk);
            boxCollider.enabled = true;
            boxCollider.center = new Vector3(0, 0, 0);
            boxCollider.size = new Vector3((float)curNode.displayWidth, (float)curNode.displayHeight, 1f);
            UIEventListener listener = UIEventListener.Get(trunk);
            listener.parameter = curNode;
            listener.onClick = event_call;
            // Retain is called each time the node is handed to a click listener.
            curNode.Retain();
            UIButtonColor buttonColor = NGUITools.AddMissingComponent<UIButtonColor>(trunk);
            buttonColor.enabled = true;
            buttonColor.tweenTarget = trunk;
            buttonColor.hover = Color.red;
            buttonColor.pressed = new Color(sprite.color.r * 0.6f, sprite.color.g * 0.6f, sprite.color.b * 0.6f, sprite.color.a);
            buttonColor.duration = 0.0f;
        }

        if (maxHeight < sprite.height)
            maxHeight = sprite.height;

        return trunk;
    }

    /// <summary>
    /// Turns a pooled label object into a text segment styled by node type, placed with its left
    /// edge at curWidth, and clickable when event_call is given. Returns the object and raises
    /// maxHeight to the node's display height.
    /// </summary>
    private static GameObject DrawLableLinked(GameObject line, GameObject trunk, CNode curNode, UIEventListener.VoidDelegate event_call, float curWidth, float offy, ref float maxHeight)
    {
        UIFont bitmapFont = UIResourPath.normalFont;
        trunk.transform.parent = line.transform;
        trunk.transform.localRotation = Quaternion.identity;
        trunk.transform.localScale = Vector3.one;
        trunk.layer = line.layer;
        UILabel lable = NGUITools.AddMissingComponent<UILabel>(trunk);
        lable.pivot = UIWidget.Pivot.Center;
        lable.supportEncoding = false;
        lable.applyGradient = false;
        lable.depth = 20;
        lable.color = Color.white;

        // The default font is set first, and UseSkin then overwrites it when a skin exists for
        // this node type.
        if (bitmapFont != null && bitmapFont.isDynamic)
        {
            lable.trueTypeFont = bitmapFont.dynamicFont;
        }
        else
        {
            lable.bitmapFont = bitmapFont;
        }


        // For ChannelEx, param1 carries the channel number that selects the channel skin.
        int channel = 0;
        if( curNode.m_type == (int)TNodeType.ChannelEx )
            int.TryParse(curNode.m_param1, out channel);
        UseSkin(lable, (TNodeType)curNode.m_type, channel);

        // Item and Equipment text takes its color from quality, replacing the skin color.
        if (curNode.m_type == (int)(TNodeType.Item) || curNode.m_type == (int)(TNodeType.Equipment))
        {
            int quality = 0;

            if (curNode.m_type == (int)(TNodeType.Equipment))
            {
                // Equipment carries its quality in param3. A non-numeric value throws, and Draw's
                // catch ends the drawing.
                quality = System.Convert.ToInt32(curNode.m_param3);
            }
            else if (curNode.m_type == (int)(TNodeType.Item))
            {
                int itemId = 0;
                int.TryParse(curNode.m_param2, out itemId);
                Database.Item item = Database.Item.Get(itemId);
                // Items look up quality by the id in param2. An unknown id counts as quality 0.
                quality = (item == null) ? 0 : item.quality;
            }


            Color color = GoodsValue.GetColor(quality);
            lable.color = color;
        }

        trunk.name = ((TNodeType)curNode.m_type).ToString();
        // Labels are centred, so x is the left edge plus half the measured text width.
        trunk.transform.localPosition = new Vector3(curWidth + curNode.GetDisplayTextWidth(lable) / 2, offy, -1);
        // The collider matches the label's size, and pressed color is 60% of the label color with
        // alpha kept.
        if (null != event_call)
        {
            BoxCollider boxCollider = NGUITools.AddMissingComponent<BoxCollider>(trunk);
            boxCollider.enabled = true;
            boxCollider.center = new Vector3(0f, 0f, -0.25f);
            boxCollider.size = new Vector3(lable.width, lable.height, 1f);
            UIButtonColor buttonColor = NGUITools.AddMissingComponent<UIButtonColor>(trunk);
            buttonColor.enabled = true;
            buttonColor.tweenTarget = trunk;
            buttonColor.hover = Color.red;
            buttonColor.pressed = new Color(lable.color.r * 0.6f, lable.color.g * 0.6f, lable.color.b * 0.6f, lable.color.a);
            buttonColor.defaultColor = lable.color;
            buttonColor.duration = 0.0f;

            UIEventListener listener = UIEventListener.Get(trunk);
            listener.parameter = curNode;

            listener.onClick = event_call;

            curNode.Retain();
        }

        if (maxHeight < curNode.displayHeight)
            maxHeight = curNode.displayHeight;

        return trunk;
    }

    public static float Draw(Transform parent, List<CNode> content, int maxWidth, float offy = 0, UIEventListener.VoidDelegate event_call = null, bool isCheckBoxVisible = false, bool isBoxDisable = false, string textColor = null)
    {
        if (content == null || parent == null)
            return offy;

        try
        {
            float offx = 0;
            float curMaxHeight = 0;
            float curWidth = 0;
            // The enclosing panel is only looked up when collider visibility has to be checked.
            UIPanel panel = ((isCheckBoxVisible ? true : false)) ? parent.GetComponentInParent<UIPanel>() : null;
            GameObject line = null;
            for (int index = 0; index < content.Count; ++index)
            {
                // Refresh nodes draw nothing and take no space.
                if (content[index].m_type == (int)TNodeType.Refresh)
                {
                    continue;
                }

                // A single line object is created on the first drawable node and holds every piece
                // drawn in this call.
                if (line == null)
                {
                    line = CNodeCache.GetLinkBridgeNode();
                    line.transform.parent = parent;
                    NGUITools.SetLayer(line, parent.gameObject.layer);
                    line.transform.localPosition = new Vector3(0, offy);
                    line.transform.localScale = Vector3.one;
                    line.transform.localRotation = Quaternion.identity;
                }

                GameObject node = null;
                CNode curNode = content[index];
                switch ((TNodeType)curNode.m_type)
                {
                    case TNodeType.Text:
                    case TNodeType.TextEx:
                        {
                            // Entities and <br> are decoded, and carriage returns become newlines.
                            string txt = curNode.m_param1.Replace("&nbsp;", " ").Replace("&gt;", ">").Replace("&lt;", "<").Replace("<br>", "\n").Replace("\r", "\n");
                            // Text made only of newlines acts as a line break: the line moves down
                            // by this node's display height and the width resets.
                            if (txt.Replace("\n", string.Empty).Length == 0)
                            {
                                curWidth = 0;
                                node = null;
                                offy -= curNode.displayHeight;
                                offx -= curNode.displayHeight;
                                curMaxHeight = 0;
                                continue;
                            }

                            // textColor is added as an outer color tag, so ParseColor turns it
                            // into a range like any inline color.
                            if(!string.IsNullOrEmpty(textColor))
                            {
                                txt = string.Format("[{0}]{1}[-]", textColor, txt);
                            }
                            // From here on, txt has no color tags, and range positions refer to
                            // it.
                            List<UILableColorRange> ranges = ParseColor(ref txt);

                            int start = 0;
                            int end = 1;
                            int startTmp = 0;
                            float width = 0;
                            // Each pass makes one label holding as much of the text as fits the
                            // rest of the current line.
                            while (start < txt.Length)
                            {
                                width = 0;
                                node = CNodeCache.GetFontNode();
                                node.layer = line.layer;
                                node.transform.parent = line.transform;
                                node.name = "Text";
                                node.transform.localScale = Vector3.one;
                                node.transform.localRotation = Quaternion.identity;
                                UILabel label = node.GetComponent<UILabel>();
                                UseSkin(label, (TNodeType)curNode.m_type);

                                string subStr = string.Empty;
                                int subStrLen = 0;
                                // Grows the chunk one character at a time, measuring the label
                                // after each step.
                                while (end <= txt.Length)
                                {
                                    subStr = txt.Substring(start, end - start);
                                    subStrLen = subStr.Length - 1;
                                    // A newline ends the chunk. On an empty line with nothing
                                    // collected yet, the newline is skipped, so leading newlines
                                    // add no blank line.
                                    if (subStr[subStrLen] == '\n')
                                    {
                                        subStr = subStr.Replace("\n", string.Empty);
                                        if (curWidth > 0 || subStr.Length > 0)
                                        {
                                            label.text = subStr;
                                            width = subStr.Length != 0 ? label.width : 0;
                                            break;
                                        }
                                        else
                                        {
                                            end++;
                                        }
                                    }
                                    else
                                    {
                                        subStr = subStr.Replace("\n", string.Empty);
                                        label.text = subStr;
                                        width = label.width;
                                        // One fontSize of slack is reserved. The character that
                                        // crosses the limit stays in this chunk, so the line ends
                                        // about one character later.
                                        if (curWidth + width + label.fontSize <= maxWidth)
                                        {
                                            end++;
                                        }
                                        else if (subStr.Length == 0) // 当前已经不满足需要一个字符的长度了，则换行吧
                                        {
                                            start = end++;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }

                                // Ranges are applied from last to first, so inserting a tag leaves
                                // the positions of earlier ranges unchanged. startTmp turns text
                                // positions into positions inside this label.
                                int startNow = start;
                                int endNow = end;
                                string txtNow = label.text;

                                for (int k = ranges.Count - 1; k >= 0; --k)
                                {
                                    int from = ranges[k].from;
                                    int to = ranges[k].to;
                                    if (from >= startNow && from < endNow)  // 当前这个颜色块开始的位置在显示块这一段里
                                    {
                                        // A range that starts here and also ends here gets both
                                        // its close tag and its color tag.
                                        if (to >= startNow && to < endNow && to > 0) // 当这个块的颜色匹配的标志找到且在这一段显示区域内
                                        {
                                            txtNow = txtNow.Insert(to - startTmp, "[-]");
                                            endNow += 3;
                                        }
                                        txtNow = txtNow.Insert(from - startTmp, ranges[k].color);
                                        endNow += 8;
                                    }
                                    else if (to >= startNow && to < endNow)
                                    {
                                        // A range that began on an earlier line but ends here
                                        // opens again at the start of this label.
                                        if (to > 0)
                                        {
                                            txtNow = txtNow.Insert(to - startTmp, "[-]");
                                            endNow += 3;
                                        }
                                        txtNow = txtNow.Insert(0, ranges[k].color);
                                        endNow += 8;
                                    }
                                    else if (from <= startNow && to >= endNow)
                                    {
                                        // A range that covers the whole chunk only needs its color
                                        // tag at the start.
                                        txtNow = txtNow.Insert(0, ranges[k].color);
                                        endNow += 8;
                                    }
                                }
                                label.text = txtNow;
                                // Replaces the skin's tint with white, so text outside any color
                                // range is white.
                                label.color = Color.white;
                                node.transform.localPosition = new Vector3(curWidth + width / 2, offx, -1);

                                // The next chunk starts where this one stopped.
                                start = end++;

                                if (curMaxHeight < curNode.displayHeight)
                                    curMaxHeight = curNode.displayHeight;

                                curWidth += width;

                                // Moves to a new line when text remains, or when the chunk ended
                                // on a newline that it consumed, so a trailing newline still ends
                                // the line.
                                if (start < txt.Length || (start == txt.Length && start > startTmp + subStr.Length))
                                {
                                    node = null;
                                    curWidth = 0;
                                    offy -= curMaxHeight;
                                    offx -= curMaxHeight;
                                    curMaxHeight = 0;

                                    startTmp = start;
                                }
                            }
                        }
                        break;
                    case TNodeType.Image:
                    case TNodeType.ImageEx:
                    case TNodeType.Audio:
                        {
                            // An image that does not fit starts a new line, but only when the
                            // current line already holds something, so an image wider than
                            // maxWidth is placed alone.
                            if (curWidth > 0 && curWidth + curNode.displayWidth > maxWidth)
                            {
                                curWidth = 0;
                                node = null;
                                offy -= curMaxHeight;
                                offx -= curMaxHeight;
                                curMaxHeight = 0;
                                // Decrementing the index draws the same image again on the fresh
                                // line.
                                index--;
                            }
                            else
                            {
                                UIAtlas atlas = null;
                                string sprName = curNode.m_param1;
                                switch ((TNodeType)curNode.m_type)
                                {
                                    case TNodeType.Image:
                                        {
                                            sprName = curNode.m_param1;
                                            atlas = UIResourPath.expression;
                                        }
                                        break;
                                    case TNodeType.ImageEx:
                                        {
                                            // ImageEx and Audio ignore param1 and always show
                                            // fixed icons from the public atlas.
                                            sprName = "photo_mini";
									        atlas = UIResourPath.GetAtlas(ResourceType.Public, sprName, new string[] { "public_0" });
                                        }
                                        break;
                                    case TNodeType.Audio:
                                        {
                                            sprName = "speak_green";
									        atlas = UIResourPath.GetAtlas(ResourceType.Public, sprName, new string[] { "public_0" });
                                        }
                                        break;
                                }

                                // curMaxHeight is passed by reference, so a tall image raises the
                                // height of the current line.
                                node = CNodeCache.GetImageNode();
                                DrawImgae(line, node, curNode, atlas, event_call, sprName, curWidth, offx, ref curMaxHeight);
                                curWidth += curNode.displayWidth;
                            }
                        }
                        break;
                    default:
                        {
                            // Word pieces use a plain font node and never receive the click
                            // callback. Every other kind gets a linked node that can be clicked.
                            bool isCheckBox = true;
                            if (curNode.m_type == (int)TNodeType.Word)
                            {
                                node = CNodeCache.GetFontNode();
                                isCheckBox = false;
                            }
                            else
                            {
                                node = CNodeCache.GetLinkedFontNode();
                            }

                            UILabel label = node.GetComponent<UILabel>();
                            UseSkin(label, (TNodeType)curNode.m_type);
                            int width = curNode.GetDisplayTextWidth(label);
                            // A label that is too wide for the rest of the line moves to a new
                            // line. It is not split further.
                            if (curWidth + width > maxWidth)
                            {
                                curWidth = 0;
                                offy -= curMaxHeight;
                                offx -= curMaxHeight;
                                curMaxHeight = 0;
                            }
                            // Width is measured with the skin applied before placing, so the wrap
                            // decision uses the same font the label will have.
                            node = DrawLableLinked(line, node, curNode, (isCheckBox) ? event_call : null, curWidth, offx, ref curMaxHeight);
                            curWidth += width;

                            // Text nodes take textColor through ParseColor, so Word nodes get it
                            // here as a tag around their text.
                            if (curNode.m_type == (int)TNodeType.Word && !string.IsNullOrEmpty(textColor))
                            {
                                label.text = string.Format("[{0}]{1}[-]", textColor, label.text);
                            }
                        }
                        break;
                }

                // With isCheckBoxVisible, each node's collider is turned off when isBoxDisable is
                // set, or otherwise kept on only while its widget is visible in the panel.
                if (node && isCheckBoxVisible && panel != null)
                {
                    BoxCollider boxCollider = node.GetComponent<BoxCollider>();
                    UIWidget widget = node.GetComponent<UIWidget>();
                    if (boxCollider)
                    {
                        if (isBoxDisable)
                        {
                            boxCollider.enabled = false;
                        }
                        else if (panel)
                        {
                            boxCollider.enabled = panel.IsVisible(widget);
                        }
                    }
                }
            }

            // Adds the height of the last, unfinished line.
            offy -= curMaxHeight;
        }
        catch (Exception)
        {
        }

        // If an exception stopped the drawing, this is the offset reached up to that point.
        return offy;
    }
}
