// Stand-in for SimpleJSON (a small JSON reader/writer): the node tree, arrays, objects and the
// parser. The client keeps JSONData (text values) and JSON in 002_Network/src/SimpleJSON/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        Int = 4,
        Double = 5,
        Bool = 6,
        Float = 7,
    }

    /// <summary>A JSON value. A missing key or index reads as null; a JSON null is kept as a null
    /// entry.</summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// A missing key gives null here, and setting through the base class does nothing.
        /// SimpleJSON instead returns a lazy placeholder node that compares equal to null through
        /// its overloaded == and adds itself to the parent when assigned. So chained reads or
        /// writes such as n["a"]["b"], which work there, throw here once a level is missing.
        /// </summary>
        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        /// <summary>The text of a value; arrays and objects have none.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                {
                    return v;
                }
                return !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        /// <summary>The node as compact JSON text.</summary>
        public override string ToString()
        {
            return ToString(string.Empty);
        }

        /// <summary>The node as JSON text; arrays and objects put each entry on its own line
        /// after aPrefix.</summary>
        public abstract string ToString(string aPrefix);

        public abstract void Serialize(BinaryWriter aWriter);

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        protected static string Escape(string aText)
        {
            if (aText == null)
            {
                return string.Empty;
            }
            var sb = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        internal static string Write(JSONNode node, string aPrefix)
        {
            return node == null ? "null" : node.ToString(aPrefix);
        }

        /// <summary>Reads JSON text. Empty text gives null; malformed text throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON))
            {
                return null;
            }
            var reader = new JSONReader(aJSON);
            reader.SkipSpace();
            if (reader.AtEnd)
            {
                return null;
            }
            JSONNode result = reader.ReadValue();
            reader.SkipSpace();
            if (!reader.AtEnd)
            {
                throw reader.Fail("text after the value");
            }
            return result;
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            // An index out of range gives null, where SimpleJSON returns a lazy placeholder that
            // appends itself to the array when assigned.
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    return null;
                }
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    m_List.Add(value);
                }
                else
                {
                    m_List[aIndex] = value;
                }
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        internal void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(m_List[i] == null ? "null" : m_List[i].ToString());
            }
            return sb.Append(']').ToString();
        }

        public override string ToString(string aPrefix)
        {
            var sb = new StringBuilder("[ ");
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append('\n').Append(aPrefix).Append("   ").Append(Write(m_List[i], aPrefix + "   "));
            }
            return sb.Append('\n').Append(aPrefix).Append(']').ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            foreach (JSONNode n in m_List)
            {
                n.Serialize(aWriter);
            }
        }
    }

    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        private readonly List<string> m_Keys = new List<string>();

        public override JSONNode this[string aKey]
        {
            // A missing or null key gives null rather than SimpleJSON's lazy placeholder.
            // Assigning through a missing key, as in obj["missing"]["k"] = v, throws here, where
            // SimpleJSON would create the key.
            get
            {
                JSONNode n;
                return aKey != null && m_Dict.TryGetValue(aKey, out n) ? n : null;
            }
            set
            {
                if (!m_Dict.ContainsKey(aKey))
                {
                    m_Keys.Add(aKey);
                }
                m_Dict[aKey] = value;
            }
        }

        /// <summary>The value at a position, in the order the keys came.</summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                {
                    return null;
                }
                return m_Dict[m_Keys[aIndex]];
            }
            set
            {
                if (aIndex >= 0 && aIndex < m_Keys.Count)
                {
                    m_Dict[m_Keys[aIndex]] = value;
                }
            }
        }

        public override int Count
        {
            get { return m_Keys.Count; }
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string key in m_Keys)
            {
                yield return new KeyValuePair<string, JSONNode>(key, m_Dict[key]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                JSONNode n = m_Dict[m_Keys[i]];
                sb.Append('\"').Append(Escape(m_Keys[i])).Append("\":").Append(n == null ? "null" : n.ToString());
            }
            return sb.Append('}').ToString();
        }

        public override string ToString(string aPrefix)
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append('\n').Append(aPrefix).Append("   \"").Append(Escape(m_Keys[i])).Append("\" : ")
                    .Append(Write(m_Dict[m_Keys[i]], aPrefix + "   "));
            }
            return sb.Append('\n').Append(aPrefix).Append('}').ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Keys.Count);
            foreach (string key in m_Keys)
            {
                aWriter.Write(key);
                m_Dict[key].Serialize(aWriter);
            }
        }
    }

    /// <summary>A value read from JSON text: a string, or the text of a number or literal.</summary>
    internal sealed class JSONText : JSONNode
    {
        private string m_Data;
        private readonly bool m_Quoted;

        internal JSONText(string aData, bool aQuoted)
        {
            m_Data = aData;
            m_Quoted = aQuoted;
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public override string ToString()
        {
            // Tokens that were read unquoted, such as numbers and true or false, are written back
            // bare. SimpleJSON's JSONData of the JSONClass era writes every value in quotes.
            return m_Quoted ? "\"" + Escape(m_Data) + "\"" : m_Data;
        }

        public override string ToString(string aPrefix)
        {
            return ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }

    internal sealed class JSONReader
    {
        private readonly string m_Text;
        private int m_Pos;

        internal JSONReader(string text)
        {
            m_Text = text;
        }

        internal bool AtEnd
        {
            get { return m_Pos >= m_Text.Length; }
        }

        internal Exception Fail(string what)
        {
            return new FormatException("JSON Parse: " + what + " at " + m_Pos);
        }

        internal void SkipSpace()
        {
            while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
            {
                m_Pos++;
            }
        }

        internal JSONNode ReadValue()
        {
            SkipSpace();
            if (AtEnd)
            {
                throw Fail("value expected");
            }
            char c = m_Text[m_Pos];
            if (c == '{')
            {
                return ReadObject();
            }
            if (c == '[')
            {
                return ReadArray();
            }
            if (c == '\"' || c == '\'')
            {
                return new JSONText(ReadString(), true);
            }
            int start = m_Pos;
            while (m_Pos < m_Text.Length && ",:]}".IndexOf(m_Text[m_Pos]) < 0 && !char.IsWhiteSpace(m_Text[m_Pos]))
            {
                m_Pos++;
            }
            string token = m_Text.Substring(start, m_Pos - start);
            if (token.Length == 0)
            {
                throw Fail("value expected");
            }
            // An unquoted null becomes a C# null entry, so reading Value or an As property off it
            // throws here. The SimpleJSON reader of the JSONClass era keeps the token as a text
            // value whose Value is "null".
            if (token == "null")
            {
                return null;
            }
            return new JSONText(token, false);
        }

        private JSONClass ReadObject()
        {
            var obj = new JSONClass();
            m_Pos++; // {
            SkipSpace();
            if (!AtEnd && m_Text[m_Pos] == '}')
            {
                m_Pos++;
                return obj;
            }
            while (true)
            {
                SkipSpace();
                if (AtEnd || (m_Text[m_Pos] != '\"' && m_Text[m_Pos] != '\''))
                {
                    throw Fail("key expected");
                }
                string key = ReadString();
                SkipSpace();
                if (AtEnd || m_Text[m_Pos] != ':')
                {
                    throw Fail("':' expected");
                }
                m_Pos++;
                obj[key] = ReadValue();
                SkipSpace();
                if (AtEnd)
                {
                    throw Fail("'}' expected");
                }
                char c = m_Text[m_Pos++];
                if (c == '}')
                {
                    return obj;
                }
                if (c != ',')
                {
                    throw Fail("',' or '}' expected");
                }
            }
        }

        private JSONArray ReadArray()
        {
            var arr = new JSONArray();
            m_Pos++; // [
            SkipSpace();
            if (!AtEnd && m_Text[m_Pos] == ']')
            {
                m_Pos++;
                return arr;
            }
            while (true)
            {
                arr.Add(ReadValue());
                SkipSpace();
                if (AtEnd)
                {
                    throw Fail("']' expected");
                }
                char c = m_Text[m_Pos++];
                if (c == ']')
                {
                    return arr;
                }
                if (c != ',')
                {
                    throw Fail("',' or ']' expected");
                }
            }
        }

        private string ReadString()
        {
            char quote = m_Text[m_Pos++];
            var sb = new StringBuilder();
            while (true)
            {
                if (AtEnd)
                {
                    throw Fail("unterminated string");
                }
                char c = m_Text[m_Pos++];
                if (c == quote)
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (AtEnd)
                {
                    throw Fail("unterminated string");
                }
                char e = m_Text[m_Pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (m_Pos + 4 > m_Text.Length)
                        {
                            throw Fail("bad \\u escape");
                        }
                        sb.Append((char)int.Parse(m_Text.Substring(m_Pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        m_Pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
